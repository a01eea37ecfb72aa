/*
 * Immutable pair of a carried RPG object and the slot it uses; ClosedObjects keeps one pair for
 * each slot an object takes.
 */
using System;

namespace DZ_RPG_Engine
{
    [Serializable]
    public class CarredObject
    {
        private CarringType _usedClosingType;
        private RPGGameObject _carredRPGGameObject;

        public CarredObject(CarringType usedClosingType, RPGGameObject carredRPGGameObject)
        {
            _usedClosingType = usedClosingType;
            _carredRPGGameObject = carredRPGGameObject;
        }

        public CarringType UsedClosingType
        {
            get { return _usedClosingType; }
        }

        public RPGGameObject CarredRPGGameObject
        {
            get { return _carredRPGGameObject; }
        }
    }
}
