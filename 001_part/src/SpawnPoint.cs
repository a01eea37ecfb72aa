/*
 * Spawns _count generated characters around this point at scene start. Each gets this point's
 * faction mask, a random offset, usually random chest armor and a small random scale.
 */
using DZ_RPG_Engine;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    [SerializeField]
    private bool _controlledByUser = false;

    [SerializeField]
    private int _fraction = 1;
    public int Fraction => _fraction;

    [SerializeField]
    private int _count = 2;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < _count; i++)
            Spawn(new HumanCharacter(transform.position, transform.rotation, Random.Range(0, 5), 10f, 80f));
    }

    public void Spawn(HumanCharacter humanData)
    {
        humanData.FractionMask = _fraction;
        // Integer offsets from -3 to 2 on x and z.
        humanData.Position = transform.position + new Vector3(Random.Range(-3, 3), 0, Random.Range(-3, 3));
        humanData.Orientation = transform.rotation;

        // About 90% of spawns get armor; faction mask 2 shifts the armor's fourth argument by 3.
        if (Random.value > 0.1f)
        {
            var secondLayer = 0;
            if (humanData.FractionMask == 2)
                secondLayer = 3;

            // Each branch draws a new Random.value, so the three armors are not equally likely:
            // about 34%, 44% and 22%.
            if (Random.value > 0.66f)
                humanData.ClosedOnHuman.TryCarryObject(CarringType.ChestBody, new ClothArmor(Vector3.zero, default(Quaternion), 0.5f, 1 + secondLayer, 5f));
            else if (Random.value > 0.33f)
                humanData.ClosedOnHuman.TryCarryObject(CarringType.ChestBody, new ClothArmor(Vector3.zero, default(Quaternion), 0.3f, 0 + secondLayer, 5f));
            else
                humanData.ClosedOnHuman.TryCarryObject(CarringType.ChestBody, new ClothArmor(Vector3.zero, default(Quaternion), 0.7f, 2 + secondLayer, 5f));
        }

        var adapt = AdapterRPGtoTPC.SpawnerRPGObjects.Spawn(humanData);

        // Scales the spawned parent between 0.95 and 1.05.
        adapt.ObjTransform.parent.localScale = Vector3.one * UnityEngine.Random.Range(0.95f, 1.05f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
