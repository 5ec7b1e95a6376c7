using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.ViewControllers
{
    /// <summary>
    /// A toggle of an item panel whose background shows while it is on.
    /// </summary>
    public class ItemToggleController : MonoBehaviour
    {
        public Image Background;

        public void ChangeBackground()
        {
            Background.gameObject.SetActive(GetComponent<Toggle>().isOn);
        }
    }
}
