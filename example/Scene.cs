// What the scene file would hold: the GameObjects, their components and the references between them.
using System;
using System.Reflection;
using TellaDor.HUD;
using TellaDor.Services;
using TMCommand;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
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
        needles.AirPressureMainNeedle = Needle(Node("MainNeedle", airPressure), 0f);
        needles.AirPressureSecondaryNeedle = Needle(Node("SecondaryNeedle", airPressure), 8f);
        needles.SecondaryNeedleOffset = 0.5f;

        var driverDisplay = Node("DriverDisplay", hud);
        driverDisplay.AddComponent<HCOM_TP_DriverDisplay>();
        var texts = driverDisplay.AddComponent<HDES_TP_DriverDisplay>();
        foreach (var field in typeof(HDES_TP_DriverDisplay).GetFields())
        {
            field.SetValue(texts, Node(field.Name, driverDisplay).AddComponent<Text>());
        }

        var lights = Node("Lights", hud);
        lights.AddComponent<TPLightsHandler>();
        var lamps = lights.AddComponent<HDES_TP_Lights>();
        foreach (var field in typeof(HDES_TP_Lights).GetFields())
        {
            field.SetValue(lamps, Node(field.Name, lights).AddComponent<Image>());
        }
        lamps.RPMBusBackground.sprite = new Sprite { name = "RPM_Bus_Day" };
        lamps.RPMBVanBackground.sprite = new Sprite { name = "RPM_Van_Day" };

        BuildEditor();
    }

    private static void BuildEditor()
    {
        var editor = Node("Editor");
        editor.AddComponent<TMConfigMenu>();
        var dialogs = editor.AddComponent<TMDialogManager>();
        var goals = editor.AddComponent<TMGoalsComponentController>();

        var wizard = Add<WizardPagesController>("Wizard", editor);
        wizard.Pages = new[] { Node("ExercisePage", wizard.gameObject), Node("ParamsPage", wizard.gameObject), Node("GoalsPage", wizard.gameObject) };
        wizard.gameObject.SetActive(false);
        dialogs._wizardPagesController = wizard;
        dialogs._globalExerciseParams = wizard.Pages[1].AddComponent<GlobalExerciseParamsController>();
        dialogs._globalExerciseParams.PreviewImage = Add<Image>("PreviewImage", wizard.Pages[1]);
        dialogs._globalExerciseParams.PreviewImage.gameObject.SetActive(false);
        dialogs._globalExerciseParams.PreviewImagePlaceholder = Node("PreviewImagePlaceholder", wizard.Pages[1]);
        goals.TableTmExerciseGoals = Add<TableExerciseGoals>("GoalsTable", wizard.Pages[2]);
        goals.TableTmExerciseGoals.OnSelect.AddListener(goals.HandleOnSelectGoal);

        dialogs.GoalsDialogInstance = Node("GoalsDialog", editor);
        goals.GoalsDialog = dialogs.GoalsDialogInstance.AddComponent<GoalsDialog>();
        goals.GoalsDialog.GoalsList = Add<ListViewGoals>("GoalsList", dialogs.GoalsDialogInstance);
        goals.GoalsDialog.GoalsList.OnSelect.AddListener(goals.HandleOnSelectGoalFromDialog);
        dialogs.LocutionsDialogInstance = Node("LocutionsDialog", editor);
        foreach (var field in new[] { "GoalText", "GoalAlias", "GoalCount", "LocutionText", "LocutionAlias" })
        {
            var dialog = field.StartsWith("Goal") ? dialogs.GoalsDialogInstance : dialogs.LocutionsDialogInstance;
            Set(dialogs, field, Add<TMP_InputField>(field, dialog));
        }
        dialogs.GoalsDialogInstance.SetActive(false);
        dialogs.LocutionsDialogInstance.SetActive(false);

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

    public static GameObject Node(string name, GameObject parent = null, bool ui = false)
    {
        var node = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        node.transform.parent = parent?.transform;
        return node;
    }

    /// <summary>A serialized field, private ones and those of base types included.</summary>
    public static FieldInfo Field(object target, string name)
    {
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
        pivot.transform.localEulerAngles = new Vector3(0f, 0f, 135f);
        return new AbstractHComponentDescriptor.Needle
        {
            Pivot = pivot.transform, Velocity = velocity, MinValue = 0f, MaxValue = 10f, MinAngle = 135f, MaxAngle = -135f
        };
    }
}
