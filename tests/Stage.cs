using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's singletons and static events are process-wide, so each test starts from a clean
/// stage with the example's scene.
/// </summary>
public static class Stage
{
    /// <summary>
    /// Destroys every object of the last test and clears the game's static fields.
    /// </summary>
    public static void Reset()
    {
        foreach (GameObject gameObject in PlayerLoop.objects.ToArray())
        {
            Object.Destroy(gameObject);
        }
        PlayerLoop.Frame(0f);
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (type.Namespace == null && !field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType)
                {
                    field.SetValue(null, null);
                }
            }
        }
    }

    public static Scene Load()
    {
        Reset();
        return Scene.Build();
    }

    /// <summary>
    /// Puts the mouse over a world point of the example's camera: 108 pixels a unit from mid-screen.
    /// </summary>
    public static void MouseAt(float x, float y)
    {
        Input.mousePosition = new Vector3(960f + 108f * x, 540f + 108f * y, 0f);
    }

    public static GameObject[] Falling()
    {
        return PlayerLoop.objects.FindAll(found => found.activeInHierarchy && found.GetComponent<ConsumeGood>() != null).ToArray();
    }

    /// <summary>
    /// Runs frames until the spawner drops a good, and returns it with the frames it took.
    /// </summary>
    public static (GameObject good, int frames) NextSpawn()
    {
        GameObject[] before = Falling();
        for (int frames = 1; frames <= 600; frames++)
        {
            PlayerLoop.Frame(1f / 60f);
            GameObject spawned = Array.Find(Falling(), found => Array.IndexOf(before, found) < 0);
            if (spawned != null)
            {
                return (spawned, frames);
            }
        }
        throw new TimeoutException("Nothing spawned in 10 seconds.");
    }

    /// <summary>
    /// A clone of the prefab appears on the hand and the next frame runs.
    /// </summary>
    public static GameObject DropOnHand(Scene scene, GameObject prefab)
    {
        GameObject good = Object.Instantiate(prefab, scene.hand.position, Quaternion.identity);
        PlayerLoop.Frame(1f / 60f);
        return good;
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// What the action writes to the console, Debug's log included.
    /// </summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
