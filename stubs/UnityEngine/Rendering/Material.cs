// Part of the Unity engine stand-in: Material, a plain data holder (loadable as a JSON asset).
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
