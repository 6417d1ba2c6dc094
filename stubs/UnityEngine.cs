// Stand-in for the Unity engine (UnityEngine): only the members that the game's code and the example
// call. There is no renderer, player loop or sound device; objects, components and prefab copies are real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BigGustave;

namespace UnityEngine {

    public class Object {
        public string name;
        bool destroyed;

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o)
            {
            // In this stub the object counts as destroyed and leaves its parent at once, whereas
            // Unity delays destruction until the end of the current frame.
            o.destroyed = true;
            (o as GameObject)?.transform.SetParent(null);
            }

        /// <summary>
        /// Copies the object with its components and children; references to anything inside the
        /// original are pointed at the copies, as the engine does for prefabs.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
            {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, copies);
            foreach(Object o in copies.Values)
                {
                for(Type type = o.GetType(); type != typeof(Object); type = type.BaseType)
                    {
                    foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                        if(field.GetValue(o) is Object value && copies.TryGetValue(value, out Object target))
                            {
                            field.SetValue(o, target);
                            }
                        }
                    }
                }
            return copy;
            }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
            {
            // The copy keeps the original's name, whereas Unity appends "(Clone)" to an
            // instantiated object's name.
            GameObject go = (GameObject)original.MemberwiseClone();
            copies[original] = go;
            go.components = original.components.Select(c => (Component)(copies[c] = (Component)c.MemberwiseClone())).ToList();
            Transform transform = (Transform)copies[original.transform];
            transform.children = new List<Transform>();
            transform.parent = null;
            foreach(Transform child in original.transform)
                {
                Copy(child.gameObject, copies);
                ((Transform)copies[child]).SetParent(transform);
                }
            return go;
            }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        bool active = true;

        public GameObject(string name)
            {
            this.name = name;
            AddComponent<Transform>();
            }

        public GameObject gameObject => this;
        public bool activeSelf => active;

        public void SetActive(bool value)
            {
            // This stub only sets a flag, whereas Unity also calls OnEnable or OnDisable and
            // restarts effects such as particle systems.
            active = value;
            }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
            {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if(component is Transform t)
                {
                components.Remove(transform);
                transform = t;
                }
            components.Add(component);
            return component;
            }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component {
    }

    public class Transform : Component, IEnumerable {
        internal List<Transform> children = new List<Transform>();
        public Transform parent;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
            {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform {
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color {
        public float r, g, b;
        public static Color white => new Color { r = 1, g = 1, b = 1 };
        public static Color gray => new Color { r = 0.5f, g = 0.5f, b = 0.5f };
    }

    public class AudioClip : Object {
    }

    /// <summary>No sound device here: a played clip is not heard.</summary>
    public class AudioSource : Component {
        public void PlayOneShot(AudioClip clip)
            {
            }
    }

    public class Texture2D : Object {
        public int width, height;
        Pixel[] pixels;

        public Texture2D(int width, int height)
            {
            this.width = width;
            this.height = height;
            pixels = new Pixel[width * height];
            }

        public bool LoadImage(byte[] data)
            {
            try
                {
                // Only PNG data loads in this stub, whereas Unity's LoadImage also reads JPG.
                Png png = Png.Open(data, (IChunkVisitor)null);
                pixels = Enumerable.Range(0, png.Width * png.Height).Select(i => png.GetPixel(i % png.Width, i / png.Width)).ToArray();
                width = png.Width;
                height = png.Height;
                return true;
                }
            catch(Exception)
                {
                return false;
                }
            }

        public byte[] EncodeToPNG()
            {
            PngBuilder builder = PngBuilder.Create(width, height, true);
            for(int i = 0; i < pixels.Length; ++i)
                {
                builder.SetPixel(pixels[i], i % width, i / width);
                }
            return builder.Save();
            }
    }

    public class Material : Object {
        public Texture2D mainTexture;
    }

    public class Renderer : Component {
        public Material material;
    }

    public static class Application {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".teameditor");

        /// <summary>Settable here so that tests can point it at a temporary folder.</summary>
        public static string persistentDataPath
            {
            get => Directory.CreateDirectory(path).FullName;
            set => path = value;
            }

        public static void OpenURL(string url)
            {
            // Prints the URL instead of opening it in the browser as Unity does, and tests check
            // that printed line.
            Console.WriteLine("open url: " + url);
            }
    }
}
