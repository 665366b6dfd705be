using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine stand-in with its own data folder.</summary>
public abstract class EngineTest : IDisposable {
  protected readonly string dataPath;

  protected EngineTest() {
    dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(dataPath);
    Application.persistentDataPath = dataPath;
    Engine.Reset();
    // A new game: no voice line played, the language system not quitting.
    typeof(VoiceOverCore).GetField("currentClip", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    typeof(SmartLocalization.LanguageSystem).GetField("IsQuitting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
  }

  public void Dispose() {
    Engine.Reset();
    try { Directory.Delete(dataPath, true); } catch (IOException) { }
  }
}
