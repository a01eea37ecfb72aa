using UnityEngine;
using iRobi;


/// <summary>
/// Holds only a gravity vector; it has no behaviour of its own.
/// </summary>
public class GravitySetter : MonoBehaviour
{
    public Vector3 gravity = Vector3.zero;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
