using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager {

/// <summary>
/// Base for route edit panels: it positions a main panel and a side properties panel near the
/// cursor, and reports route changes.
/// </summary>
public abstract class EditRoutePanelController : PanelController
{
    [SerializeField]
    protected GameObject propertiesPanel;

    [SerializeField]
    protected TextMeshProUGUI repetitionsButtonText;

    [SerializeField]
    protected UnityEvent onRouteModified;

    [SerializeField]
    protected string confirmDeletionText = "locution_1701";

    protected abstract void CalculatePanelPositions();

    protected abstract void UpdatePanelValues();

    protected RouteCreator.IRouteEditor RouteEditor { get; private set; } = null;

    protected EditRoutePanelController() : base() {
        buttonSize = new Vector2(195, 28);
    }

    /// <summary>
    /// Closes the scenario item panel, registers this panel with the scene service, then places
    /// itself at the mouse before subclasses lay out and fill in values.
    /// </summary>
    public void Open(RouteCreator.IRouteEditor routeEditor)
    {

        // Si está el panel de edición de scenario abierto, lo cerramos
        if (_addItemController.PanelEnabled()) {
           _addItemController.EnablePanelRecursively(false);
        }

        // Referencia para cerrar el panel desde el servicio.

        _tmSceneService.ItemOptionsPanel = this;

        RouteEditor = routeEditor;

        GetPanelTransform().position = Input.mousePosition;

        CalculatePanelPositions();
        UpdatePanelValues();
    }

    /// <summary>
    /// Keeps the panels on screen. The main panel flips left or up when it would overflow. The
    /// properties panel flips to the left side when the main panel, the properties panel and one
    /// button width exceed the screen. Returns the offset for the info panel.
    /// </summary>
    protected UnityEngine.Vector3 RepositionMainAndPropertiesPanels()
    {
        Vector3 mainPanelPos = GetPanelTransform().position;

        Rect mainPanelRect = GetPanelRectTransform().rect;

        // Example: a 300-wide panel at x=1800 on a 1920 screen moves to x=1500.
        if (mainPanelPos.x + mainPanelRect.width > Screen.width)
            mainPanelPos.x -= mainPanelRect.width;
        if (mainPanelPos.y - mainPanelRect.height < 0)
            mainPanelPos.y += mainPanelRect.height;

        // Moves the main panel to its corresponding position
        GetPanelTransform().position = mainPanelPos;

        // We move the properties panel right at the side of the main panel
        propertiesPanel.transform.localPosition = new Vector2(mainPanelRect.width, 0);
        Vector3 propertiesPanelLocalPos = propertiesPanel.transform.localPosition;

        Rect propertiesPanelRect = (propertiesPanel.transform as RectTransform).rect;

        // Info panel position
        Vector3 infoPanelPosition = new Vector3(propertiesPanelRect.width, 0);

        // If the mainPanel + propertiesPanel + newItemButtonSize is out of screen
        if (mainPanelPos.x + mainPanelRect.width + propertiesPanelRect.width + buttonSize.x > Screen.width)
        {
            // We move the properties panel to the other side of the main panel
            propertiesPanelLocalPos.x = -propertiesPanelRect.width;
            infoPanelPosition.x = -mainPanelRect.width;
        }
        propertiesPanel.transform.localPosition = propertiesPanelLocalPos;

        return infoPanelPosition;
    }

    public void EditRoute()
    {
        RouteEditor.Edit();
        NotifyRouteModified();
    }

    public void DeleteRoute()
    {
        RouteEditor.Delete();
        NotifyRouteModified();
    }

    public void ShowConfirmPopup() {
        // The title and message are locution keys, not final text.
        _runtimeDialog.ShowDialog(title: "hud_not_available_title", msg: confirmDeletionText, msg2: "",
            action: DeleteRoute, action2: _runtimeDialog.Close);
    }

    protected void NotifyRouteModified()
    {
        if (onRouteModified != null)
            onRouteModified.Invoke();
    }
}
}
