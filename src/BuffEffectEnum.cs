/// <summary>
/// Holds the string keys that name buff effects in item data; BuffSystem compares each entry of an
/// item's Effects list against these constants in a switch.
/// </summary>
public class BuffEffectEnum
{
    public const string AddAllHeroesHp = "addAllHeroesHp";
    public const string AddSpeed = "addSpeed";
    public const string InstantDamage = "instantDamage";
    public const string ContinuousDamage = "continuousDamage";
    public const string Faint = "faint";
    public const string RangeDamage = "rangeDamage";
    public const string SpiderMine = "spiderMine";
    public const string ContinueTime = "continueTime";
    public const string SummonHP = "summonHP";

    public BuffEffectEnum()
    {
    }
}
