/*
 * Gives each test a fresh start. NewHost resets the engine and points CLOUDSAVE_DIR at a new temp
 * folder named by a GUID, so saves never carry over between tests. It then replaces the GameStatus
 * fields, registers the scenes and optionally loads one. Run executes command lines in order.
 * Parallel test runs are turned off because this state is static.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a fresh engine, cloud folder and game status, with the host's scenes.</summary>
public static class TestKit
{
    public static Host NewHost(string scene = null)
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("CLOUDSAVE_DIR", Path.Combine(Path.GetTempPath(), "cloudsave-tests", Guid.NewGuid().ToString("N")));
        GameStatus.cloudSave = new ElriTro.CloudSave.CloudSave();
        GameStatus.characterList = new();
        GameStatus.playerCharacter = new();
        GameStatus.hasLevelUp = false;
        GameStatus.hasGainExp = 0;
        GameStatus.hasGainGold = 0;
        GameStatus.hasKilledBoss = false;
        Host.RegisterScenes();
        var host = new Host(TextWriter.Null);
        if (scene != null)
        {
            host.Run("load " + scene);
        }
        return host;
    }

    public static void Run(this Host host, params string[] lines)
    {
        foreach (var line in lines)
        {
            host.Execute(line);
        }
    }

    public static T Find<T>(string path) where T : Component
    {
        var go = Host.Resolve(path);
        // The assert names the path if it does not resolve; a missing component still returns
        // null.
        Assert.True(go != null, "no object at " + path);
        return go.GetComponent<T>();
    }
}
