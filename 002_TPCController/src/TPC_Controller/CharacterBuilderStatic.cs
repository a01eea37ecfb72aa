using System.Collections.Generic;
using UnityEngine;

namespace TPC_Controller
{
	public static class CharacterBuilderStatic
	{
		private const string _dressedClothName = "DressedCloth";

		/// <summary>
		/// Replaces the cloth dressed on the character by a copy of the prefab; a null prefab only
		/// undresses. A material, when given, is set on the copy's renderers.
		/// </summary>
		public static void DressCloth (Transform character, GameObject clothPrefab, Material material)
		{
			var dressed = new List<Transform> ();
			foreach (Transform child in character) {
				if (child.name == _dressedClothName)
					dressed.Add (child);
			}
			foreach (var old in dressed) {
				// Unparented at once, since Destroy waits for the frame's end.
				old.SetParent (null, false);
				Object.Destroy (old.gameObject);
			}

			if (clothPrefab == null)
				return;

			var cloth = Object.Instantiate (clothPrefab, character, false);
			cloth.name = _dressedClothName;
			if (material != null) {
				foreach (var renderer in cloth.GetComponentsInChildren<Renderer> ())
					renderer.material = material;
			}
		}
	}
}
