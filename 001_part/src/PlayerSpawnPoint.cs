/*
 * Places the saved main character at this object's position and rotation on faction mask 1 with
 * full health, spawns its scene object, and tags a head bone that has a Rigidbody as Player.
 */
using DZ_RPG_Engine;
using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour
{
    void Start()
    {
        Spawn(GameData.GetGameData().MainCharacter);
    }

    public void Spawn(HumanCharacter humanData)
    {
        humanData.FractionMask = 1;
        humanData.Position = transform.position;
        humanData.Orientation = transform.rotation;
        humanData.CurrentHealth = humanData.MaxHealth;

        var obj = AdapterRPGtoTPC.SpawnerRPGObjects.Spawn(humanData);

        var transforms = obj.ObjTransform.parent.GetComponentsInChildren<Transform>();
        foreach (var t in transforms)
        {
            // Only a head bone with a Rigidbody qualifies, and the loop stops at the first one.
            if (t.name == "mixamorig:Head" && t.GetComponent<Rigidbody>() != null)
            {
                t.gameObject.tag = "Player";
                break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
