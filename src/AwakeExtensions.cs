/*
 * Calls Awake on every aspect in a container that implements IAwake, skipping the rest.
 */
using SyleRel.AspectContainer;


public static class AwakeExtensions
{
	public static void Awake(this IContainer container) 
	{
		foreach(var aspect in container.Aspects())
		{
			var awakeable = aspect as IAwake;
			if (awakeable != null)
				awakeable.Awake();
		}
	}
}
