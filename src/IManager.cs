/// <summary>
/// Marks the components that the facade keeps by ManagerName.
/// </summary>
public interface IManager
{
}
