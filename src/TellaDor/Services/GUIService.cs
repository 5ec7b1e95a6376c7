using System;
using System.IO;
using UnityEngine;
using UnityEngine.U2D;

namespace TellaDor.Services
{
    /// <summary>
    /// Loads sprite atlases from Resources by their file name.
    /// </summary>
    public class GUIService : IGUIService
    {
        public SpriteAtlas GetSpriteAtlas(string name, Action<UnityEngine.Object> onReady)
        {
            var atlas = Resources.Load<SpriteAtlas>(Path.GetFileNameWithoutExtension(name));
            onReady?.Invoke(atlas);
            return atlas;
        }
    }
}
