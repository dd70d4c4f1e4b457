// Plain stand-in for the Unity engine (UnityEngine, UnityEngine.UI): only the members that the
// scripts and the start call, so that the scripts run in a plain .NET host. Coroutines run at once
// to their end, WWW downloads synchronously, textures keep their image's bytes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// This stub only deactivates a GameObject, even when given a component. Unity destroys the
        /// object itself, and for a component removes just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject ?? (obj as Component)?.gameObject).SetActive(false);
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Unlike Unity, this stub never removes the transform from its old parent's children, so
        /// reparenting leaves it listed under both.
        /// </summary>
        public void SetParent(Transform parent)
        {
            parent.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator nested)
                {
                    StartCoroutine(nested);
                }
            }
        }

        public void StopAllCoroutines()
        {
        }
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly byte[] bytes = new byte[0];

        public WWW(string url)
        {
            try
            {
                HttpResponseMessage response = client.GetAsync(url).Result;
                if (response.IsSuccessStatusCode)
                {
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (AggregateException)
            {
            }
        }

        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void Dispose()
        {
        }
    }

    public class Texture2D : Object
    {
        private byte[] image = new byte[0];
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size from a PNG's header and keeps the bytes.
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24)
            {
                return false;
            }
            image = data;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Returns the loaded bytes unchanged. Unity encodes the texture's pixels anew, so its
        /// output need not equal the input file.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return image;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public struct Vector2
    {
        public Vector2(float x, float y)
        {
        }
    }

    public static class Application
    {
        // Set by the host.
        public static string persistentDataPath { get; set; }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = -2; // Unity's SleepTimeout.SystemSetting
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Scrollbar : Component
    {
        public float value;
    }

    public class ScrollRect : Component
    {
        public Scrollbar horizontalScrollbar, verticalScrollbar;
    }
}
