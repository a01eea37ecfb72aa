/*
 * Keeps the owner's slot and object pairs. TryCarryObject adds a pair unless the slot, or a
 * competing slot, is held by another object, and marks the owner as the carrier. Breake removes a
 * pair and clears CarredBy once the object holds no slot.
 */
using System;
using System.Collections.Generic;

namespace DZ_RPG_Engine
{
    // Что и в каком слоте несёт персонаж.
    [Serializable]
    public class ClosedObjects
    {
        private HumanCharacter _owner;
        private List<CarredObject> _carred = new List<CarredObject>();

        public ClosedObjects(HumanCharacter owner)
        {
            _owner = owner;
        }

        public CarredObject[] AllCarringObjects
        {
            // Returns a fresh array on each call, so callers cannot change the list through it.
            get { return _carred.ToArray(); }
        }

        public bool TryCarryObject(CarringType type, RPGGameObject rpgGameObject)
        {
            if (type == CarringType.none || rpgGameObject == null)
                return false;

            // Asking again for a slot the object already holds succeeds without adding a duplicate
            // pair.
            foreach (var carred in _carred)
            {
                if (carred.UsedClosingType == type && carred.CarredRPGGameObject == rpgGameObject)
                    return true;
            }
            // Example: a sword in inBothHands blocks a shield asking for inLeftHand, and the call
            // returns false.
            foreach (var carred in _carred)
            {
                if ((carred.UsedClosingType == type || Competing(carred.UsedClosingType, type)) && carred.CarredRPGGameObject != rpgGameObject)
                    return false;
            }

            _carred.Add(new CarredObject(type, rpgGameObject));
            rpgGameObject.CarredBy = _owner;
            return true;
        }

        // Обе руки против любой из рук.
        private static bool Competing(CarringType a, CarringType b)
        {
            if (a == CarringType.inBothHands)
                return b == CarringType.inRightHand || b == CarringType.inLeftHand;
            if (b == CarringType.inBothHands)
                return a == CarringType.inRightHand || a == CarringType.inLeftHand;
            return false;
        }

        public void Breake(RPGGameObject rpgGameObject)
        {
            // Only the first pair for the object is removed. If the object holds two slots,
            // CarredBy stays set until both are broken.
            var index = _carred.FindIndex(c => c.CarredRPGGameObject == rpgGameObject);
            if (index < 0)
                return;

            _carred.RemoveAt(index);
            if (!_carred.Exists(c => c.CarredRPGGameObject == rpgGameObject))
                rpgGameObject.CarredBy = null;
        }
    }
}
