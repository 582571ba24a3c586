/// <summary>
/// The panel shown while waiting for an answer (an ad); its prefab holds only the look.
/// </summary>
public class WaitCPanel : View
{
}
