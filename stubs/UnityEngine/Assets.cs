// Stand-in for UnityEngine's assets and Resources (engine; no art ships: assets are blank placeholders with a name).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_TextureOffsets[name] = value;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable runs on the new instance here. Unity calls both from
            // ScriptableObject.CreateInstance.
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    // Resources/<path>.txt next to the running assembly lists a sprite sheet's sprites, one name a line; any other
    // path is a prefab, answered with a blank object.
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (s_Loaded.TryGetValue(path, out Object loaded) && loaded)
            {
                return loaded;
            }
            string[] names = SpriteNames(path);
            Object asset;
            if (names != null)
            {
                SpriteAtlas atlas = new SpriteAtlas();
                atlas.name = Path.GetFileName(path);
                foreach (string n in names)
                {
                    atlas.m_Sprites.Add(new Sprite { name = n });
                }
                asset = atlas;
            }
            else
            {
                // No path fails here, whereas Unity's Resources.Load gives null for a path with no
                // asset.
                GameObject prefab = new GameObject(Path.GetFileName(path), true);
                prefab.m_Blank = true;
                asset = prefab;
            }
            s_Loaded[path] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            // Only the sprite list of a .txt file is searched. Unity's LoadAll returns every asset
            // in the folder or file at that path.
            if (Load(path) is SpriteAtlas atlas)
            {
                foreach (Sprite sprite in atlas.m_Sprites)
                {
                    if (sprite is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        static string[] SpriteNames(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            List<string> names = new List<string>();
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length > 0)
                {
                    names.Add(line.Trim());
                }
            }
            return names.ToArray();
        }

        // The project's Resources folder: the host's scene setup puts a prefab there as the folder holds it.
        public static void Add(string path, Object asset)
        {
            s_Loaded[path] = asset;
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal readonly List<Sprite> m_Sprites = new List<Sprite>();

        public int spriteCount
        {
            get { return m_Sprites.Count; }
        }

        // The atlas's sprite of that name; any other name answers a blank sprite of that name (missing art).
        public Sprite GetSprite(string name)
        {
            // The stored sprite itself is returned. Unity's SpriteAtlas.GetSprite returns a clone,
            // and null for an unknown name.
            foreach (Sprite sprite in m_Sprites)
            {
                if (sprite.name == name)
                {
                    return sprite;
                }
            }
            return new Sprite { name = name };
        }

        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, m_Sprites.Count);
            for (int i = 0; i < n; i++)
            {
                sprites[i] = m_Sprites[i];
            }
            return n;
        }
    }
}
