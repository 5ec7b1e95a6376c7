using UnityEngine;

namespace TrainingManager.UI {
    /// <summary>
    /// The editor's configuration menu.
    /// </summary>
    public class TMConfigMenu : MonoBehaviour {
        /// <summary>
        /// Set when the loaded exercise was converted from another product, so saving it changes it.
        /// </summary>
        public bool SaveWarning;

        /// <summary>
        /// Set once an exercise is loaded and its folders exist.
        /// </summary>
        public bool FoldersCreated;
    }
}
