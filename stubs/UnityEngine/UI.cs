// Stand-in for Unity's UnityEngine.UI, UnityEngine.U2D and UnityEngine.Events: text, images, toggles,
// sprites, textures, sprite atlases, events, and WWW for reading an image file.
using System;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = string.Empty };
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    /// <summary>Reads a file:// URL at once; a PNG gives its size, other data the engine's 8x8 stand-in.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            var bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            var png = bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
            texture = png ? new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20)) : new Texture2D(8, 8);
        }

        public Texture2D texture { get; }

        /// <summary>The stand-in reads the whole file at once and holds no download to release.</summary>
        public void Dispose()
        {
        }

        private static int BigEndian(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private UnityAction listeners;

        public void AddListener(UnityAction listener) => listeners += listener;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0, T1>
    {
        private UnityAction<T0, T1> listeners;

        public void AddListener(UnityAction<T0, T1> listener) => listeners += listener;
        public void Invoke(T0 arg0, T1 arg1) => listeners?.Invoke(arg0, arg1);
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManager
    {
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>A blank placeholder sprite, named as the engine names an atlas copy.</summary>
        public Sprite GetSprite(string name)
        {
            return new Sprite { name = name + "(Clone)" };
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; }
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }
}
