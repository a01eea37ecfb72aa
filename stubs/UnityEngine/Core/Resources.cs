// Unity engine stand-in: assets. Resources.Load reads the JSON form of an asset from Resources/ beside
// the program; JsonUtility.FromJsonOverwrite sets a scene object's fields the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from JSON or text files under Root and caches each one by path. JSON with a
    /// type property becomes a single asset. Any other JSON becomes a GameObject tree that is built
    /// outside the scene, and its component fields are filled in afterwards so that '#' references
    /// can resolve against the finished tree and '@' references can load another asset.
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            Object asset;
            if (!_cache.TryGetValue(path, out asset))
            {
                var txt = Path.Combine(Root, path + ".txt");
                var json = Path.Combine(Root, path + ".json");
                if (File.Exists(json)) asset = AssetReader.Read(File.ReadAllText(json), path);
                else if (File.Exists(txt)) asset = new TextAsset(File.ReadAllText(txt)) { name = Path.GetFileName(path) };
                else return null;
                _cache[path] = asset;
            }
            var go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json))
                AssetReader.SetFields(objectToOverwrite, doc.RootElement, null);
        }
    }

    internal static class AssetReader
    {
        internal static Object Read(string json, string path)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                var e = doc.RootElement;
                JsonElement t;
                if (e.TryGetProperty("type", out t))
                {
                    var asset = (Object)Serialization.New(FindType(t.GetString()));
                    asset.name = Path.GetFileName(path);
                    SetFields(asset, e, null);
                    return asset;
                }
                Engine.BuildingTemplate = true;
                try
                {
                    var pending = new List<KeyValuePair<object, JsonElement>>();
                    var root = Build(e, pending);
                    foreach (var p in pending) SetFields(p.Key, p.Value, root);
                    return root;
                }
                finally { Engine.BuildingTemplate = false; }
            }
        }

        static GameObject Build(JsonElement e, List<KeyValuePair<object, JsonElement>> pending)
        {
            JsonElement v;
            var go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", false);
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (e.TryGetProperty("active", out v) && !v.GetBoolean()) go.SetActive(false);
            if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out v)) go.transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), null);
            if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("components", out v))
                foreach (var ce in v.EnumerateArray())
                {
                    var c = go.AddComponentNoAwake(FindType(ce.GetProperty("type").GetString()));
                    pending.Add(new KeyValuePair<object, JsonElement>(c, ce));
                }
            if (e.TryGetProperty("children", out v))
                foreach (var ch in v.EnumerateArray()) Build(ch, pending).transform.SetParent(go.transform, false);
            return go;
        }

        internal static Type FindType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(name);
                if (t != null) return t;
            }
            // a referenced assembly (Plugins) may not be loaded yet
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().ToArray())
                foreach (var r in a.GetReferencedAssemblies())
                {
                    var t = Assembly.Load(r).GetType(name);
                    if (t != null) return t;
                }
            throw new TypeLoadException("No type " + name);
        }

        internal static void SetFields(object target, JsonElement e, GameObject root)
        {
            var fields = Serialization.Fields(target.GetType());
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name == "type") continue;
                if (p.Name == "enabled" && target is Behaviour) { ((Behaviour)target).enabled = p.Value.GetBoolean(); continue; }
                var f = fields.FirstOrDefault(x => x.Name == p.Name);
                // Unity's JsonUtility skips JSON keys that match no field, whereas this throws
                // MissingFieldException.
                if (f == null) throw new MissingFieldException(target.GetType().FullName, p.Name);
                f.SetValue(target, Convert(p.Value, f.FieldType, root));
            }
        }

        static float FloatAt(JsonElement array, int i) { return array.GetArrayLength() > i ? array[i].GetSingle() : 0f; }

        internal static object Convert(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, root);
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(Vector3)) return new Vector3(FloatAt(v, 0), FloatAt(v, 1), FloatAt(v, 2));
            if (t == typeof(Vector2)) return new Vector2(FloatAt(v, 0), FloatAt(v, 1));
            if (t == typeof(Quaternion)) return Quaternion.Euler(FloatAt(v, 0), FloatAt(v, 1), FloatAt(v, 2));
            if (t == typeof(Color)) return new Color(FloatAt(v, 0), FloatAt(v, 1), FloatAt(v, 2), v.GetArrayLength() > 3 ? FloatAt(v, 3) : 1f);
            if (t == typeof(LayerMask)) return (LayerMask)v.GetInt32();
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, t.GetElementType(), root)).ToArray();
                var a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], root));
                return list;
            }
            var obj = Serialization.New(t);
            SetFields(obj, v, root);
            return obj;
        }

        static Object Reference(string r, Type t, GameObject root)
        {
            if (r.StartsWith("@")) return Resources.Load(r.Substring(1), t);
            if (!r.StartsWith("#") || root == null) throw new FormatException("Bad reference " + r);
            var tr = r.Length == 1 ? root.transform : root.transform.Find(r.Substring(1));
            if (tr == null) throw new FormatException("No object " + r);
            if (t == typeof(Object) || t == typeof(GameObject)) return tr.gameObject;
            return tr.gameObject.GetComponent(t);
        }
    }
}
