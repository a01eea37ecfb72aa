using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// Prefabs for spawning: the gladiator body, weapons and clothes by their RPG Appearance.
	/// </summary>
	public class TPCComponentsAsset : ScriptableObject
	{
		public static TPCComponentsAsset Instance
		{
			get { return Resources.Load<TPCComponentsAsset> ("TPCComponentsAsset"); }
		}

		public GameObject HumanPrefab;
		public GameObject[] Weapons = new GameObject[0];
		public GameObject[] Clothes = new GameObject[0];
	}
}
