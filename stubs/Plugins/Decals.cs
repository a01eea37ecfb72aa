// Stand-in for the decal system asset (Decal, DecalBuilder): instead of cutting the hit object's mesh,
// the builder makes a flat quad over the decal's area, pushed off the surface.
using UnityEngine;

public class Decal : MonoBehaviour
{
    public Material material;
    public Sprite sprite;
    public float pushDistance = 0.01f;
}

public static class DecalBuilder
{
    private static Decal _decal;
    private static Vector3[] _vertices;

    // The quad lies in the decal's local XY plane at the surface (z = 0), its forward into the surface.
    public static void BuildDecalForObject(Decal decal, GameObject affectedObject)
    {
        _decal = decal;
        _vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
    }

    public static void Push(float distance)
    {
        if (_vertices == null) return;
        var t = _decal.transform;
        var offset = t.InverseTransformVector(-t.forward * distance);
        for (int i = 0; i < _vertices.Length; i++) _vertices[i] += offset;
    }

    public static Mesh CreateMesh()
    {
        if (_vertices == null) return null;
        var mesh = new Mesh();
        mesh.vertices = _vertices;
        mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        _vertices = null;
        return mesh;
    }
}
