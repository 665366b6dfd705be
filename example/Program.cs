// The host's part of the start (the engine's): Unity loads scene 0 of the build and calls Startup.Start().
// Usage: dotnet run --project example [data folder] [frames]
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program {
  public static void Main(string[] args) {
    if (args.Length > 0) Application.persistentDataPath = Path.GetFullPath(args[0]);
    int frames = args.Length > 1 ? int.Parse(args[1]) : 300;
    Directory.CreateDirectory(Application.persistentDataPath);

    // Scene 0, the boot scene: a GameObject with Startup.
    Engine.RegisterScene("S_boot", () => new GameObject("Startup").AddComponent<Startup>());
    // The first level, so that playing it records it as last played: the level manager, a floor,
    // the player standing on it and the camera.
    Engine.RegisterScene(ProgressManager.lCollection.chapters[0].levels[0].name, () => {
      new GameObject("LevelManager").AddComponent<LevelManager>().shatterObjects = new List<GameObject>();
      new GameObject("Floor", typeof(BoxCollider2D)).transform.localScale = new Vector3(60, 1, 1);
      GameObject player = new GameObject("Player", typeof(BoxCollider2D), typeof(Rigidbody2D));
      player.layer = LayerMask.NameToLayer("Player");
      player.transform.position = new Vector3(0, 1.5f, 0);
      player.GetComponent<BoxCollider2D>().size = new Vector2(1, 2);
      new GameObject("Listener", typeof(AudioListener)).transform.SetParent(player.transform, false);
      new GameObject("Puppet", typeof(Animator)).transform.SetParent(player.transform, false);
      player.AddComponent<MainPlayer>();
      new GameObject("Camera", typeof(Camera)).AddComponent<CameraController>().GetComponent<Camera>().orthographic = true;
    });
    Engine.LoadScene(0);
    Engine.Run(frames);

    Console.WriteLine("Data folder: " + Application.persistentDataPath);
    Console.WriteLine("Loaded scene: " + Application.loadedLevel + " " + Application.loadedLevelName);
    Console.WriteLine("Menu open: " + (MenuActivator.bActive ? "yes" : "no"));
    Console.WriteLine("Logged:");
    foreach (string line in Debug.logged) Console.WriteLine("  " + line);
  }
}
