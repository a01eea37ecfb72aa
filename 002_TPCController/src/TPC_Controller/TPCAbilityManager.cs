using TPC_Controller.DZInteractiveObject;

namespace TPC_Controller
{
	/// <summary>
	/// The body's root ability: passes the children's actions on and, each fixed step, updates the
	/// Human (its interactions) and then every child.
	/// </summary>
	public class TPCAbilityManager : TPCAbstractAbility
	{
		private Human _human;
		private TPCAbstractAbility[] _abilities;

		public TPCAbilityManager (Human human, params TPCAbstractAbility[] abilities)
		{
			_human = human;
			_abilities = abilities;
		}

		public override void OnStart ()
		{
			foreach (var ability in _abilities) {
				ability.OnActionAddedDelegate = action => OnActionAddedDelegate (action);
				ability.OnActionRemovedDelegate = action => OnActionRemovedDelegate (action);
				ability.OnStart ();
			}
		}

		public override void OnFixedUpdate (float deltaTime)
		{
			_human.Update (deltaTime);
			foreach (var ability in _abilities)
				ability.OnFixedUpdate (deltaTime);
		}
	}
}
