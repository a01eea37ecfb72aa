/*
 * Destroys its GameObject _time seconds after Start, 1 by default.
 */
using UnityEngine;

namespace DZ_TPCEffectSystem
{
    public class DestrotroyTime : MonoBehaviour
    {
        [SerializeField]
        private float _time = 1;

        void Start()
        {
            Destroy(gameObject, _time);
        }

        void Update()
        {

        }
    }
}
