/*
 * Ties an RPGGameObject to this GameObject's transform and keeps RPGGOTransformsManager in step.
 * Assigning a value first drops any existing entry and then registers the new one; assigning null
 * leaves the transform unregistered. Destroying the component removes the entry as well.
 */
using System.Collections.Generic;
using UnityEngine;
using DZ_RPG_Engine;



namespace AdapterRPGtoTPC
{
    // Привязывает рпгошный объект к тпшному
    public class RPGGOContainer : MonoBehaviour
    {

        // носитель
        RPGGameObject _rpgGameObject;

        // Выставление носителя(рпгошный объект) и добавление в слоаря RPGGOTransformsManager.
        public RPGGameObject RpgGameObject {
            get {
                return _rpgGameObject;
            }

            set {
                if (_rpgGameObject != null) {
                    RPGGOTransformsManager.Remove(transform);
                }
                _rpgGameObject = value;
                if (_rpgGameObject != null) {
                    RPGGOTransformsManager.Add(transform, _rpgGameObject);
                }
            }
        }

        private void OnDestroy() {
            if (_rpgGameObject != null) {
                RPGGOTransformsManager.Remove(transform);
            }
        }
    }
}
