using System;
using System.IO;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine and its own save folder, removed afterwards.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string m_SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Application.persistentDataPath = m_SaveFolder;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(m_SaveFolder)) Directory.Delete(m_SaveFolder, true);
    }

    /// <summary>Starts the game as the host does, and runs its first frames (after i_BeforeFirstFrame, if given).</summary>
    protected void StartGame(System.Action i_BeforeFirstFrame = null)
    {
        // A launch has no busy popup, though the flag that tells so is static and outlives the engine here.
        BusyPopup.Hide(true);
        new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        if (i_BeforeFirstFrame != null) i_BeforeFirstFrame();
        Engine.Frames(2);
    }

    /// <summary>Quits and starts again on the same save folder, as a second launch would.</summary>
    protected void Restart()
    {
        Engine.Reset();
        StartGame();
    }

    /// <summary>An object with the script, as a scene would hold it: its data and placeholders, then i_Setup, then awake.</summary>
    protected static T Scene<T>(System.Action<T> i_Setup = null) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T script = go.AddComponent<T>();
        Prefabs.Fill(script);
        if (i_Setup != null) i_Setup(script);
        go.SetActive(true);
        return script;
    }

    protected static T Window<T>(WindowID.ID i_ID) where T : Window
    {
        return WindowManager.Instance.GetWindow(i_ID) as T;
    }
}
