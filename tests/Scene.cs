/*
 * Starts the program through the host and gives the tests name-based access to its scene. Node
 * searches every Transform, inactive ones included, takes the first with a matching name and
 * throws if there is none; Get, On and Angle build on it. The assembly attribute runs tests one at
 * a time, as the scene lookups and the redirected console are process-wide.
 */
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The program as the host starts it, and what the tests read off its scene.</summary>
public static class Started
{
    public static Host Host(params string[] commands)
    {
        var host = global::Host.Start();
        foreach (var command in commands)
        {
            host.Execute(command);
        }
        return host;
    }

    public static GameObject Node(string name)
    {
        return Object.FindObjectsOfType<Transform>(true).First(t => t.gameObject.name == name).gameObject;
    }

    public static T Get<T>(string name)
    {
        return Node(name).GetComponent<T>();
    }

    public static bool On(string name)
    {
        return Node(name).activeSelf;
    }

    public static float Angle(string name)
    {
        return Node(name).transform.localEulerAngles.z;
    }

    public static void Write(this Host host, DataBusKey key, object value)
    {
        host.Resolve<IDataBus>().Write(key, value);
    }
}
