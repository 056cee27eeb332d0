// Stand-in for the Unity engine's assets and Resources.Load: the game's data files under Resources/ beside the
// program (text, PNG textures read from their header, WAV sounds, sprite collections and prefab files).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        /// <summary>
        /// Only names the material, unlike Unity, whose string constructor takes shader source.
        /// </summary>
        public Material(string name)
        {
            this.name = name;
        }

        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void CopyPropertiesFromMaterial(Material other)
        {
            color = other.color;
            mainTexture = other.mainTexture;
            mainTextureOffset = other.mainTextureOffset;
            foreach (var pair in other.properties)
                properties[pair.Key] = pair.Value;
        }

        /// <summary>
        /// A value set here stays in this dictionary and does not change color or mainTexture,
        /// unlike Unity, where "_Color" and "_MainTex" are those same two values.
        /// </summary>
        public void SetColor(string property, Color value)
        {
            properties[property] = value;
        }

        public void SetFloat(string property, float value)
        {
            properties[property] = value;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public static class Resources
    {
        internal static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly string[] extensions = { ".prefab", ".xml", ".txt", ".png", ".wav", ".collection" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>The first file of that path whose kind fits the type asked for; null when there is none.</summary>
        public static Object Load(string path, Type type)
        {
            // Unity finds a resource whatever its file type; this stub looks only for these six
            // extensions, in this order.
            foreach (string ext in extensions)
            {
                string file = Path.Combine(root, path + ext);
                if (!File.Exists(file))
                    continue;
                Object asset = Read(file, ext, Path.GetFileName(path));
                if (asset != null && type.IsInstanceOfType(asset))
                    return asset;
            }
            return null;
        }

        static Object Read(string file, string ext, string name)
        {
            switch (ext)
            {
                case ".prefab":
                    return Prefab.Load(file);
                case ".png":
                    byte[] header = new byte[24];
                    using (FileStream s = File.OpenRead(file))
                        s.ReadExactly(header, 0, 24);
                    // Only the size is read, from the IHDR width and height the PNG format puts at
                    // bytes 16 and 20; no pixels are loaded, unlike a Unity texture.
                    return new Texture2D { name = name, width = BigEndian(header, 16), height = BigEndian(header, 20) };
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    int rate = BitConverter.ToInt32(wav, 28), data = BitConverter.ToInt32(wav, 40);
                    // The clip holds only a length in seconds, the data size at offset 40 over the
                    // byte rate at offset 28 of a 44-byte WAV header (88200 bytes at 44100 a
                    // second give 2); no samples are loaded, unlike Unity.
                    return new AudioClip { name = name, length = (float)data / rate };
                case ".collection":
                    return tk2dSpriteCollectionData.Parse(name, File.ReadAllText(file));
                default:
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }

        static int BigEndian(byte[] b, int at)
        {
            return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
        }

        /// <summary>
        /// Empty: the stub frees nothing, where Unity releases the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object asset)
        {
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    /// <summary>
    /// Reads a prefab file: nested GameObject elements (name, position, scale, active) whose other child elements are
    /// components named by type; each attribute sets the field or property of that name.
    /// </summary>
    internal static class Prefab
    {
        internal static GameObject Load(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            bool was = Engine.loadingPrefab;
            Engine.loadingPrefab = true;
            try
            {
                return Build(doc.DocumentElement, null);
            }
            finally
            {
                Engine.loadingPrefab = was;
            }
        }

        static GameObject Build(XmlElement e, Transform parent)
        {
            GameObject go = new GameObject(e.GetAttribute("name"));
            if (parent != null)
                go.transform.Attach(parent);
            if (e.HasAttribute("position"))
                go.transform.localPosition = (Vector3)Parse(e.GetAttribute("position"), typeof(Vector3));
            if (e.HasAttribute("scale"))
                go.transform.localScale = (Vector3)Parse(e.GetAttribute("scale"), typeof(Vector3));
            if (e.HasAttribute("tag"))
                go.tag = e.GetAttribute("tag");
            go.active = e.GetAttribute("active") != "false";
            foreach (XmlNode node in e.ChildNodes)
            {
                if (!(node is XmlElement child))
                    continue;
                if (child.Name == "GameObject")
                {
                    Build(child, go.transform);
                    continue;
                }
                Type type = FindType(child.Name);
                Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                foreach (XmlAttribute a in child.Attributes)
                    Set(c, a.Name, a.Value);
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in asm.GetTypes())
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t))
                        return t;
            throw new InvalidOperationException("Prefab component type " + name + " not found");
        }

        static void Set(object target, string member, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Parse(value, p.PropertyType));
                    return;
                }
                FieldInfo f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, Parse(value, f.FieldType));
                    return;
                }
            }
            throw new InvalidOperationException("Prefab member " + member + " not found on " + target.GetType().Name);
        }

        static object Parse(string value, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
                return value;
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(int))
                return int.Parse(value, inv);
            if (type == typeof(float))
                return float.Parse(value, inv);
            if (type == typeof(bool))
                return bool.Parse(value);
            string[] p = value.Split(',');
            float F(int i) => i < p.Length ? float.Parse(p[i], inv) : 0f;
            if (type == typeof(Vector3))
                return new Vector3(F(0), F(1), F(2));
            if (type == typeof(Vector2))
                return new Vector2(F(0), F(1));
            if (type == typeof(Color))
                return new Color(F(0), F(1), F(2), p.Length > 3 ? F(3) : 1f);
            if (type == typeof(Material))
                return new Material(value);
            if (typeof(Object).IsAssignableFrom(type))
                return Resources.Load(value, type);
            throw new InvalidOperationException("Prefab value type " + type.Name + " not supported");
        }
    }
}
