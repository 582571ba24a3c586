using PRIRORIO.Battle;
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using SyleRel.Extensions;
using UnityEngine;

// Primary Data System - main list of all units and battle
public class DataSystem : Aspect 
{
	public DataSystem() 
	{}

	/// <summary>
	/// One Battle is created with the system and kept for its whole lifetime.
	/// </summary>
	Battle _battle = new Battle();

	public Battle Battle 
	{
		get 
		{
			return _battle;
		}
	}
}

public static class DataExtensions 
{
	public static Battle GetBattle(this IContainer container) 
	{
		DataSystem data = container.GetAspect<DataSystem>();
		return data.Battle;
	}
}
