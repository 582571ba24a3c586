using Xunit;

namespace Program.Tests
{
    /// <summary>The game's state is static: tests that touch it run one at a time.</summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
    }
}
