/*
 * Handles the free route property panel. Each public parameterless setter is meant for a UI event:
 * it reads its toggle or input field and passes the value to a private overload that only writes
 * it to the Unity log. Toggle setters then ask the toggle's ItemToggleController to change its
 * background. No value is stored on the component. The numeric setters use float.Parse, so empty
 * or non-numeric text throws and nothing is logged.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.ViewControllers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager {

public class FreeRoutePanelController : MonoBehaviour {
    [SerializeField]
    private Toggle lightsToggle = null;

    [SerializeField]
    private Toggle backwardsToggle = null;

    [SerializeField]
    private Toggle loopToggle = null;

    [SerializeField]
    private TMP_InputField nameInputField = null;

    [SerializeField]
    private TMP_InputField initialVelocityInputField = null;

    [SerializeField]
    private TMP_InputField maxVelocityInputField = null;

    [SerializeField]
    private TMP_InputField forcedVelocityInputField = null;

    [SerializeField]
    private TMP_InputField accelerationInputField = null;

    [SerializeField]
    private TMP_InputField entityInputField = null;

    [SerializeField]
    private TMP_InputField brakeIntensityInputField = null;

    private bool manyEntities = false;

    private GameObject currentRepeatPanel = null;

    [Inject]
    private ILocalizationService localization;

    public void SetName() {
        SetName(nameInputField.text);
    }

    private void SetName(string name) {
        Debug.Log("name:" + name);
    }

    public void SetEntity() {
        SetEntity(entityInputField.text);
    }

    private void SetEntity(string entity) {
        Debug.Log("entity: " + entity);
    }

    public void SetBackwards() {
        SetBackwards(backwardsToggle.isOn);
        // The background update runs after the value is logged and needs an ItemToggleController
        // on the same GameObject as the toggle.
        backwardsToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }

    private void SetBackwards(bool value) {
        Debug.Log("backwards: " + value);


    }

    public void SetLights() {
        SetLights(lightsToggle.isOn);
        lightsToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }

    private void SetLights(bool value) {
        Debug.Log("lights: " + value);
    }

    public void SetLoop() {
        // The loop and lights setters follow the same pattern as the backwards one above: log the
        // toggle state, then update the background.
        SetLoop(loopToggle.isOn);
        loopToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }

    private void SetLoop(bool value) {
        Debug.Log("loop: " + value);
    }

    public void SetInitialVelocity() {
        // float.Parse follows the current culture, so "12.5" parses where a period is the decimal
        // separator, while "" or "abc" throws FormatException.
        SetInitialVelocity(float.Parse(initialVelocityInputField.text));
    }

    private void SetInitialVelocity(float initialVelocity) {
        Debug.Log("initialVelocity: " + initialVelocity);
    }

    public void SetAcceleration() {
        SetAcceleration(float.Parse(accelerationInputField.text));
    }

    private void SetAcceleration(float acceleration) {
        Debug.Log("acceleration: " + acceleration);
    }

    public void SetBrakeIntensity() {
        SetBrakeIntensity(float.Parse(brakeIntensityInputField.text));
    }

    private void SetBrakeIntensity(float brakeIntensity) {
        Debug.Log("brakeIntensity: " + brakeIntensity);
    }

    public void SetMaxVelocity() {
        SetMaxVelocity(float.Parse(maxVelocityInputField.text));
    }

    private void SetMaxVelocity(float maxVelocity) {
        Debug.Log("maxVelocity: " + maxVelocity);
    }

    public void SetForcedVelocity() {
        SetForcedVelocity(float.Parse(forcedVelocityInputField.text));
    }

    private void SetForcedVelocity(float forcedVelocity) {
        Debug.Log("forcedVelocity: " + forcedVelocity);
    }

    private void UpdatePanelValues() {

    }
}
}
