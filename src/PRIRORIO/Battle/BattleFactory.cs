using SyleRel.AspectContainer;

namespace PRIRORIO.Battle
{
	/// <summary>
	/// Builds the battle container with its systems. Awake later runs them in this order, so
	/// DataSystem comes first.
	/// </summary>
	public static class BattleFactory
	{
		public static IContainer Create()
		{
			Container game = new Container();
			game.AddAspect<DataSystem>();
			game.AddAspect<ActionSystem>();
			game.AddAspect<StateMachine>();
			game.AddAspect<AttackSystem>();
			game.AddAspect<DamageSystem>();
			game.AddAspect<DeathSystem>();
			game.AddAspect<MoveSystem>();
			game.AddAspect<NoiseSystem>();
			game.AddAspect<BehaviacSystem>();
			game.AddAspect<SkillSystem>();
			game.AddAspect<BuffSystem>();
			return game;
		}
	}
}
