namespace TrainingManager {

/// <summary>
/// The scene's edit route panel, with the route's properties panel beside it.
/// </summary>
public class EditFreeRoutePanelController : EditRoutePanelController {
    protected override void CalculatePanelPositions() {
        RepositionMainAndPropertiesPanels();
    }

    /// <summary>
    /// Shows the panel and its properties for the route editor it was opened with.
    /// </summary>
    protected override void UpdatePanelValues() {
        gameObject.SetActive(true);
        propertiesPanel.SetActive(true);
    }
}
}
