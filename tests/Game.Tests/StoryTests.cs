/*
 * Tests story-scene behaviour by building small scenes with helpers and driving them with keys and
 * frames. Player lays a long floor and a StoryPlayer whose costumes are inactive Puppet templates;
 * Zone makes trigger boxes for the trigger components; Lapse and Waypoint build time-lapse and NPC
 * fixtures, and Tree builds renderer hierarchies for the sorting scripts. Box, Clip and Playing
 * come from the EngineTest base. The constructor resets input, progress, quality and CameraFade's
 * private statics, so no fade or control state carries from one test to the next. Each test
 * advances time with Engine.Run (frames) or RunSeconds, then reads positions, animator state,
 * audio and the fade colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static LevelScene;
using Object = UnityEngine.Object;
using GFX = StoryPlayerGFX.GFXID;

/// <summary>Story scenes: flow, the story character and costumes, camera, triggers, NPCs, the intro, sorting.</summary>
public class StoryTests : EngineTest {
  /// <summary>
  /// Static non-public members, as used for CameraFade's private static fields.
  /// </summary>
  const BindingFlags Any = BindingFlags.Static | BindingFlags.NonPublic;

  public StoryTests() {
    Startup.gfxQuality = Startup.GFXQuality.Desktop;
    ScreenUpsampler.upsampleFactor = 1;
    MenuActivator.bActive = false;
    InputManager.Enable();
    InputManager.SetupControls();
    InputManager.ResetSmoothing();
    ProgressManager.pCollection = new ProgressCollection(ProgressManager.lCollection);
    // Sets each listed static field to its type's default, zero for value types and null
    // otherwise, so a fade or completion callback from an earlier test does not carry over.
    foreach (var f in new[] { "fadeColor", "targetAlpha", "fadeDelay", "fadeRetain", "completionCallback" }) {
      FieldInfo field = typeof(CameraFade).GetField(f, Any);
      field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
    }
    _ = StandUpAnimation.isAllowed;
  }

  static Material Mat() { return new Material(Shader.Find("Sprites/Default")); }

  // A costume: a puppet with its animator and one sorted part (an inactive template, as a prefab).
  static GameObject Puppet(string name, params Type[] extra) {
    // Always an Animator and a Puppet2D_GlobalControl, plus any extra components the caller asks
    // for.
    GameObject p = new GameObject(name, new[] { typeof(Animator), typeof(Puppet2D_GlobalControl) }.Concat(extra).ToArray());
    // Three layers, indexed by the tests as 0 Base, 1 Face and 2 Blend.
    p.GetComponent<Animator>().layerNames = new List<string> { "Base Layer", "Face", "Blend" };
    GameObject part = new GameObject("part", typeof(SpriteRenderer), typeof(Puppet2D_SortingLayer));
    part.GetComponent<SpriteRenderer>().sharedMaterial = Mat();
    part.transform.SetParent(p.transform, false);
    // Inactive, so it acts only as a template; the costume that is shown is a copy named
    // "<id>(Clone)".
    p.SetActive(false);
    return p;
  }

  // The scene's story character, standing on a long floor; it wears Default unless told otherwise.
  static StoryPlayer Player(float x, GFX[] costumes = null, params Type[] puppetExtra) {
    // A floor 400 wide whose top is at y 0; the 2-high player box centred at y 1 stands on it.
    Box("Ground", 0, -0.5f, 400, 1);
    GameObject go = Box("StoryPlayer", x, 1, 1, 2);
    go.layer = 8;
    go.AddComponent<AudioListener>();
    StoryPlayerGFX gfx = go.AddComponent<StoryPlayerGFX>();
    // Default is always added last, so every player has it, even when costumes is null.
    foreach (GFX id in (costumes ?? new GFX[0]).Append(GFX.Default))
      gfx.playerGFX.Add(new StoryPlayerGFX.PlayerGFX { id = id, puppet = Puppet(id.ToString(), puppetExtra) });
    return go.AddComponent<StoryPlayer>();
  }

  /// <summary>
  /// A box of width w and height 4 at height 1, named after the component, with true passed to Box
  /// as for the Bounds collider below.
  /// </summary>
  static T Zone<T>(float x, float w = 1) where T : Component { return Box(typeof(T).Name, x, 1, w, 4, true).AddComponent<T>(); }

  /// <summary>
  /// Reads the colour of the Image under the CameraFade object; this throws if no CameraFade exists
  /// yet.
  /// </summary>
  static Color FadeColor() { return Object.FindObjectOfType<CameraFade>().GetComponentInChildren<UnityEngine.UI.Image>().color; }

  // ---- 1. story flow ----
  [Fact]
  public void Story_scene_records_itself_and_its_exit_flashes_fades_and_loads_the_next_level() {
    Engine.RegisterScene("L_dawn_story_intro", () => {
      new GameObject("StoryManager").AddComponent<StoryManager>();
      Player(0);
      // The exit zone sits 3 units to the right of the player's start.
      Zone<StoryExit>(3);
    });
    Engine.RegisterScene("L_dawn_01", () => new GameObject("next"));
    Application.LoadLevel("L_dawn_story_intro");
    Engine.Step();
    Assert.Equal("dawn-story-intro", ProgressManager.GetLastPlayedGUID());

    // Walking right reaches the exit within half a second.
    Input.SetKey(KeyCode.D, true);
    Engine.RunSeconds(0.5f);
    Assert.True(Playing("level-complete"));
    Engine.RunSeconds(0.2f);
    // The flash is white (blue 1, alpha near 1); the fade that follows is black (blue 0).
    Assert.InRange(FadeColor().a, 0.9f, 1f);          // the light flash
    Assert.Equal(1f, FadeColor().b);
    Engine.RunSeconds(1.8f);
    Assert.InRange(FadeColor().a, 0.5f, 1f);          // fading out to black
    Assert.Equal(0f, FadeColor().b);
    // Still in the story scene 2.5 seconds after reaching the exit; half a second later the next
    // level is loaded.
    Assert.Equal("L_dawn_story_intro", Application.loadedLevelName);
    Engine.RunSeconds(0.5f);
    Assert.Equal("L_dawn_01", Application.loadedLevelName);
    Assert.NotNull(GameObject.Find("next"));
    Assert.Empty(Engine.exceptions);
  }

  [Fact]
  public void Loading_room_is_not_recorded_and_completing_it_loads_nothing_nor_twice() {
    Engine.RegisterScene("L_loadingRoom", () => {
      new GameObject("StoryManager").AddComponent<StoryManager>().isLoadingRoom = true;
      Player(0);
    });
    Application.LoadLevel("L_loadingRoom");
    Engine.Step();
    // A loading room never records itself as last played.
    Assert.Null(ProgressManager.GetLastPlayedGUID());
    StoryManager.instance.OnLevelCompleted();
    Engine.RunSeconds(0.3f);
    // A second completion 0.3 seconds later is ignored: only one level-complete clip exists and no
    // scene loads.
    StoryManager.instance.OnLevelCompleted();
    Engine.RunSeconds(3f);
    Assert.Equal("L_loadingRoom", Application.loadedLevelName);
    // After three seconds the white flash remains at full alpha (rounded to three places) and no
    // fade to black has begun.
    Assert.Equal((0f, 1f), (FadeColor().b, (float)Math.Round(FadeColor().a, 3)));
    Assert.Equal(1, AudioManager.Instance().GetComponents<AudioSource>().Count(s => s.clip != null && s.clip.name == "level-complete"));
  }

  // ---- 2. story character ----
  [Fact]
  public void Story_player_walks_faces_and_runs_with_the_axis_and_a_zone_changes_its_costume() {
    StoryPlayer player = null;
    Engine.Build(() => {
      player = Player(0, new[] { GFX.School });
      // With runSpeed 5, one second of input moves the player to between 4 and 5, below 5 since it
      // must first speed up.
      player.runSpeed = 5;
      // This zone is 3 units left of the start, so it is reached only when walking back.
      Zone<ChangePlayerGFX>(-3).changeTo = GFX.School;
    });
    StoryPlayerGFX gfx = player.GetComponent<StoryPlayerGFX>();
    Animator defaultAnim = gfx.animator;
    // The Default costume is active at the start, its runAnimSpeed is 0.5, and the player stands
    // at y 1 on the floor.
    Assert.Equal((GFX.Default, 0.5f, 1f), (gfx.currentID, defaultAnim.GetFloat("runAnimSpeed"), player.transform.position.y));
    Assert.Equal(player.transform, defaultAnim.transform.parent);

    Input.SetKey(KeyCode.D, true);
    Engine.RunSeconds(1f);
    Assert.InRange(player.transform.position.x, 4f, 5f);
    Assert.Equal(Vector2.right, player.GetFacing());
    // RunSpeed reaches 1 at full input; turning input off stops the player at once and sets it to
    // 0.
    Assert.Equal(1f, defaultAnim.GetFloat("RunSpeed"), 4);

    player.useInput = false;
    float x = player.transform.position.x;
    Engine.Run(5);
    Assert.Equal((x, 0f), (player.transform.position.x, defaultAnim.GetFloat("RunSpeed")));

    player.useInput = true;
    Input.SetKey(KeyCode.D, false);
    Input.SetKey(KeyCode.A, true);
    // From about x 4.5, two seconds of walking left passes x -3.
    Engine.RunSeconds(2f);                            // back past the zone at -3
    Assert.Equal((true, -Vector2.right), (gfx.puppet.flip, player.GetFacing()));
    Assert.Equal((GFX.School, "School(Clone)"), (gfx.currentID, player.GetAnimator().name));
    Assert.True(gfx.animator.gameObject.activeSelf && !defaultAnim.gameObject.activeSelf);
    Assert.Empty(Engine.exceptions);
  }

  [Fact]
  public void Costumes_need_preparing_and_white_is_ignored_while_anger_shows() {
    StoryPlayer player = null;
    Engine.Build(() => player = Player(0, new[] { GFX.Anger, GFX.White }));
    StoryPlayerGFX gfx = player.GetComponent<StoryPlayerGFX>();
    Assert.Throws<KeyNotFoundException>(() => gfx.ChangeGFX(GFX.Anger));   // no zone changes to it
    // ForcePrepareGFX readies a costume that no zone targets; after that, ChangeGFX accepts it.
    gfx.ForcePrepareGFX(GFX.Anger);
    gfx.ForcePrepareGFX(GFX.White);
    gfx.ChangeGFX(GFX.Anger);
    // White is ignored while Anger is shown; after a change to Default it applies.
    gfx.ChangeGFX(GFX.White);
    Assert.Equal(GFX.Anger, gfx.currentID);
    // The Anger costume sits 0.03 below the player's origin.
    Assert.Equal(-0.03f, gfx.animator.transform.position.y, 4);   // stands on the floor
    gfx.ChangeGFX(GFX.Default);
    gfx.ChangeGFX(GFX.White);
    Assert.Equal("White(Clone)", gfx.animator.name);
  }

  // ---- 3. camera and cutscenes ----
  [Fact]
  public void Story_camera_follows_within_bounds_a_zone_widens_them_and_a_cutscene_zooms_and_freezes() {
    StoryPlayer player = null; StoryCamera cam = null; TogglePlayerInput toggle = null; BoxCollider2D bounds = null;
    Engine.Build(() => {
      player = Player(0);
      // Bounds 20 by 10 centred on the origin: x from -10 to 10, y from -5 to 5.
      bounds = Box("Bounds", 0, 0, 20, 10, true).GetComponent<BoxCollider2D>();
      Camera c = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
      c.orthographic = true;
      // Aspect 1 makes the view as wide as it is tall.
      c.aspect = 1f;
      cam = c.gameObject.AddComponent<StoryCamera>();
      cam.playerCamera = c;
      cam.cameraBounds = bounds;
      toggle = new GameObject("Cutscene").AddComponent<TogglePlayerInput>();
      toggle.transform.SetParent(player.transform, false);
      // The zone at x 12 widens the bounds to 40 with offset 10, so x then runs from -10 to 30.
      ChangeCameraBounds wider = Zone<ChangeCameraBounds>(12);
      wider.boxCollider = bounds;
      wider.newWidth = 40;
      wider.newOffsetX = 10;
    });
    Assert.Equal(new Vector3(0, 0, -82), cam.transform.position);   // the view's top kept inside

    Input.SetKey(KeyCode.D, true);
    Engine.RunSeconds(1.2f);
    Assert.InRange(player.transform.position.x, 6f, 8f);
    // A camera at x 5 with its right edge at 10 means half the view is 5 units wide at this
    // distance.
    Assert.Equal(5f, cam.transform.position.x, 4);                  // the view's right edge at 10
    Engine.RunSeconds(1.3f);
    Assert.Equal((new Vector2(40, 10), new Vector2(10, 0)), (bounds.size, bounds.offset));
    // Inside the wider bounds the camera follows the player exactly.
    Assert.Equal(player.transform.position.x, cam.transform.position.x, 4);

    // DisableInput with 1 turns input off and zooms the camera in to 0.6 of its distance, 82 × 0.6
    // = 49.2, within 4 seconds; with 0 it restores both.
    toggle.SendMessage("DisableInput", 1);
    float x = player.transform.position.x;
    Engine.RunSeconds(4f);
    Assert.Equal((false, x), (player.useInput, player.transform.position.x));
    Assert.Equal(82 * 0.6f, cam.distance, 3);
    Assert.Equal(-82 * 0.6f, cam.transform.position.z, 3);

    toggle.SendMessage("DisableInput", 0);
    Engine.RunSeconds(4f);
    Assert.Equal((82f, true), (cam.distance, player.useInput));
    Assert.True(player.transform.position.x > x);
  }

  // ---- 4. story black wall ----
  [Fact]
  public void Black_wall_waits_for_the_first_move_nears_backs_off_when_faced_and_greys_the_picture() {
    StoryPlayer player = null; StoryBlackWall wall = null; Lighting2DApplyLightingToCamera picture = null;
    Engine.Build(() => {
      player = Player(0);
      picture = new GameObject("Camera", typeof(Camera)).AddComponent<Lighting2DApplyLightingToCamera>();
      GameObject go = new GameObject("BlackWall", typeof(AudioSource), typeof(MeshRenderer));
      go.transform.position = new Vector3(-3, 0, 0);
      go.GetComponent<MeshRenderer>().sharedMaterial = Mat();
      wall = go.AddComponent<StoryBlackWall>();
      wall.maxPosition = new GameObject("Max").transform;
      // The Max transform is placed at x 50.
      wall.maxPosition.position = new Vector3(50, 0, 0);
    });
    // Before the player first moves, the wall stays at x -3 and its sound is silent.
    Engine.Run(20);
    Assert.Equal((-3f, 0f), (wall.transform.position.x, wall.GetComponent<AudioSource>().volume));

    Input.SetKey(KeyCode.D, true);
    Engine.RunSeconds(1f);
    Input.SetKey(KeyCode.D, false);
    Engine.RunSeconds(0.5f);
    float px = player.transform.position.x, wx = wall.transform.position.x;
    Assert.InRange(wx, -2.5f, px);
    // The grey amount falls as the gap grows: a 1.5-unit gap gives 1 - 1.5/3 = 0.5, so the fader
    // is 0.25 and the volume is AdjustMusicVolume(0.5); a gap of 3 or more gives 0.
    float grey = 1 - Mathf.Clamp(px - wx, 0, 3) / 3;
    Assert.Equal(grey * 0.5f, picture.blackWhiteFader, 4);
    Assert.Equal(AudioManager.Instance().AdjustMusicVolume(grey), wall.GetComponent<AudioSource>().volume, 4);
    Engine.RunSeconds(2f);
    Assert.True(wall.transform.position.x > wx);                  // nears while the player looks away
    // The material's hole parameters are 2.75, 0.2, the player's x and 1.
    Assert.Equal(new Vector4(2.75f, 0.2f, px, 1), wall.GetComponent<Renderer>().material.GetVector("_HoleParameters"));

    Input.SetKey(KeyCode.A, true);
    // Three frames of left input are enough to turn the player to face the wall.
    Engine.Run(3);
    Input.SetKey(KeyCode.A, false);
    Engine.RunSeconds(0.5f);
    px = player.transform.position.x; wx = wall.transform.position.x;
    Engine.RunSeconds(1f);
    // It ends between 2.5 units behind the player and just left of where it was half a second ago.
    Assert.InRange(wall.transform.position.x, px - 2.5f, wx - 0.01f);   // backs off when faced
  }

  // ---- 5. trigger zones ----
  [Fact]
  public void Zones_activate_targets_animate_on_entry_stop_random_idles_and_objects_are_destroyed_later() {
    StoryPlayer player = null; GameObject target = null, child = null, off = null, junk = null; AnimateOnEnter actor = null;
    Engine.Build(() => {
      // The puppet carries a RandomAnimation so the DeactivateScripts zone has something to switch
      // off.
      player = Player(0, null, typeof(RandomAnimation));
      target = new GameObject("Target");
      child = new GameObject("Child");
      child.transform.SetParent(target.transform, false);
      off = new GameObject("Off");                   // an inactive descendant
      off.transform.SetParent(child.transform, false);
      off.SetActive(false);
      target.SetActive(false);
      // Activating the target also activates its descendant that was inactive, as the check after
      // the walk shows.
      Zone<ActivateGameobjects>(2).targets = new List<GameObject> { target };
      actor = Zone<AnimateOnEnter>(4);
      actor.gameObject.AddComponent<Animator>();
      actor.gameObject.AddComponent<AudioSource>().clip = Clip("wave");
      actor.animationState = new AnimationClip { name = "Wave" };
      actor.screensaverState = new AnimationClip { name = "Sleep" };
      actor.idleState = new AnimationClip { name = "Idle" };
      actor.audioClipName = "mindimage";             // the named clip, not the one the source holds
      // One second after entry the actor switches to its screensaver state; entering again returns
      // it to Idle.
      actor.screenSaverTime = 1;
      Zone<DeactivateScripts>(6);
      junk = new GameObject("Junk");
      DestroyObject d = new GameObject("Destroyer").AddComponent<DestroyObject>();
      d.gameObjectsToDestroy.Add(junk);
      d.waitTime = 0.5f;
    });
    Animator anim = actor.GetComponent<Animator>();
    // After the first step the actor's animator is off until the player enters its zone.
    Engine.Step();
    Assert.False(anim.enabled);
    Engine.RunSeconds(0.4f);
    // Objects are destroyed after waitTime 0.5: still present at 0.4 seconds, gone by 0.5.
    Assert.True(junk != null);
    Engine.RunSeconds(0.1f);
    Assert.True(junk == null);

    Input.SetKey(KeyCode.D, true);
    // 1.2 seconds of walking right passes the zones at 2, 4 and 6.
    Engine.RunSeconds(1.2f);
    Input.SetKey(KeyCode.D, false);
    Assert.True(child.activeInHierarchy && off.activeInHierarchy && anim.enabled && actor.GetComponent<AudioSource>().isPlaying);
    Assert.Equal("mindimage", actor.GetComponent<AudioSource>().clip.name);
    Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
    Assert.False(player.GetComponentInChildren<RandomAnimation>().enabled);

    Engine.RunSeconds(1f);
    Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Sleep"));   // the screensaver
    Input.SetKey(KeyCode.A, true);
    Engine.RunSeconds(0.6f);                                            // back into the zone
    Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
  }

  // ---- 6. time-lapse ----
  // A time-lapse on a clock, an hour from its event, with the given music layers.
  static ControllTimelapseByInput Lapse(AudioClip aftermath, params AudioClip[] layers) {
    // The clock's hour, minute and second hands.
    AnalogClockAnimator clock = new GameObject("Clock").AddComponent<AnalogClockAnimator>();
    clock.hours = new GameObject("h").transform;
    clock.minutes = new GameObject("m").transform;
    clock.seconds = new GameObject("s").transform;
    ControllTimelapseByInput lapse = new GameObject("Timelapse").AddComponent<ControllTimelapseByInput>();
    lapse.clock = clock;
    // One hour, so the event fires once the clock's additional seconds reach 3600.
    lapse.hoursUntilEvent = 1;
    lapse.eventTriggerName = "Work";
    lapse.musicLayer01 = layers[0];
    lapse.musicLayer02 = layers[1];
    lapse.musicLayer03 = layers[2];
    lapse.aftermathLoop = aftermath;
    return lapse;
  }

  [Fact]
  public void Holding_a_direction_speeds_time_and_the_clock_layers_music_then_fires_the_event() {
    StoryPlayer player = null; ControllTimelapseByInput lapse = null; AnalogClockAnimator clock = null;
    AudioClip aftermath = Clip("aftermath");
    Engine.Build(() => {
      player = Player(0);
      lapse = Lapse(aftermath, Clip("l1"), Clip("l2"), Clip("l3"));
      clock = lapse.clock;
    });
    // The first step gives the time-lapse one looping AudioSource per layer; the second layer
    // starts silent.
    Engine.Step();
    AudioSource[] layers = lapse.GetComponents<AudioSource>();
    Assert.Equal(new[] { "l1", "l2", "l3" }, layers.Select(l => l.clip.name));
    Assert.All(layers, l => Assert.True(l.isPlaying && l.loop));
    Assert.Equal(0f, layers[1].volume);

    Input.SetKey(KeyCode.D, true);
    Engine.Run(60);
    // Holding a direction sets timeScale to 16 and fixedDeltaTime to 0.02 × 16 = 0.32.
    Assert.Equal((16f, 0.32f), (Time.timeScale, (float)Math.Round(Time.fixedDeltaTime, 5)));
    int seconds = clock.additionalSeconds;
    Assert.InRange(seconds, 1000, 1200);
    Assert.Equal(AudioManager.Instance().AdjustMusicVolume(1), layers[1].volume);
    // The third layer follows (seconds / 3600)^6: at 1800 seconds that is 0.5^6 ≈ 0.016 before
    // volume adjustment.
    Assert.Equal(AudioManager.Instance().AdjustMusicVolume(Mathf.Pow(seconds / 3600f, 6)), layers[2].volume, 5);
    Input.SetKey(KeyCode.D, false);
    Engine.Run(10);
    // Releasing the key restores normal time and silences the second layer.
    Assert.Equal((1f, 0f), (Time.timeScale, layers[1].volume));

    // Holding left also moves the clock forward, up to the full 3600 seconds, after which time
    // returns to normal.
    Input.SetKey(KeyCode.A, true);
    Engine.Run(150);
    Assert.Equal((3600, 1f), (clock.additionalSeconds, Time.timeScale));
    Engine.RunSeconds(1.3f);
    // 1.3 seconds after the event, the player is in WorkingStandup, every layer has stopped and
    // the aftermath loop plays as music.
    Assert.True(player.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName("WorkingStandup"));
    Assert.DoesNotContain(layers, l => l.isPlaying);
    Assert.True(AudioManager.Instance().IsMusicPlaying(aftermath));
    Assert.Empty(Engine.exceptions);
  }

  [Fact]
  public void A_time_lapse_with_a_music_layer_left_unset_still_fires_the_event() {
    StoryPlayer player = null;
    AudioClip aftermath = Clip("aftermath");
    // The second layer is null; the time-lapse must still run to its event without throwing.
    Engine.Build(() => { player = Player(0); Lapse(aftermath, Clip("l1"), null, Clip("l3")); });
    Input.SetKey(KeyCode.D, true);
    Engine.Run(200);
    Engine.RunSeconds(1.3f);
    Assert.True(player.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName("WorkingStandup"));
    Assert.True(AudioManager.Instance().IsMusicPlaying(aftermath));
    Assert.Empty(Engine.exceptions);
  }

  // ---- 7. NPC life ----
  static AnimationWaypoint Waypoint(float x, AnimationWaypoint.Facing facing) {
    AnimationWaypoint w = new GameObject("Waypoint").AddComponent<AnimationWaypoint>();
    w.transform.position = new Vector3(x, 0, 0);
    w.facing = facing;
    // The state each waypoint plays once the NPC arrives.
    w.playState = "Sit";
    return w;
  }

  [Fact]
  public void Npc_walks_between_waypoints_plays_their_state_blinks_and_plays_random_idles() {
    WaypointController npc = null; RandomAnimation idles = null; TriggerWatch watch = null;
    Engine.Build(() => {
      GameObject go = Puppet("Npc", typeof(WaypointController), typeof(RandomAnimation), typeof(TriggerWatch));
      npc = go.GetComponent<WaypointController>();
      // Waypoints at -2 facing right and at 2 facing left.
      npc.waypoints = new[] { Waypoint(-2, AnimationWaypoint.Facing.right), Waypoint(2, AnimationWaypoint.Facing.left) };
      idles = go.GetComponent<RandomAnimation>();
      idles.RandomBaseName = "Sit";
      idles.RandomCount = 3;
      // An idle is chosen every 0.5 seconds.
      idles.minWait = idles.maxWait = 0.5f;
      watch = go.GetComponent<TriggerWatch>();
      go.SetActive(true);
    });
    Animator anim = npc.GetComponent<Animator>();
    Puppet2D_GlobalControl puppet = npc.GetComponent<Puppet2D_GlobalControl>();
    Engine.RunSeconds(0.5f);
    // After half a second the NPC is at ±1, one unit toward whichever waypoint it chose, at 2
    // units per second.
    float toward = Mathf.Sign(npc.transform.position.x);
    Assert.Equal(toward, npc.transform.position.x, 4);
    // The puppet is flipped when heading left, and Move is set while walking.
    Assert.Equal((toward < 0, true), (puppet.flip, anim.GetBool("Move")));
    Assert.Empty(watch.seen);                          // random idles only from the base state

    Engine.RunSeconds(1f);
    Assert.Equal(toward * 2, npc.transform.position.x, 4);
    Assert.Equal((toward > 0, false), (puppet.flip, anim.GetBool("Move")));   // turned as the waypoint says
    Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Sit"));
    Engine.RunSeconds(3f);
    // Three seconds at one trigger every 0.5 seconds gives about six; the range allows for timing.
    Assert.InRange(watch.seen.Count, 4, 7);
    Assert.Subset(new HashSet<string> { "Rnd1", "Rnd2", "Rnd3" }, new HashSet<string>(watch.seen));

    // After these two messages and 8.5 seconds, the Face layer is in Blink2.
    idles.SendMessage("ActivateBlink");
    idles.SendMessage("ActivateAltBlink");
    Engine.RunSeconds(8.5f);
    Assert.True(anim.GetCurrentAnimatorStateInfo(1).IsName("Face.Blink2"));

    anim.Play("Idle");                                 // the waypoint's state has ended
    // Once Sit has ended, the NPC walks to the other waypoint, 4 units in about 2 seconds, and
    // turns as that waypoint says.
    Engine.RunSeconds(2.1f);
    Assert.Equal(-toward * 2, npc.transform.position.x, 4);
    Assert.Equal(toward < 0, puppet.flip);
  }

  [Fact]
  public void Npc_turns_its_head_to_objects_of_interest_and_takes_the_one_it_is_given() {
    ProceduralAnimation monty = null; GameObject cup = null; PlayState giver = null;
    Engine.Build(() => {
      GameObject go = Puppet("Monty", typeof(Rigidbody2D), typeof(CircleCollider2D));
      // Layer 1 is named Hand here so handLayerName and blendLayerName can find layers 1 and 2.
      go.GetComponent<Animator>().layerNames = new List<string> { "Base Layer", "Hand", "Blend" };
      go.GetComponent<Animator>().Play("Idle");
      go.GetComponent<Rigidbody2D>().isKinematic = true;
      go.GetComponent<CircleCollider2D>().isTrigger = true;
      // The trigger circle, radius 4 with offset (1, 0), is what notices objects; flipping the
      // puppet mirrors the offset to (-1, 0).
      go.GetComponent<CircleCollider2D>().radius = 4;
      go.GetComponent<CircleCollider2D>().offset = new Vector2(1, 0);
      monty = go.AddComponent<ProceduralAnimation>();
      monty.headController = new GameObject("Head").transform;
      monty.headController.SetParent(go.transform, false);
      monty.headController.localPosition = new Vector3(0, 1, 0);
      monty.frontHandSocket = new GameObject("Hand").transform;
      monty.frontHandSocket.SetParent(go.transform, false);
      monty.handLayerName = "Hand";
      monty.blendLayerName = "Blend";
      go.SetActive(true);
      giver = new GameObject("Giver", typeof(Animator)).AddComponent<PlayState>();
      giver.stateToPlay = "Offer";
      giver.setTriggerOnGive = "Gave";
      giver.setBoolOnGive = "EmptyHanded";
      // The cup, at (2, 3), is a child of the giver and marked noticeable, so Monty's head turns
      // toward it.
      cup = Box("Cup", 2, 3, 0.5f, 0.5f);
      cup.transform.SetParent(giver.transform, true);
      cup.AddComponent<SpriteRenderer>();
      cup.AddComponent<CustomSortingLayer>().sortingLayer = CustomSortingLayer.SortingLayers.NPC;
      cup.AddComponent<ObjectOfInterest>().noticeable = true;
      monty.grabObject = cup;
    });
    Animator anim = monty.GetComponent<Animator>(), giverAnim = giver.GetComponent<Animator>();
    Engine.Step();
    Assert.Equal(4f, monty.headController.localEulerAngles.z, 2);   // toward +20 (target above 10 degrees)
    Assert.True(giverAnim.GetCurrentAnimatorStateInfo(0).IsName("Offer"));
    monty.GetComponent<Puppet2D_GlobalControl>().flip = true;
    // -1 marks "no idle chosen"; after 5.1 seconds a random idle from 0 to 10 replaces it.
    anim.SetFloat("Idle", -1);
    Engine.RunSeconds(5.1f);
    Assert.Equal(new Vector2(-1, 0), monty.GetComponent<CircleCollider2D>().offset);
    Assert.InRange(anim.GetFloat("Idle"), 0f, 10f);                 // a random idle

    // Taking the cup moves it into the hand socket, switches off its collider and noticeability,
    // puts it in the Player sorting layer at order 8, raises the Hand and Blend weights to 1 and
    // sets the giver's trigger and bool.
    monty.SendMessage("TakeObject");
    Assert.Equal((monty.frontHandSocket, Vector3.zero), (cup.transform.parent, cup.transform.localPosition));
    Assert.False(cup.GetComponent<Collider2D>().enabled || cup.GetComponent<ObjectOfInterest>().noticeable);
    Assert.Equal(("Player", 8), (cup.GetComponent<Renderer>().sortingLayerName, cup.GetComponent<Renderer>().sortingOrder));
    Assert.Equal((1f, 1f), (anim.GetLayerWeight(1), anim.GetLayerWeight(2)));
    Assert.True(giverAnim.GetBool("Gave") && giverAnim.GetBool("EmptyHanded"));
    anim.SetFloat("Idle", -1);
    Engine.RunSeconds(5.1f);
    Assert.Equal(-1f, anim.GetFloat("Idle"));                       // no random idles while holding it
  }

  [Fact]
  public void Player_puppet_blends_falling_lands_looks_up_and_stand_up_flag_is_read_once() {
    ProceduralAnimationGameplay body = null;
    Engine.Build(() => {
      GameObject go = Puppet("Player", typeof(StandUpAnimation));
      body = go.AddComponent<ProceduralAnimationGameplay>();
      body.headController = new GameObject("Head").transform;
      body.headController.SetParent(go.transform, false);
      go.SetActive(true);
    });
    // The flag reads true once and false on every read after that.
    Assert.True(StandUpAnimation.isAllowed);
    Assert.False(StandUpAnimation.isAllowed);
    Animator anim = body.GetComponent<Animator>();
    // While not grounded, Blend has weight 0.5 and Blink stays off; once grounded, Blink is set
    // and Blend plays Landing.
    Engine.Run(50);                                    // in the air
    Assert.Equal((0.5f, false), ((float)Math.Round(anim.GetLayerWeight(2), 3), anim.GetBool("Blink")));
    anim.SetBool("Grounded", true);
    Engine.Step();
    Assert.True(anim.GetBool("Blink") && anim.GetCurrentAnimatorStateInfo(2).IsName("Blend.Landing"));

    // Looking up raises the head to 15 after 5 frames and 25 after 10; running drops it to 22 in
    // one step.
    anim.SetBool("LookUp", true);
    Engine.Run(5);
    Assert.Equal(15f, body.headController.localEulerAngles.z, 2);
    Engine.Run(5);
    Assert.Equal(25f, body.headController.localEulerAngles.z, 2);
    anim.SetFloat("RunSpeed", 1);                      // running looks ahead again
    Engine.Step();
    Assert.Equal(22f, body.headController.localEulerAngles.z, 2);
  }

  [Fact]
  public void Fade_zone_slows_time_and_fades_the_layer_across_it_and_restores_on_exit() {
    StoryPlayer player = null; GameObject crate = null;
    Engine.Build(() => {
      player = Player(0);
      // A zone 10 wide centred at 15, so x from 10 to 20, slowing time to at least 0.5.
      FadeAnimatorLayer zone = Zone<FadeAnimatorLayer>(15, 10);
      zone.minTimeScale = 0.5f;
      zone.blendLayerName = "Blend";
      crate = Box("Crate", 15, 1, 1, 1);
      crate.AddComponent<Rigidbody2D>().isKinematic = true;
    });
    Animator anim = player.GetAnimator();
    // A kinematic crate is in the zone first; only the player may change time, and it must not
    // throw.
    Engine.Run(2);                                      // another body in the zone before the player
    crate.transform.position = new Vector3(40, 1, 0);
    Engine.Run(2);
    Assert.Empty(Engine.exceptions);
    Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
    player.transform.position = new Vector3(12, 1, 0);  // 2 of 10 units in
    Engine.Run(2);
    // Time scale 0.5 gives fixedDeltaTime 0.02 × 0.5 = 0.01; Blend weight 0.8.
    Assert.Equal((0.5f, 0.01f), (Time.timeScale, Time.fixedDeltaTime));
    Assert.Equal(0.8f, anim.GetLayerWeight(2), 3);
    player.transform.position = new Vector3(17, 1, 0);
    Engine.Run(3);
    // At x 17, 7 units in, time is 0.7 and the Blend weight is 0.3 after three frames.
    Assert.Equal((0.7f, 0.3f), ((float)Math.Round(Time.timeScale, 3), (float)Math.Round(anim.GetLayerWeight(2), 3)));
    player.transform.position = new Vector3(30, 1, 0);
    Engine.Run(3);
    // Leaving the zone restores normal time and clears the Blend weight.
    Assert.Equal((1f, 0.02f, 0f), (Time.timeScale, Time.fixedDeltaTime, anim.GetLayerWeight(2)));
  }

  // ---- 8. intro ----
  [Fact]
  public void Intro_shows_the_four_puppets_widening_the_hole_on_each_heartbeat_then_shatters_the_wall() {
    StoryPlayer player = null; Beginning intro = null; GameObject wall = null, shown = null, hidden = null;
    Engine.Build(() => {
      // The four puppets are prepared in this order, with Wheelchair last.
      player = Player(0, new[] { GFX.Depression, GFX.Bargaining, GFX.Anger, GFX.Denial, GFX.Wheelchair });
      player.GetComponent<StoryPlayerGFX>().startAs = GFX.Wheelchair;   // the intro ends in it
      wall = new GameObject("BlackWall", typeof(MeshFilter), typeof(MeshRenderer));
      // A 2-by-2 plane whose material carries _ShatterFalloffSize, the hole size read below.
      wall.GetComponent<MeshFilter>().mesh = MeshFactory.CreatePlane(2f, 2f, 1, 1);
      wall.GetComponent<MeshRenderer>().sharedMaterial = Mat();
      shown = new GameObject("Level");
      hidden = new GameObject("IntroOnly");
      intro = new GameObject("Beginning").AddComponent<Beginning>();
      intro.blackWall = wall.transform;
      intro.shatterizerPosition = new GameObject("ShatterOrigin").transform;
      intro.playerStartPosition = new GameObject("Start").transform;
      intro.playerStartPosition.position = new Vector3(-3, 1, 0);
      intro.enableObjects.Add(shown);
      intro.disableObjects.Add(hidden);
    });
    StoryPlayerGFX gfx = player.GetComponent<StoryPlayerGFX>();
    Func<float> hole = () => wall.GetComponent<Renderer>().sharedMaterial.GetFloat("_ShatterFalloffSize");
    Input.SetKey(KeyCode.D, true);
    Engine.Step();
    // The intro starts in Depression with its animator frozen in Intro04, its part black on the
    // Controls layer, Level hidden and background music playing; the held D key reads as 0.
    Assert.Equal((GFX.Depression, 0f), (gfx.currentID, gfx.animator.speed));
    Assert.True(gfx.animator.GetCurrentAnimatorStateInfo(0).IsName("Intro04"));
    SpriteRenderer part = gfx.animator.GetComponentInChildren<SpriteRenderer>();
    Assert.Equal(("Controls", Color.black), (part.sortingLayerName, part.material.color));
    Assert.True(!shown.activeSelf && Playing("introBackground"));
    Assert.Equal(0f, InputManager.GetAxisRaw("LeftRight"));

    Engine.RunSeconds(2f);
    // Each heartbeat widens the hole by 2: 2, then 4, up to 8 by the end.
    Assert.Equal((2f, true), (hole(), Playing("introHeartbeat")));
    Engine.Run(12);                                    // fading in
    // Twelve frames into the fade-in, the part's red is halfway, at 0.5.
    Assert.Equal(0.5f, part.material.color.r, 3);
    Engine.Run(30);
    Assert.Equal((GFX.Bargaining, 4f), (gfx.currentID, hole()));
    Assert.True(gfx.animator.GetCurrentAnimatorStateInfo(0).IsName("Intro03"));

    // Each puppet steps the state down, Intro04 then Intro03, until Wheelchair plays Intro.
    Engine.Run(122);
    // At the end the player is moved to the start position (-3, 1, 0).
    Assert.Equal((GFX.Wheelchair, new Vector3(-3, 1, 0), 8f), (gfx.currentID, player.transform.position, (float)Math.Round(hole(), 3)));
    Assert.True(gfx.animator.GetCurrentAnimatorStateInfo(0).IsName("Intro"));
    Assert.True(shown.activeSelf && !hidden.activeSelf && Playing("shatterBass"));
    Engine.Run(171);
    // 171 frames later the wall and the Beginning object are destroyed, and the held D key reads
    // as 1 again.
    Assert.True(wall == null && intro == null);
    Assert.Equal(1f, InputManager.GetAxisRaw("LeftRight"));
    Assert.Empty(Engine.exceptions);
  }

  // ---- 9. sorting ----
  [Fact]
  public void Sorting_scripts_set_layers_and_orders_on_their_renderers() {
    SpriteRenderer custom = null, swapped = null, kept = null; GameObject set = null, sorted = null;
    Engine.Build(() => {
      custom = new GameObject("Custom").AddComponent<SpriteRenderer>();
      CustomSortingLayer c = custom.gameObject.AddComponent<CustomSortingLayer>();
      c.sortingLayer = CustomSortingLayer.SortingLayers.NPC2;
      c.sortingOrder = 3;
      // A root and two children, all with SpriteRenderers, and the script on the root.
      set = Tree<SetSorting>("Set");
      set.GetComponent<SetSorting>().sortingLayer = SetSorting.SortingLayers.EnvironmentOverlay;
      set.GetComponent<SetSorting>().sortingOrder = 4;
      sorted = Tree<SortByHierarchy>("Sorted");
      sorted.GetComponent<SortByHierarchy>().sortingLayer = SortByHierarchy.SortingLayers.NPC3;
      // With start value 10, the renderers get 8, 9 and 10 in GetComponentsInChildren order, root
      // first.
      sorted.GetComponent<SortByHierarchy>().orderStartValue = 10;
      GameObject swap = Tree<SwapSortingLayer>("Swap");
      // Only child 0 gets a Puppet2D_SortingLayer; ChangeSortingLayer sent to the root changes
      // that renderer and leaves child 1 on Default.
      swapped = swap.transform.GetChild(0).gameObject.AddComponent<Puppet2D_SortingLayer>().GetComponent<SpriteRenderer>();
      kept = swap.transform.GetChild(1).GetComponent<SpriteRenderer>();
    });
    Engine.Step();
    Assert.Equal(("NPC2", 3), (custom.sortingLayerName, custom.sortingOrder));
    Assert.All(set.GetComponentsInChildren<Renderer>(), r => Assert.Equal(("EnvironmentOverlay", 4), (r.sortingLayerName, r.sortingOrder)));
    Assert.Equal(new[] { 8, 9, 10 }, sorted.GetComponentsInChildren<Renderer>().Select(r => r.sortingOrder));
    Assert.All(sorted.GetComponentsInChildren<Renderer>(), r => Assert.Equal("NPC3", r.sortingLayerName));

    custom.GetComponent<CustomSortingLayer>().sortingLayer = CustomSortingLayer.SortingLayers.Bones;
    Engine.Step();
    Assert.Equal("NPC2", custom.sortingLayerName);    // while playing only an update applies it
    custom.SendMessage("OnMindEnter");
    // OnMindEnter applies the changed layer at once.
    Assert.Equal("Bones", custom.sortingLayerName);
    swapped.transform.parent.SendMessage("ChangeSortingLayer", "Player");
    Assert.Equal(("Player", "Default"), (swapped.sortingLayerName, kept.sortingLayerName));
  }

  // A renderer with two child renderers, and the script on the root.
  static GameObject Tree<T>(string name) where T : Component {
    GameObject root = new GameObject(name, typeof(SpriteRenderer));
    // The children are named after the root plus 0 and 1.
    for (int i = 0; i < 2; i++) new GameObject(name + i, typeof(SpriteRenderer)).transform.SetParent(root.transform, false);
    root.AddComponent<T>();
    return root;
  }

  // Sees the animator triggers the game sets during a physics step (the stand-in clears them at the frame's end).
  public class TriggerWatch : MonoBehaviour {
    /// <summary>
    /// One entry per physics step in which a trigger bool is true, repeats kept.
    /// </summary>
    public readonly List<string> seen = new List<string>();
    void FixedUpdate() { foreach (string n in new[] { "Rnd1", "Rnd2", "Rnd3" }) if (GetComponent<Animator>().GetBool(n)) seen.Add(n); }
  }
}
