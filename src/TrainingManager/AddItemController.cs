using UnityEngine;

namespace TrainingManager {

/// <summary>
/// The scenario item panel, where items are added to the scenario.
/// </summary>
public class AddItemController : MonoBehaviour {
    public bool PanelEnabled() {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Shows or hides the panel and every object under it.
    /// </summary>
    public void EnablePanelRecursively(bool enable) {
        foreach (var part in GetComponentsInChildren<Transform>(true)) {
            part.gameObject.SetActive(enable);
        }
    }
}
}
