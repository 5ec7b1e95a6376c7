// The host program's part, as the engine and Zenject's scene context would play it: it builds the scene,
// runs the installer, injects every component, initializes, then runs the input commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using RouteCreator;
using TellaDor.Installers;
using TellaDor.Services;
using TMCommand;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics.Breakdown;
using Zenject;
using Object = UnityEngine.Object;

/// <summary>
/// Host wires and drives the scene through one DiContainer: Start builds and initializes
/// everything, then Run or Execute interpret text commands against the live objects.
/// </summary>
public class Host
{
    /// <summary>
    /// Every binding from the installer and every injection into scene components goes through this
    /// one container, so Resolve returns the same bound instances the components received.
    /// </summary>
    private readonly DiContainer container = new DiContainer();

    /// <summary>
    /// The order matters. The installer is injected and its bindings installed before any scene
    /// component is injected, so their injected members can be resolved. Initialize runs only after
    /// every component has been injected.
    /// </summary>
    public static Host Start()
    {
        EngineLoop.Reset();
        Scene.Build();
        var host = new Host();
        // The installer is a component on its own GameObject, and it is injected before
        // InstallBindings so its own injected members are set when it binds.
        var installer = new GameObject("Installer").AddComponent<MainInstaller>();
        host.container.Inject(installer);
        installer.InstallBindings();
        // Passing true includes inactive objects, so deactivated parts such as the wizard, the
        // dialogs and the route panel are injected too.
        foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>(true))
        {
            host.container.Inject(behaviour);
        }
        // Each IInitializable bound in the container runs Initialize once, after all injection is
        // done.
        foreach (var initializable in host.container.ResolveAll<IInitializable>())
        {
            initializable.Initialize();
        }
        // This takes the first TMInputToEntitiesManager found, and the scene builds one. Each
        // click is printed with its key cast to TellaDor.Input.Command, and a click that hit no
        // object prints "null".
        Object.FindObjectsOfType<TMInputToEntitiesManager>(true)[0].OnClick +=
            (point, gameObject, key) => Console.WriteLine($"OnClick {point} {gameObject?.name ?? "null"} {(TellaDor.Input.Command) key}");
        return host;
    }

    public T Resolve<T>()
    {
        return container.Resolve<T>();
    }

    /// <summary>
    /// Reads until end of input. A failing line does not stop the loop, because Execute catches and
    /// prints its exception.
    /// </summary>
    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>
    /// Everything after '#' is dropped, the rest is trimmed and split on single spaces into at most
    /// four words, so the fourth word keeps its spaces. For example, "type C f hello world # x"
    /// gives the words type, C, f and "hello world".
    /// </summary>
    public void Execute(string line)
    {
        var words = line.Split('#')[0].Trim().Split(' ', 4);
        // Any failure, such as an unknown enum name, a missing word or a bad number, is printed as
        // "error: ..." and the host goes on with the next line.
        try
        {
            switch (words[0])
            {
                case "set":
                    // The value's form depends on the key. VehicleStaticInfo takes a vehicle id
                    // looked up in VehicleDatabase, Breakdown takes an Id name and a bool (as in
                    // "set Breakdown <Id> true"), and every other key goes through Parse.
                    var key = Enum.Parse<DataBusKey>(words[1]);
                    Resolve<IDataBus>().Write(key, key == DataBusKey.VehicleStaticInfo
                        ? Resolve<VehicleDatabase>().GetById(int.Parse(words[2]))
                        : key == DataBusKey.Breakdown
                            ? new Breakdown { Id = Enum.Parse<Id>(words[2]), IsBrokenDown = bool.Parse(words[3]) }
                            : Parse(words[2]));
                    break;
                case "frames":
                    // "frames n" runs n engine frames; zero or a negative count runs none.
                    for (var i = int.Parse(words[1]); i > 0; i--)
                    {
                        EngineLoop.Frame();
                    }
                    break;
                case "click":
                    // The coordinates are parsed with the invariant culture, so decimals use '.',
                    // and the position is set before mouse button 0 is pressed.
                    Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    Input.PressMouseButton(0);
                    break;
                case "type":
                    // "type Component field [text]" reads the named field through Scene.Field,
                    // private and inherited fields included. A Toggle takes "true" or "false", any
                    // other field is cast to TMP_InputField, and a missing text becomes empty.
                    var component = Find(words[1]);
                    var input = Scene.Field(component, words[2]).GetValue(component);
                    var text = words.Length > 3 ? words[3] : string.Empty;
                    if (input is Toggle toggle)
                    {
                        toggle.isOn = bool.Parse(text);
                    }
                    else
                    {
                        ((TMP_InputField) input).text = text;
                    }
                    break;
                case "call":
                    // With no fourth word, a parameterless method is looked up; otherwise a
                    // one-parameter method is used.
                    Call(Find(words[1]), words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "show":
                    // Every root transform, inactive ones included, is printed with its whole
                    // subtree.
                    foreach (var root in Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null))
                    {
                        Show(root, root.gameObject.name);
                    }
                    break;
                // A blank line or a comment-only line does nothing.
                case "":
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Methods invoked by reflection have their exceptions wrapped in
            // TargetInvocationException, so the inner one is unwrapped to print the method's own
            // message.
            Console.WriteLine("error: " + ((e as TargetInvocationException)?.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// "true" or "false" becomes a bool, a value containing '.' becomes a float, and anything else
    /// becomes an int. For example, "3" gives int 3 and "3.0" gives 3f, while "abc" throws a
    /// FormatException that Execute reports.
    /// </summary>
    private static object Parse(string value)
    {
        if (bool.TryParse(value, out var flag))
        {
            return flag;
        }
        return value.Contains('.') ? float.Parse(value, CultureInfo.InvariantCulture) : (object) int.Parse(value);
    }

    /// <summary>
    /// Matches on the runtime type's simple name only, inactive objects included, and takes the
    /// first match.
    /// </summary>
    private static Component Find(string typeName)
    {
        return Object.FindObjectsOfType<Component>(true).FirstOrDefault(c => c.GetType().Name == typeName)
            ?? throw new ArgumentException("no component " + typeName);
    }

    /// <summary>What a button or a list calls; the argument becomes the parameter's type.</summary>
    private static void Call(Component component, string methodName, string argument)
    {
        // Picks the first public method with this name whose parameter count is 0 or 1, depending
        // on whether an argument was given.
        var method = component.GetType().GetMethods()
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1))
            ?? throw new MissingMethodException(component.GetType().Name, methodName);
        // A parameterless method gets an empty array; otherwise the single argument is converted
        // to the parameter's type.
        var arguments = method.GetParameters().Select(p => Convert(argument, p.ParameterType)).ToArray();
        method.Invoke(component, arguments);
    }

    /// <summary>
    /// The objects a caller hands in: the host's own commands and route editors, which log, and the goal
    /// of the table's row with that alias, as the row's remove button hands it.
    /// </summary>
    private static object Convert(string value, Type type)
    {
        if (type == typeof(ITMCommand) || type == typeof(IRouteEditor))
        {
            return new Logged(value);
        }
        if (type == typeof(TMGoal))
        {
            // First throws when no row has the alias; because this happens before Invoke, the
            // exception reaches Execute unwrapped.
            return Object.FindObjectsOfType<TableExerciseGoals>(true)[0].DataSource.First(g => g.Alias == value);
        }
        // Any other type goes through ChangeType with the invariant culture, so "2" becomes an int
        // for an int parameter.
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints one line per node: its path, "on" or "off" from its own active flag (not its
    /// parents'), its component descriptions and any z rotation. Children follow depth first, for
    /// example "HUD/AirPressure/MainNeedle on z=135.0".
    /// </summary>
    private static void Show(Transform node, string path)
    {
        var parts = new List<string> { path, node.gameObject.activeSelf ? "on" : "off" };
        parts.AddRange(node.gameObject.GetComponents<Component>().SelectMany(Describe));
        if (node.localEulerAngles.z != 0f)
        {
            parts.Add($"z={node.localEulerAngles.z:0.0}");
        }
        Console.WriteLine(string.Join(" ", parts));
        for (var i = 0; i < node.childCount; i++)
        {
            Show(node.GetChild(i), path + "/" + node.GetChild(i).gameObject.name);
        }
    }

    private static IEnumerable<string> Describe(Component component)
    {
        var type = component.GetType();
        // Looks for a public property first and falls back to a field, so a property that returns
        // null also falls through to the field lookup.
        object Get(string name) => type.GetProperty(name)?.GetValue(component) ?? type.GetField(name)?.GetValue(component);
        // The checks are independent, so one component can yield several descriptions.
        if (Get("text") is string text)
        {
            yield return $"text=\"{text}\"";
        }
        if (Get("sprite") is Sprite sprite)
        {
            yield return "sprite=" + sprite.name + (sprite.texture == null ? "" : $"({sprite.texture.width}x{sprite.texture.height})");
        }
        // "is false" matches only a boxed bool that is false; a null or a non-bool value is
        // skipped.
        if (Get("enabled") is false)
        {
            yield return "disabled:" + type.Name;
        }
        if (Get("DataSource") is IEnumerable rows)
        {
            yield return "rows=[" + string.Join("; ", rows.Cast<object>().Select(Row)) + "]";
        }
    }

    private static string Row(object item)
    {
        // A string row is printed as it is; any other row prints its public field values joined by
        // spaces, in GetFields order.
        return item as string ?? string.Join(" ", item.GetType().GetFields().Select(f => f.GetValue(item)));
    }

    /// <summary>A command or route editor of the host's own, which logs what it is asked to do.</summary>
    private class Logged : ITMCommand, IRouteEditor
    {
        private readonly string name;

        public Logged(string name)
        {
            this.name = name;
        }

        public void Execute() => Debug.Log("execute " + name);
        public void Undo() => Debug.Log("undo " + name);
        public void Clear() => Debug.Log("clear " + name);
        public void Edit() => Debug.Log("edit route " + name);
        public void Delete() => Debug.Log("delete route " + name);
    }
}
