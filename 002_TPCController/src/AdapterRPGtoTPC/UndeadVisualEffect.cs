using UnityEngine;

namespace AdapterRPGtoTPC
{
    // Blinks the character while its HumanAdapter.UndeadDelay (grace time after a revive) is above zero.
    public class UndeadVisualEffect : MonoBehaviour
    {
        private const float _blinkPeriod = 0.15f;

        private HumanAdapter _humanAdapter;
        private bool _hidden;
        private float _nextSwitchTime;

        void Awake() {
            _humanAdapter = GetComponent<HumanAdapter>();
        }

        void Update() {
            bool undead = _humanAdapter.UndeadDelay > 0;
            if (!undead && !_hidden)
                return;
            if (undead && Time.time < _nextSwitchTime)
                return;

            _hidden = undead && !_hidden;
            _nextSwitchTime = Time.time + _blinkPeriod;
            // The whole character, as HumanAdapter's ragdoll: the body's parent and all below it.
            foreach (var r in transform.parent.GetComponentsInChildren<Renderer>())
                r.enabled = !_hidden;
        }
    }
}
