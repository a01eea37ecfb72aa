using UnityEngine;

/// <summary>
/// Holds only a sword prefab reference.
/// </summary>
public class InitSwordInHand : MonoBehaviour
{
    public Transform swordPrefub;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
