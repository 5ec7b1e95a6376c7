using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The dashboard screen: on Start it initializes each panel under it with the descriptor on the
    /// panel's GameObject.
    /// </summary>
    public class HScreen : MonoBehaviour, IHScreen
    {
        private void Start()
        {
            foreach (var handler in GetComponentsInChildren<TruckPanelHandler>())
            {
                handler.InitializeComponent(this, handler.GetComponent<IHComponentDescriptor>());
            }
        }
    }
}
