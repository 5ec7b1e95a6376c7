using UnityEngine;

namespace TrainingManager {
public partial class TMInputToEntitiesManager {
    /// <summary>
    /// Raised with the clicked point in the scene, the GameObject (null) and the input command.
    /// </summary>
    public event System.Action<Vector3, GameObject, int> OnClick;
}
}
