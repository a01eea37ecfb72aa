/*
 * Global static delegate fields for damage and block, each taking DamageParameters and an
 * InteractiveObject.
 */
using System;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace TPC_Controller
{
	public class TPCGlobalEventSystem
    {
        public static Action<DamageParameters, InteractiveObject> OnDamage;
        public static Action<DamageParameters, InteractiveObject> OnBlock;
    }
}
