using System;
using System.Linq;
using UnityEngine;

/// <summary>Scene pieces the gameplay, level element, story and ending tests build with.</summary>
static class LevelScene {
  public static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false) {
    GameObject go = new GameObject(name);
    go.transform.position = new Vector3(x, y, 0);
    BoxCollider2D c = go.AddComponent<BoxCollider2D>();
    c.size = new Vector2(w, h);
    c.isTrigger = trigger;
    return go;
  }

  // A plane with the shatter material, for the shatter effects to split.
  public static GameObject Shard(string name, Transform parent = null) {
    GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
    go.GetComponent<MeshFilter>().mesh = MeshFactory.CreatePlane(2f, 2f, 1, 1);
    go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Shatter"));
    if (parent != null) go.transform.SetParent(parent, false);
    return go;
  }

  public static AudioClip Clip(string name, float seconds = 1) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

  public static bool Playing(string clip) {
    return AudioManager.Instance().GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
  }

  // The story player as a scene holds it: its puppet (animator, and the parts asked for) comes from StoryPlayerGFX.
  public static StoryPlayer Story(float x, params Type[] puppetParts) {
    GameObject puppet = new GameObject("Puppet", new[] { typeof(Animator), typeof(Puppet2D_GlobalControl) }.Concat(puppetParts).ToArray());
    puppet.SetActive(false);
    GameObject p = new GameObject("StoryPlayer", typeof(BoxCollider2D), typeof(AudioListener));
    p.layer = LayerMask.NameToLayer("Player");
    p.transform.position = new Vector3(x, 1, 0);
    p.AddComponent<StoryPlayerGFX>().playerGFX.Add(new StoryPlayerGFX.PlayerGFX { id = StoryPlayerGFX.GFXID.Default, puppet = puppet });
    return p.AddComponent<StoryPlayer>();
  }
}
