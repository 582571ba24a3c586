namespace SyleRel.Notifications
{
	/// <summary>
	/// A system that adds its observers in Awake and removes them in Destroy.
	/// </summary>
	public interface IObserve : IAwake, IDestroy
	{
	}
}
