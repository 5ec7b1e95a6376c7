/*
 * Turns a left click on the 3D view into a world-space point raised through OnClick. Zenject calls
 * Initialize, which subscribes to the camera and vehicle services' ready events. Camera readiness
 * stores the main camera and lets Update run. Vehicle readiness disables the user vehicle's
 * colliders except those on the P_UserVehicle layer. Each frame, a left button press goes to
 * TryToNotify, which ignores clicks outside the screen or over UI and raycasts to find the point.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Ui;
using UnityEngine;
using UnityEngine.EventSystems;
using VehicleDynamics;
using Zenject;

namespace TrainingManager {
/// <summary>
/// This class is responsible for detecting a key pressed by the user and then sends a notification to the services.
/// Some services needs to know where and what the user clicked and this class helps to them.
/// </summary>
public partial class TMInputToEntitiesManager : MonoBehaviour, IInitializable {

    public float maxDistance = float.PositiveInfinity;
    public LayerMask layerMask;

    [Inject]
    private IInputService inputService = default;
    [Inject]
    private IAWSCameraService cameraService = default;
    [Inject]
    private IVehicleService vehicleService = default;

    private bool isPerformingOperations = false;

    private bool isInitialized = false;
    /// <summary>
    /// Set only when the camera service is ready, so Update never reaches TryToNotify before camera
    /// is assigned.
    /// </summary>
    private bool serviceReady = false;

    private Camera camera;

    public void Initialize() {
        cameraService.OnServiceReady += HandleOnCameraServiceReady;
        vehicleService.OnServiceReady += HandleOnVehicleServiceReady;
    }

    private void HandleOnCameraServiceReady(IService service) {
        camera = cameraService.MainCamera.GetComponent<Camera>();
        serviceReady = true;
    }

    private void HandleOnVehicleServiceReady(IService service) {
        EnableUserVehiclePerceptionColliders(false);
    }

    void TryToNotify(int key) {
        Rect pixelRect = new Rect(0, 0, Screen.width, Screen.height);

        // Input.mousePosition can lie outside the window, and Contains tests only its x and y.
        if (!pixelRect.Contains(Input.mousePosition)) {
            return;
        }

        // Clicks over an EventSystem UI element are left to the UI and do not reach the scene.
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        // Update returns early while this is set and the component is enabled.
        isPerformingOperations = true;

        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // -1 sets every layer bit, so the ray can hit any layer.
        const int layer = -1; // Hit all
        var query = QueryTriggerInteraction.Ignore; // Ignore triggers

        // With maxDistance at its default of infinity, any non-trigger collider along the ray
        // counts. If nothing is hit, no event is raised.
        if (Physics.Raycast(ray, out hit, maxDistance, layer, query)) {
            NotifyEvent(hit.point, null, key);
        }

        isPerformingOperations = false;
    }

    private void EnableUserVehiclePerceptionColliders(bool enable) {
        var vehicleColliders = vehicleService.MainVehicle.GetComponentsInVehicle<Collider>();
        foreach (var vehicleCollider in vehicleColliders) {
            var layerName = LayerMask.LayerToName(vehicleCollider.gameObject.layer);
            // Colliders on the P_UserVehicle layer keep their state. Every other collider in the
            // vehicle is set to enable.
            if (layerName == "P_UserVehicle") {
                continue;
            }

            vehicleCollider.enabled = enable;
        }
    }

    private bool IsTagged(Collider collider, Tags tag) {
        var multiTag = collider.gameObject.GetComponent<MultiTag>();
        // True only when the collider's object has a MultiTag component that contains the tag.
        return multiTag != null && multiTag.ContainsTag(tag);
    }

    void Update() {
        if (!serviceReady) {
            return;
        }

        if (isInitialized && isPerformingOperations) {
            return;
        }

        if (inputService.GetButtonDown((int)TellaDor.Input.Command.LEFT_BUTTON_CLICK)) {
            TryToNotify((int)TellaDor.Input.Command.LEFT_BUTTON_CLICK);
        }
    }

    void NotifyEvent(Vector3 point, GameObject go, int key) {
        // TryToNotify always passes null for go, so handlers receive only the point and the key.
        OnClick?.Invoke(point, go, key);
    }

    private void OnEnable() {
        isInitialized = true;
    }

    private void OnDisable() {
        isInitialized = false;
    }

    void OnDestroy() {
        // Removes the handlers that Initialize added.
        cameraService.OnServiceReady -= HandleOnCameraServiceReady;
        vehicleService.OnServiceReady -= HandleOnVehicleServiceReady;
    }
}
}
