using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example at Title with a fixed seed and plays lines of input through it, as a player
/// types them; the engine is shared, so tests run one at a time.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        Random.InitState(7);
        Program.Start();
    }

    protected static void Level()
    {
        Run("submit");
    }

    protected static void Run(string line)
    {
        Assert.Null(Program.Run(line));
    }

    protected static GameObject Find(string name)
    {
        return Engine.objects.First(go => go.name == name);
    }

    protected static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    protected static Vector3 At(string name)
    {
        return Find(name).transform.position;
    }

    /// <summary>Sets an object down at x on the ground, as if it had got there.</summary>
    protected static void Put(string name, float x)
    {
        Find(name).transform.position = new Vector2(x, At(name).y);
    }

    protected static bool Held(string name)
    {
        return Find(name).transform.IsChildOf(Find("Possessions").transform);
    }

    protected static bool Outlined(string name)
    {
        return Get<cakeslice.OutlineEffect>("Camera").outlines.Contains(Get<cakeslice.Outline>(name));
    }

    protected static int Played(string clip)
    {
        return Get<AudioSource>("GameManager").oneShots.Count(c => c.name == clip);
    }

    protected static object Parameter(string name, string parameter)
    {
        return Get<Animator>(name).parameters.GetValueOrDefault(parameter);
    }
}
