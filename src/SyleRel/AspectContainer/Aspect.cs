namespace SyleRel.AspectContainer
{
	/// <summary>
	/// Base implementation of IAspect.
	/// </summary>
	public class Aspect : IAspect
	{
	    /// <summary>
	    /// Set by Container.AddAspect when the aspect is added.
	    /// </summary>
	    public IContainer Container { get; set; }
	}
}
