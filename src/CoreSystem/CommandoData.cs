namespace CoreSystem
{
  /// <summary>
  /// 突击数值表
  /// </summary>
  public class CommandoData : HeroUpgradeData
  {
    /// <summary>
    /// Adds no fields, so it exists only to tell the commando rows apart by type.
    /// </summary>
    public CommandoData() : base() { }
  }
}
