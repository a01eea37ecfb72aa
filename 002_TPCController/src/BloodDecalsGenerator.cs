/*
 * Spawns blood decals where this object's particles hit other objects. On each particle collision
 * it takes the first collision event and places a randomly chosen decal prefab at that point,
 * turned into the surface and parented to the hit object. BuildDecal then has DecalBuilder build
 * the decal's mesh against that object. Both the decal object and its generated mesh are destroyed
 * 10 seconds later. GetAffectedObjects separately gathers scene objects whose enabled mesh
 * renderers are on a masked layer, carry no Decal and overlap given bounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodDecalsGenerator : MonoBehaviour
{
    private ParticleSystem m_ParticleSystem;

    [SerializeField]
    private Transform[] _bloodDecals;

    GameObject[] affectedObjects;

    private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    // Use this for initialization
    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();

        InvokeRepeating("ManualEmit", 2, 3);
    }

    void ManualEmit()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnParticleCollision(GameObject other)
    {

        // GetCollisionEvents refills the reused list and returns how many events it holds for this
        // object; the loop is bounded by that return value.
        int safeLength = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);

        for (int i = 0; i < safeLength; i++)
        {
            // The int overload of Random.Range excludes its maximum, so every index from 0 to
            // Length-1 can be picked; _bloodDecals needs at least one prefab.
            Transform bloodDecal = Instantiate(_bloodDecals[Random.Range(0, _bloodDecals.Length)]);
            bloodDecal.localScale = Vector3.one * 2;
            bloodDecal.position = m_CollisionEvents[i].intersection;
            // The decal's forward points against the surface normal, so it faces into the hit
            // surface.
            bloodDecal.forward = -m_CollisionEvents[i].normal;
            // A random whole-degree roll from 0 to 359 about the decal's own forward axis varies
            // how repeated splats look.
            bloodDecal.Rotate(Vector3.forward, Random.Range(0, 360));
            // Parenting after the pose is set keeps the world pose and makes the decal follow the
            // hit object.
            bloodDecal.parent = other.transform;

            BuildDecal(bloodDecal.GetComponent<Decal>(), other);

            // Each decal lives for 10 s, and its mesh with it.
            Destroy(bloodDecal.gameObject, 10);
            Destroy(bloodDecal.GetComponent<MeshFilter>().sharedMesh, 10);
            // Leaving the loop here means each collision callback places at most one decal, from
            // the first event.
            break;
        }


    }



    static bool IsLayerContains(LayerMask mask, int layer)
    {
        // Tests the layer's bit in the mask; for example, layer 8 checks bit value 256.
        return ((mask.value & (1 << layer)) != 0);
    }

    /// <summary>
    /// Makes sure the decal has a MeshFilter and a Renderer, and copies the decal's material onto
    /// the renderer. If the material or the sprite is missing it clears the mesh and stops.
    /// Otherwise DecalBuilder builds geometry against the hit object, pushes it out by
    /// pushDistance, and the resulting mesh is assigned. The order build, push, create is kept.
    /// </summary>
    void BuildDecal(Decal decal, GameObject other)
    {

        MeshFilter filter = decal.GetComponent<MeshFilter>();

        if (filter == null)
        {
            filter = decal.gameObject.AddComponent<MeshFilter>();
        }

        if (decal.GetComponent<Renderer>() == null)
        {
            decal.gameObject.AddComponent<MeshRenderer>();
        }

        decal.GetComponent<Renderer>().material = decal.material;

        if (decal.material == null || decal.sprite == null)
        {
            filter.mesh = null;
            return;
        }

        DecalBuilder.BuildDecalForObject(decal, other);
        DecalBuilder.Push(decal.pushDistance);


        Mesh mesh = DecalBuilder.CreateMesh();

        // A null result leaves whatever mesh the filter already had.
        if (mesh != null)
        {
            mesh.name = "DecalMesh";
            filter.mesh = mesh;
        }
    }

    /// <summary>
    /// Scans every MeshRenderer in the scene. Disabled ones, ones on layers outside the mask and
    /// decals themselves are skipped, and the remaining ones are kept when their bounds overlap the
    /// given bounds.
    /// </summary>
    static GameObject[] GetAffectedObjects(Bounds bounds, LayerMask affectedLayers)
    {
        MeshRenderer[] renderers = GameObject.FindObjectsOfType<MeshRenderer>();

        List<GameObject> result = new List<GameObject>();

        foreach (var renderer in renderers)
        {
            if (!renderer.enabled)
                continue;

            if (!IsLayerContains(affectedLayers, renderer.gameObject.layer))
                continue;

            if (renderer.GetComponent<Decal>() != null)
                continue;

            if (bounds.Intersects(renderer.bounds))
            {
                result.Add(renderer.gameObject);
            }
        }

        return result.ToArray();

    }
}
