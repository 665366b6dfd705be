// The host's part of the start (the engine's): Unity loads scene 0 of the build and calls Startup.Start().
// Usage: dotnet run --project example [data folder] [frames]
using System;
using System.IO;
using UnityEngine;

public static class Program {
  public static void Main(string[] args) {
    if (args.Length > 0) Application.persistentDataPath = Path.GetFullPath(args[0]);
    int frames = args.Length > 1 ? int.Parse(args[1]) : 300;
    Directory.CreateDirectory(Application.persistentDataPath);

    // Scene 0, the boot scene: a GameObject with Startup.
    Engine.RegisterScene("S_boot", () => new GameObject("Startup").AddComponent<Startup>());
    // The first scene of the first chapter, the intro story scene: its StoryManager records it as
    // last played when it starts.
    Engine.RegisterScene(ProgressManager.lCollection.chapters[0].levels[0].name,
      () => new GameObject("StoryManager").AddComponent<StoryManager>());
    Engine.LoadScene(0);
    Engine.Run(frames);

    Console.WriteLine("Data folder: " + Application.persistentDataPath);
    Console.WriteLine("Loaded scene: " + Application.loadedLevel + " " + Application.loadedLevelName);
    Console.WriteLine("Menu open: " + (MenuActivator.bActive ? "yes" : "no"));
    Console.WriteLine("Logged:");
    foreach (string line in Debug.logged) Console.WriteLine("  " + line);
  }
}
