using System.Collections.Generic;
using UnityEngine;
using DZ_RPG_Engine;


namespace AdapterRPGtoTPC {
    // Словарь где транформы ИГОВЫХ объектов(тпшка - тело) асоциированы с ИГОВЫМИ объектами(рпшка - мозги)
    public class RPGGOTransformsManager
    {
        /// <summary>
        /// Static and shared by every scene object; entries for destroyed transforms remain until
        /// Remove is called.
        /// </summary>
        private static Dictionary<Transform, RPGGameObject> _registeredRpgGOs = new Dictionary<Transform, RPGGameObject>();
        // Все зарегистрированные рпг-ИГОВЫЕ объекты(тпшники не доступны, хотя можно было)
        public static RPGGameObject[] GetAllRPG() {
            RPGGameObject[] allGO = new RPGGameObject[_registeredRpgGOs.Values.Count];
            _registeredRpgGOs.Values.CopyTo(allGO, 0);
            return allGO;
        }
        // Регистрация (или замена) рпг-ИГОВОГО объекта для Transform'а
        public static void Add(Transform transform, RPGGameObject rpgGameObject) {
            // A second registration for the same transform replaces the first instead of throwing.
            if (_registeredRpgGOs.ContainsKey(transform)) {
                _registeredRpgGOs[transform] = rpgGameObject;
            } else {
                _registeredRpgGOs.Add(transform, rpgGameObject);
            }
        }
        // Удаление регистрации по Transform'у
        public static void Remove(Transform transform) {
            _registeredRpgGOs.Remove(transform);
        }
        // Получение рпг-ИГОВОГО объекта по тпш-ИГОВОМУ объект
        public static RPGGameObject GetRPGGO(Transform transform) {
            // A null transform returns null instead of throwing on the dictionary lookup.
            if (transform == null)
                return null;
            RPGGameObject rpgGameObject;
            if (_registeredRpgGOs.TryGetValue(transform, out rpgGameObject))
                return rpgGameObject;
            return null;
        }
        // Получение рпг-ИГОВОГО объекта по тпш-ИГОВОМУ объект
        public static bool TryGetRPGGO(Transform transform, out RPGGameObject rpgGameObject) {
            // Unlike GetRPGGO, a null transform here throws from the dictionary.
            if (_registeredRpgGOs.TryGetValue(transform, out rpgGameObject))
                return true;
            return false;
        }
        // Получение Transform'а по рпг-ИГОВОМУ объекту
        public static Transform GetTransform(RPGGameObject rpgObject) {
            // Linear search that returns the first transform mapped to the object, or null if
            // none.
            foreach (var registered in _registeredRpgGOs) {
                if (registered.Value == rpgObject)
                    return registered.Key;
            }
            return null;
        }
    }
}
