/// <summary>
/// Priorities of battle events; EnemyAgent runs the lowest number first.
/// </summary>
public static class BattleEventType
{
    public const int Custom = 0;
}
