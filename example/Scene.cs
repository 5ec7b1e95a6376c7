// What the scene file would hold: the GameObjects, their components and the references between them.
using System.Reflection;
using TellaDor.HUD;
using TellaDor.Services;
using TMCommand;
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
    }

    public static GameObject Node(string name, GameObject parent = null, bool ui = false)
    {
        var node = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        node.transform.parent = parent?.transform;
        return node;
    }

    /// <summary>Sets a serialized field, private ones and those of base types included.</summary>
    public static void Set(object target, string name, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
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
