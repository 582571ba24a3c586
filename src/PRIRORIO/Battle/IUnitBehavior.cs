namespace PRIRORIO.Battle
{
	/// <summary>
	/// A behaviour a unit carries, which can be switched off.
	/// </summary>
	public interface IUnitBehavior
	{
		bool Disabled { get; set; }
	}
}
