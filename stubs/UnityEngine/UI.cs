// Stand-in for Unity's UnityEngine.UI and UnityEngine.U2D: text, images, sprites and sprite atlases.
namespace UnityEngine
{
    public class Sprite : Object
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
    }
}
