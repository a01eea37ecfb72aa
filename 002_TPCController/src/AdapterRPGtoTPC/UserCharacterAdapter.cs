using UnityEngine;

namespace AdapterRPGtoTPC
{
    // Player side of AICharacterAdapter: picks the UserController.LookTarget.
    public class UserCharacterAdapter : MonoBehaviour
    {
        void FixedUpdate() {
            throw new System.NotImplementedException("#5");
        }
    }
}
