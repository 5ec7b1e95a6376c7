using TellaDor.Services.TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using Zenject;

namespace TrainingManager {

/// <summary>
/// Base of the editor's panels in the scene.
/// </summary>
public abstract class PanelController : MonoBehaviour {
    /// <summary>
    /// The size of a button of the panel.
    /// </summary>
    protected Vector2 buttonSize;

    [Inject]
    protected AddItemController _addItemController = default;
    [Inject]
    protected ITMSceneService _tmSceneService = default;
    [Inject]
    protected TMRuntimeDialog _runtimeDialog = default;

    protected Transform GetPanelTransform() {
        return transform;
    }

    protected RectTransform GetPanelRectTransform() {
        return transform as RectTransform;
    }
}
}
