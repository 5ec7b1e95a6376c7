using System;
using UnityEngine.U2D;

namespace TellaDor.Services
{
    public interface IGUIService
    {
        /// <summary>
        /// Gives the atlas, null when it is not loaded yet; onReady receives it once it is.
        /// </summary>
        SpriteAtlas GetSpriteAtlas(string name, Action<UnityEngine.Object> onReady);
    }
}
