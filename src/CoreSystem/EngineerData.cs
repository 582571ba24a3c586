namespace CoreSystem
{
  /// <summary>
  /// 工程数值表
  /// </summary>
  public class EngineerData : HeroUpgradeData
  {
    /// <summary>
    /// Adds no fields, so it exists only to tell the engineer rows apart by type.
    /// </summary>
    public EngineerData() : base() { }
  }
}
