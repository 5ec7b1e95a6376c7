using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Ui
{
    /// <summary>
    /// The tags a scene object can carry beside the engine's one tag.
    /// </summary>
    public enum Tags
    {
    }

    public class MultiTag : MonoBehaviour
    {
        public List<Tags> tags = new List<Tags>();

        public bool ContainsTag(Tags tag)
        {
            return tags.Contains(tag);
        }
    }
}
