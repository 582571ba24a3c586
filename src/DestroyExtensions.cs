/*
 * Calls Destroy on every aspect in a container that implements IDestroy, leaving other aspects
 * untouched.
 */
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using UnityEngine;



public static class DestroyExtensions
{
	public static void Destroy(this IContainer container) 
	{
		foreach(var aspect in container.Aspects())
		{
			var destroyable = aspect as IDestroy;
			if (destroyable != null)
				destroyable.Destroy();
		}
	}
}
