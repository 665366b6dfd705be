/*
 * Drives the game's ending through the faked engine: entering the ending's trigger, the
 * slow-motion ease-out, the dead and credits music, and the timed shatter stages with their lights
 * and characters. It also covers the menu and leave object after the credits, and the standalone
 * pieces EndingTri, EndingMovingShatterizer and a self-destructing stage. Scene builds the story
 * player, the ending trigger and a stage container that each test fills, and keeps the player and
 * the Ending in fields for the asserts. Static menu, ending and input flags are reset before and
 * after every test, because the ending changes them and they outlive a test object.
 */
using System;
using UnityEngine;
using Xunit;
using static LevelScene;

public class EndingTests : EngineTest, IDisposable {
  StoryPlayer player;
  Ending ending;

  public EndingTests() { ResetStatics(); }
  void IDisposable.Dispose() { ResetStatics(); base.Dispose(); }

  static void ResetStatics() {
    MenuGameEnding.doSpecialEnding = false;
    MenuActivator.bActive = false;
    LeaveGame.inactive = true;
    InputManager.Enable();
  }

  static Material Mat(GameObject o) { return o.GetComponent<MeshRenderer>().sharedMaterial; }
  /// <summary>
  /// The shatter radius is read back from the material's _ShatterFalloffSize float.
  /// </summary>
  static float Radius(GameObject o) { return Mat(o).GetFloat("_ShatterFalloffSize"); }

  /// <summary>
  /// Both shatterTime and wait are 0.1 s, which is five 0.02 s steps, so the tests count the
  /// stages' progress in steps.
  /// </summary>
  static EndingStageData Stage(Transform parent, float at, EndingStageData.ShatterType type, GameObject shard) {
    EndingStageData s = new GameObject("Stage").AddComponent<EndingStageData>();
    s.transform.SetParent(parent, false);
    s.startTimeStamp = at;
    s.type = type;
    s.shatterTime = 0.1f;
    s.wait = 0.1f;
    s.shatterObjects.Add(shard);
    return s;
  }

  static EndingLightFader Fader() {
    GameObject l = new GameObject("Light", typeof(MeshRenderer), typeof(Light2D));
    l.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Lighting2D/Light"));
    EndingLightFader f = l.AddComponent<EndingLightFader>();
    f.fadeSpeed = 25;
    return f;
  }

  // The ending's scene: the story player standing in the ending's trigger, and the stages it times.
  void Scene(AudioClip dead, AudioClip credits, Action<Transform> stages) {
    Engine.Build(() => {
      player = Story(0);
      GameObject e = new GameObject("Ending", typeof(BoxCollider2D));
      e.transform.position = new Vector3(0, 1, 0);
      e.GetComponent<BoxCollider2D>().isTrigger = true;
      e.GetComponent<BoxCollider2D>().size = new Vector2(4, 4);
      GameObject container = new GameObject("Stages");
      stages(container.transform);
      ending = e.AddComponent<Ending>();
      ending.deadClip = dead;
      ending.creditsClip = credits;
      ending.stagesContainer = container;
      // There are two faders: the asserts expect the first to take the stage's light colour and
      // the dark one a dimmer shade of it.
      ending.lightFader = Fader();
      ending.lightFaderDark = Fader();
    });
  }

  [Fact]
  public void Entering_the_ending_eases_out_of_slow_motion_plays_the_music_and_starts_the_stages_on_time() {
    AudioClip dead = Clip("dead", 30);
    GameObject rockA = null, rockB = null, credits = null;
    AnimateTiledTextureAdvanced scope = null;
    Scene(dead, Clip("credits", 30), c => {
      EndingStageData a = Stage(c, 0.05f, EndingStageData.ShatterType.ZeroOneWaitZero, rockA = Shard("A"));
      a.changeLightColor = true;
      a.lightColor = Color.red;
      GameObject osc = Shard("Oscilloscope");
      scope = osc.AddComponent<AnimateTiledTextureAdvanced>();
      scope.spriteAnimations.Add(new AnimateTiledTexture.SpriteAnimation { name = "idle" });
      scope.spriteAnimations.Add(new AnimateTiledTexture.SpriteAnimation { name = "dead", startFrame = 1, endFrame = 1 });
      EndingCharacterAniTrigger ani = osc.AddComponent<EndingCharacterAniTrigger>();
      ani.character = EndingCharacterAniTrigger.CharacterType.Oscilloscope;
      ani.wait = 0.1f;
      a.triggerObjects.Add(osc);
      EndingStageData b = Stage(c, 0.05f, EndingStageData.ShatterType.OneZero, rockB = Shard("B"));
      b.disableShatterGOOnStart = true;
      credits = new GameObject("Credits");
      credits.AddComponent<EndingCredits>().shatterPosition = credits.transform;
      b.triggerObjects.Add(credits);
    });
    Time.timeScale = 0.5f;
    Engine.Run(2);   // the first physics step finds the player in the trigger
    Assert.False(player.useInput);
    // fixedDeltaTime follows 0.02 × timeScale, so 0.6 gives 0.012, and 1 gives 0.02 again further
    // down.
    Assert.Equal(0.6f, Time.timeScale, 4);
    Assert.Equal(0.012f, Time.fixedDeltaTime, 4);
    Engine.Run(4);
    Assert.Equal(1f, Time.timeScale);
    Assert.Equal(0.02f, Time.fixedDeltaTime, 5);
    Assert.True(AudioManager.Instance().IsMusicPlaying(dead));
    // rockA keeps the full radius of 10 until its stage starts.
    Assert.Equal(10f, Radius(rockA));
    Engine.Run(2);   // both stamps passed: the first stage starts, the second waits a frame
    Assert.False(rockB.activeSelf);
    Engine.Run(1);
    // The second stage starts one step after the first: its shard, inactive until then, and the
    // credits it triggers are now active.
    Assert.True(rockB.activeSelf && credits.activeSelf);
    // Stage A is one 0.02 s step into its 0.1 s shatterTime, so t = 0.2, and the radius eases from
    // 10 toward 0 along SmoothStep.
    Assert.Equal(10f * (1f - Mathf.SmoothStep(0, 1, 0.2f)), Radius(rockA), 3);
    Assert.Equal("idle", scope.GetAnimation());
    Engine.Run(5);
    Assert.Equal(0f, Radius(rockA), 5);
    // Five steps later the shrink is done, and the oscilloscope, after its 0.1 s wait, shows its
    // dead animation.
    Assert.Equal("dead", scope.GetAnimation());
    Engine.Run(15);
    // The credits have been active for 20 steps (5 + 15) and rise at 0.45 units a second: 20 ×
    // 0.02 × 0.45 = 0.18.
    Assert.Equal(20 * 0.02f * 0.45f, credits.transform.position.y, 4);
    Assert.True(Color.red == ending.lightFader.GetComponent<Light2D>().lightColor);
    // The dark fader ends at 0.4 of stage A's red light colour.
    Assert.True(new Color(0.4f, 0, 0, 1) == ending.lightFaderDark.GetComponent<Light2D>().lightColor);
    Assert.Empty(Engine.exceptions);
  }

  [Fact]
  public void When_the_music_ends_the_credits_play_then_A11_unlocks_and_the_menu_opens_for_the_special_ending() {
    AudioClip credits = Clip("credits", 1f);
    Engine.LoadScene(2);   // a level: Escape opens the menu outside scene 0
    Scene(Clip("dead", 0.1f), credits, c => Stage(c, 100, EndingStageData.ShatterType.OneZero, Shard("A")));
    MenuActivator.Initialize();   // as the game's start does
    AudioManager am = AudioManager.Instance();
    Engine.Run(7);   // the dead clip (0.1 s) ends and the credits take over
    Assert.True(am.IsMusicPlaying(credits));
    // The special ending is flagged as soon as the credits music starts.
    Assert.True(MenuGameEnding.doSpecialEnding);
    Engine.Run(3);
    float position = am.GetMusicTime();
    // Holds Escape for two steps and then releases it, which makes one press.
    void Escape() { Input.SetKey(KeyCode.Escape, true); Engine.Run(2); Input.SetKey(KeyCode.Escape, false); }
    Escape();   // the menu opened and closed part-way
    Engine.RunSeconds(0.6f);
    Escape();
    Assert.False(MenuActivator.bActive);
    // About 0.68 s pass between the two reads (two steps, 0.6 s, two steps), yet the music
    // advances at most 0.1 s, so it is held while the menu is open.
    Assert.InRange(am.GetMusicTime(), position, position + 0.1f);
    Assert.False(InBetween.Achievements.A11_Credits.unlocked);
    // The 1 s credits clip runs out within these 60 steps: A11 unlocks, the menu opens and the
    // ending object is inactive.
    Engine.Run(60);
    Assert.True(InBetween.Achievements.A11_Credits.unlocked);
    Assert.True(MenuActivator.bActive);
    Assert.False(ending.gameObject.activeSelf);
    Assert.Empty(Engine.exceptions);
  }

  // The menu overlay as the game loads it: its story player walks right into the leave object the Leave button shows.
  static GameObject WalkIntoTheLeaveObject() {
    Engine.Run(30);   // the menu gives input back after 0.5 s
    Transform menu = GameObject.Find("MainMenu(Clone)").transform;
    // Invokes the Leave button's listeners directly; holding D then walks the story player right
    // for 30 steps.
    menu.Find("Leave").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    Input.SetKey(KeyCode.D, true);
    Engine.Run(30);
    return menu.Find("LeaveGame").gameObject;
  }

  [Fact]
  public void After_the_credits_the_menus_story_player_walks_into_the_leave_object_which_shatters_and_quits() {
    Scene(Clip("dead", 0.1f), Clip("credits", 0.2f), c => Stage(c, 100, EndingStageData.ShatterType.OneZero, Shard("A")));
    MenuActivator.Initialize();   // as the game's start does
    Engine.Run(25);   // the credits end and open the menu
    GameObject leave = WalkIntoTheLeaveObject();
    // In the special ending the leave object has no LeaveGame component and plays its sound
    // instead; the quit request and the warning come only after 240 more steps.
    Assert.Null(leave.GetComponent<LeaveGame>());
    Assert.True(leave.GetComponent<AudioSource>().isPlaying);
    Assert.False(Application.quitRequested);
    Engine.Run(240);
    Assert.True(Application.quitRequested);
    Assert.Contains("Warning: Quitting Game", Debug.logged);
  }

  [Fact]
  public void Without_the_special_ending_the_leave_object_keeps_still_and_stops_the_player() {
    MenuActivator.Initialize();
    MenuActivator.OpenMenu();
    GameObject leave = WalkIntoTheLeaveObject();
    // Here LeaveGame is on the object and holds the player back, so RunSpeed drops to 0, with no
    // sound and no quit.
    Assert.NotNull(leave.GetComponent<LeaveGame>());
    Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<StoryPlayer>().GetAnimator().GetFloat("RunSpeed"));   // pressing against it
    Assert.False(leave.GetComponent<AudioSource>().isPlaying);
    Assert.False(Application.quitRequested);
  }

  [Fact]
  public void EndingTri_sways_and_the_moving_shatterizer_grows_with_the_player_but_never_shrinks() {
    EndingTri tri = null;
    GameObject rock = null;
    Engine.Build(() => {
      player = Story(-20);
      tri = new GameObject("Tri").AddComponent<EndingTri>();
      tri.transform.rotation = Quaternion.Euler(0, 0, 30);
      EndingMovingShatterizer m = new GameObject("Moving").AddComponent<EndingMovingShatterizer>();
      m.transform.position = new Vector3(0, 1, 0);
      m.shatterObjects.Add(rock = Shard("Rock"));
      m.startRadius = 2;
      m.radiusOffset = 1;
      m.position = m.transform;
      m.leftEnd = new GameObject("LeftEnd").transform;
      m.leftEnd.position = new Vector3(-10, 1, 0);
    });
    Engine.Run(100);
    float t = Time.time;
    // The expected sway around the starting 30° turn, computed from the time reached after 100
    // steps.
    Quaternion sway = Quaternion.Euler(10 * Mathf.Sin(t * 0.1f), 10 * Mathf.Sin(t * 0.2f), 30 + 10 * Mathf.Sin(t * 0.3f));
    Assert.Equal(0f, Quaternion.Angle(sway, tri.transform.rotation), 2);
    Assert.Equal(2f, Radius(rock));   // the player is left of leftEnd
    // leftEnd sits at x -10 and the shatterizer at 0, and the asserts give radius = distance +
    // radiusOffset: -3 gives 3 + 1 = 4 and -6 gives 7, and back at -3 it stays 7 because the
    // radius never shrinks.
    foreach (var step in new[] { (-3f, 4f), (-6f, 7f), (-3f, 7f) }) {
      player.transform.position = new Vector3(step.Item1, 1, 0);
      Engine.Step();
      Assert.Equal(step.Item2, Radius(rock), 3);
    }
    Assert.Empty(Engine.exceptions);
  }

  [Fact]
  public void A_standalone_stage_shrinks_waits_with_new_gravity_and_position_then_grows_opens_the_next_and_goes() {
    EndingStageData s = null, next = null;
    GameObject rock = null;
    Engine.Build(() => {
      next = new GameObject("Next").AddComponent<EndingStageData>();
      next.gameObject.SetActive(false);
      s = Stage(null, 0, EndingStageData.ShatterType.ZeroOneWaitZero, rock = Shard("Rock"));
      rock.transform.SetParent(s.transform, false);
      // The stage runs here with no Ending in the scene; selfDestruct and nextStage produce the
      // end state checked below.
      s.standalone = s.selfDestruct = true;
      s.nextStage = next;
      s.gameObject.AddComponent<EndingShatterGravity>();
      s.gameObject.AddComponent<EndingChangeShatterGravity>().newGravity = new Vector3(0, -9, 0);
      s.gameObject.AddComponent<EndingChangeShatterPos>().newPos = new Vector3(5, 5, 0);
    });
    Engine.Run(5);   // shrinks over shatterTime 0.1
    // During the shrink, the material holds the shard's gravity from before the change, (-8, 4,
    // 0).
    Assert.Equal((Vector4)new Vector3(-8, 4, 0), Mat(rock).GetVector("_Gravity"));
    Engine.Run(3);   // then waits with the new gravity and origin
    Assert.Equal(0f, Radius(rock));
    Assert.Equal((Vector4)new Vector3(0, -9, 0), Mat(rock).GetVector("_Gravity"));
    Assert.Equal((Vector4)new Vector3(5, 5, 0), Mat(rock).GetVector("_ShatterPosition"));
    Engine.Run(9);   // grows back to shatterRadius after the wait
    Assert.Equal(10f, Radius(rock), 3);
    Assert.False(next.gameObject.activeSelf);
    Engine.Step();   // then opens the next stage and goes
    Assert.True(next.gameObject.activeSelf);
    // s == null holds once the stage's object has been destroyed, as for any destroyed Unity
    // object.
    Assert.True(s == null);
    Assert.Empty(Engine.exceptions);
  }
}
