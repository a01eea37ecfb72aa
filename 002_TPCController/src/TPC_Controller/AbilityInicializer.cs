using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// Builds the body's DataTPC, its Human and the abilities; TPCController calls Init once.
	/// </summary>
	public class AbilityInicializer : MonoBehaviour
	{
		public TPCAbstractAbility Init (Transform body)
		{
			throw new System.NotImplementedException ("#4");
		}
	}
}
