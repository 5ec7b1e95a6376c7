// Stand-in for Unity's UnityEngine: time, input, logging, paths, resources and the player loop that the
// host drives frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The program's base folder here; Unity gives the Assets folder in the editor and the data
        /// folder in a player.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
    }

    public static class Resources
    {
        /// <summary>Finds the asset by its name, without extension, under the Resources folder.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            var folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            var name = Path.GetFileName(path);
            var found = Directory.Exists(folder) &&
                        Directory.GetFiles(folder).Any(f => Path.GetFileNameWithoutExtension(f) == name);
            // Only checks that a file by that name exists and returns an empty asset with the name
            // set; Unity loads the asset's content.
            return found ? new T { name = name } : null;
        }
    }

    /// <summary>
    /// The engine's player loop: Start once, then Update of each active behaviour, then a step of each
    /// engine coroutine. The host calls Frame; Reset empties the scene.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Time advances by this fixed step each frame, whereas Unity uses the real elapsed time.
        /// </summary>
        public const float FrameTime = 0.02f;
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines =
            new List<(MonoBehaviour owner, IEnumerator routine)>();
        private static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();

        public static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.frameCount++;
            Input.BeginFrame();
            var running = coroutines.ToList();
            var live = Object.FindObjectsOfType<Behaviour>(false).Where(b => b.enabled).ToList();
            foreach (var behaviour in live)
            {
                if (started.Add(behaviour))
                {
                    Send(behaviour, "Start");
                }
            }
            foreach (var behaviour in live)
            {
                Send(behaviour, "Update");
            }
            foreach (var coroutine in running.Where(coroutines.Contains))
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        public static void Reset()
        {
            GameObject.scene.Clear();
            coroutines.Clear();
            started.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Input.mousePosition = default;
            Input.PressMouseButton(-1);
            Input.BeginFrame();
        }

        /// <summary>Calls the message method the type or a base type declares; an exception is logged.</summary>
        internal static void Send(object target, string message)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        // The result is dropped, so a Start that returns IEnumerator is not run as
                        // a coroutine, unlike Unity.
                        method.Invoke(target, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log(e.InnerException);
                    }
                    return;
                }
            }
        }
    }
}
