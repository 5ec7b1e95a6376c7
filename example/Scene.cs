// What the scene file would hold: the GameObjects, their components and the references between them.
using System;
using System.Linq;
using System.Reflection;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.ViewControllers;
using TMCommand;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VehicleDynamics;

/// <summary>
/// Builds the whole object graph in code before Host injects it. Field and Node are public because
/// Host also uses them.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each dashboard panel sits under HUD with its descriptor on the same GameObject, which is the
    /// layout HScreen relies on when it pairs each handler with
    /// GetComponent&lt;IHComponentDescriptor&gt;.
    /// </summary>
    public static void Build()
    {
        var services = Node("Services");
        services.AddComponent<CoroutineService>();
        services.AddComponent<CommandManager>();

        var hud = Node("HUD");
        hud.AddComponent<HScreen>();

        var airPressure = Node("AirPressure", hud);
        airPressure.AddComponent<HCOM_AirPressureHandler>();
        var needles = airPressure.AddComponent<HDES_TP_AirPressure>();
        // Both needles start at rest, turned to 135 degrees by Needle; only the secondary one gets
        // a velocity of 8 and an offset of 0.5.
        needles.AirPressureMainNeedle = Needle(Node("MainNeedle", airPressure), 0f);
        needles.AirPressureSecondaryNeedle = Needle(Node("SecondaryNeedle", airPressure), 8f);
        needles.SecondaryNeedleOffset = 0.5f;

        var driverDisplay = Node("DriverDisplay", hud);
        driverDisplay.AddComponent<HCOM_TP_DriverDisplay>();
        var texts = driverDisplay.AddComponent<HDES_TP_DriverDisplay>();
        // GetFields returns the seven public Text fields, and each gets a child node named after
        // the field that carries a Text component.
        foreach (var field in typeof(HDES_TP_DriverDisplay).GetFields())
        {
            field.SetValue(texts, Node(field.Name, driverDisplay).AddComponent<Text>());
        }

        var lights = Node("Lights", hud);
        lights.AddComponent<TPLightsHandler>();
        var lamps = lights.AddComponent<HDES_TP_Lights>();
        // Each of the fifteen public Image fields gets its own child node named after the field.
        foreach (var field in typeof(HDES_TP_Lights).GetFields())
        {
            field.SetValue(lamps, Node(field.Name, lights).AddComponent<Image>());
        }
        // The two RPM backgrounds get named sprites, which "show" prints as sprite=RPM_Bus_Day and
        // sprite=RPM_Van_Day.
        lamps.RPMBusBackground.sprite = new Sprite { name = "RPM_Bus_Day" };
        lamps.RPMBVanBackground.sprite = new Sprite { name = "RPM_Van_Day" };

        BuildEditor();
        BuildRoutePanels();
        BuildWorld();
    }

    private static void BuildRoutePanels()
    {
        // A UI node, so it has a RectTransform, with an ItemList child.
        var itemPanel = Node("ScenarioItemPanel", null, true).AddComponent<AddItemController>();
        Node("ItemList", itemPanel.gameObject);

        // The controller's fields are filled with Set because they are reached by name, private
        // ones included.
        var routePanel = Panel("RoutePanel", null, 300f, 200f).AddComponent<EditFreeRoutePanelController>();
        var modified = new UnityEvent();
        modified.AddListener(() => Debug.Log("route modified"));
        Set(routePanel, "onRouteModified", modified);
        Set(routePanel, "repetitionsButtonText", Node("RepetitionsButton", routePanel.gameObject).AddComponent<TextMeshProUGUI>());
        var properties = Panel("PropertiesPanel", routePanel.gameObject, 250f, 400f);
        Set(routePanel, "propertiesPanel", properties);
        var freeRoute = properties.AddComponent<FreeRoutePanelController>();
        // Every private [SerializeField] instance field of FreeRoutePanelController gets a child
        // node named after it, carrying a component of the field's type added through
        // AddComponent(Type).
        foreach (var field in typeof(FreeRoutePanelController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                     .Where(f => f.IsDefined(typeof(SerializeField))))
        {
            var node = Node(field.Name, properties);
            // A Toggle field's node also gets an ItemToggleController with a hidden Background
            // image, both added before the Toggle itself.
            if (field.FieldType == typeof(Toggle))
            {
                var background = Add<Image>("Background", node);
                background.gameObject.SetActive(false);
                node.AddComponent<ItemToggleController>().Background = background;
            }
            field.SetValue(freeRoute, node.AddComponent(field.FieldType));
        }
        // Only RoutePanel itself is deactivated, so "show" prints "off" for it while its children
        // still print "on" from their own flags.
        routePanel.gameObject.SetActive(false);
    }

    private static void BuildWorld()
    {
        // The camera stands at (0, 5, -10).
        var camera = Node("Camera");
        camera.transform.position = new Vector3(0f, 5f, -10f);
        var services = Node("SceneServices");
        services.AddComponent<AWSCameraService>().MainCamera = camera.AddComponent<Camera>();
        services.AddComponent<TMInputToEntitiesManager>();

        // The ground is centred at y -0.5 with height 1, so its top lies at y 0; it spans x
        // -50..50 and z 0..100.
        Box("Ground", null, new Vector3(0f, -0.5f, 50f), new Vector3(100f, 1f, 100f));
        var vehicle = Node("Vehicle");
        vehicle.transform.position = new Vector3(0f, 0f, 10f);
        // The vehicle stands at z 10. Its 2x2x5 body box is centred 1 up, so its bottom rests at
        // the vehicle's origin, and the larger 3x3x6 perception box sits on layer 8.
        services.AddComponent<VehicleService>().MainVehicle = vehicle.AddComponent<Vehicle>();
        Box("Body", vehicle, new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 5f));
        Box("Perception", vehicle, new Vector3(0f, 1.5f, 0f), new Vector3(3f, 3f, 6f)).gameObject.layer = 8;
    }

    /// <summary>
    /// Center and size are the collider's local values, relative to the new node, which sits at its
    /// parent's origin.
    /// </summary>
    private static BoxCollider Box(string name, GameObject parent, Vector3 center, Vector3 size)
    {
        var box = Add<BoxCollider>(name, parent);
        box.center = center;
        box.size = size;
        return box;
    }

    /// <summary>A UI panel with its background image, its top left corner at its position.</summary>
    private static GameObject Panel(string name, GameObject parent, float width, float height)
    {
        // Passing ui as true gives the node a RectTransform, which the cast needs; sizeDelta then
        // sets the panel's width and height.
        var panel = Node(name, parent, true);
        ((RectTransform) panel.transform).sizeDelta = new Vector2(width, height);
        panel.AddComponent<Image>();
        return panel;
    }

    private static void BuildEditor()
    {
        var editor = Node("Editor");
        editor.AddComponent<TMConfigMenu>();
        var dialogs = editor.AddComponent<TMDialogManager>();
        var goals = editor.AddComponent<TMGoalsComponentController>();

        var wizard = Add<WizardPagesController>("Wizard", editor);
        // The page order matters: Pages[1] gets the exercise parameters and Pages[2] gets the
        // goals table below.
        wizard.Pages = new[] { Node("ExercisePage", wizard.gameObject), Node("ParamsPage", wizard.gameObject), Node("GoalsPage", wizard.gameObject) };
        wizard.gameObject.SetActive(false);
        dialogs._wizardPagesController = wizard;
        dialogs._globalExerciseParams = wizard.Pages[1].AddComponent<GlobalExerciseParamsController>();
        dialogs._globalExerciseParams.PreviewImage = Add<Image>("PreviewImage", wizard.Pages[1]);
        dialogs._globalExerciseParams.PreviewImage.gameObject.SetActive(false);
        dialogs._globalExerciseParams.PreviewImagePlaceholder = Node("PreviewImagePlaceholder", wizard.Pages[1]);
        goals.TableTmExerciseGoals = Add<TableExerciseGoals>("GoalsTable", wizard.Pages[2]);
        // Selecting a row in the goals table calls the goals controller's handler.
        goals.TableTmExerciseGoals.OnSelect.AddListener(goals.HandleOnSelectGoal);

        dialogs.GoalsDialogInstance = Node("GoalsDialog", editor);
        goals.GoalsDialog = dialogs.GoalsDialogInstance.AddComponent<GoalsDialog>();
        goals.GoalsDialog.GoalsList = Add<ListViewGoals>("GoalsList", dialogs.GoalsDialogInstance);
        goals.GoalsDialog.GoalsList.OnSelect.AddListener(goals.HandleOnSelectGoalFromDialog);
        dialogs.LocutionsDialogInstance = Node("LocutionsDialog", editor);
        // Fields whose names start with "Goal" get their input in GoalsDialog and the two Locution
        // fields get theirs in LocutionsDialog; all are filled with Set because they are reached
        // by name.
        foreach (var field in new[] { "GoalText", "GoalAlias", "GoalCount", "LocutionText", "LocutionAlias" })
        {
            var dialog = field.StartsWith("Goal") ? dialogs.GoalsDialogInstance : dialogs.LocutionsDialogInstance;
            Set(dialogs, field, Add<TMP_InputField>(field, dialog));
        }
        // The dialogs are deactivated only after their fields are filled.
        dialogs.GoalsDialogInstance.SetActive(false);
        dialogs.LocutionsDialogInstance.SetActive(false);

        // The runtime dialog is a root node of its own, and it is hidden at the end of this
        // method.
        var runtimeDialog = Add<TMRuntimeDialog>("RuntimeDialog", null);
        foreach (var field in new[] { "Title", "Message", "Message2" })
        {
            Set(runtimeDialog, field, Add<TextMeshProUGUI>(field, runtimeDialog.gameObject));
        }
        runtimeDialog.Icon = Add<Image>("Icon", runtimeDialog.gameObject);
        runtimeDialog.ErrorSprite = new Sprite { name = "ErrorIcon" };
        Node("AcceptButton", runtimeDialog.gameObject);
        runtimeDialog.CancelButton = Node("CancelButton", runtimeDialog.gameObject);
        runtimeDialog.gameObject.SetActive(false);
    }

    private static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A null parent leaves the node at the root. With ui set, the RectTransform is added at
    /// creation, which Panel's cast relies on.
    /// </summary>
    public static GameObject Node(string name, GameObject parent = null, bool ui = false)
    {
        var node = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        node.transform.parent = parent?.transform;
        return node;
    }

    /// <summary>A serialized field, private ones and those of base types included.</summary>
    public static FieldInfo Field(object target, string name)
    {
        // The loop walks from the runtime type up through its base types, because GetField with
        // NonPublic does not return private fields declared on a base type. When no type declares
        // the name, it throws MissingFieldException naming the runtime type.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    private static void Set(object target, string name, object value)
    {
        Field(target, name).SetValue(target, value);
    }

    /// <summary>A needle drawn at rest: its pivot at the angle of the lowest value.</summary>
    private static AbstractHComponentDescriptor.Needle Needle(GameObject pivot, float velocity)
    {
        // The pivot is turned to MinAngle, the needle's rest angle. With the range 0..10 mapped
        // onto 135..-135, CalculateRotation gives 0 degrees for 5 and -135 for 10, which the
        // engine reads back as 225 and KeepAngleInBounds turns back into -135.
        pivot.transform.localEulerAngles = new Vector3(0f, 0f, 135f);
        return new AbstractHComponentDescriptor.Needle
        {
            Pivot = pivot.transform, Velocity = velocity, MinValue = 0f, MaxValue = 10f, MinAngle = 135f, MaxAngle = -135f
        };
    }
}
