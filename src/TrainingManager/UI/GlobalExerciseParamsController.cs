using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI {
    /// <summary>
    /// The wizard page of the exercise's general parameters, with its preview image.
    /// </summary>
    public class GlobalExerciseParamsController : MonoBehaviour {
        public Image PreviewImage;
        public GameObject PreviewImagePlaceholder;
    }
}
