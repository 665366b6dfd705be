/*
 * Builds small level scenes in the simulated engine and checks each level element's behaviour. The
 * elements are moving, elevator and hidden platforms, the black wall, anger spots, the mirror twin
 * and exits, mind images, colour buttons and changers, props and particle zones. Before each test
 * the constructor sets the statics the elements read. Build lays out a level manager, a main
 * player at (0, 1), a camera and, by default, a floor. Level then runs 55 frames, and Scene does
 * the same through a named scene load for elements that depend on the level name. Helpers give
 * bodies a gravity-free Rigidbody2D and give renderers a material on the Level shader.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelScene;

/// <summary>Level elements: platforms, black wall, anger spots, mirror twin, mind images, colour buttons, props.</summary>
public class LevelElementsTests : EngineTest {
  /// <summary>
  /// Set again on every Build; tests read them once Level or Scene has returned.
  /// </summary>
  LevelManager lm;
  MainPlayer player;

  /// <summary>
  /// Runs before each test, since xUnit creates a new instance per test and these statics outlive a
  /// single test.
  /// </summary>
  public LevelElementsTests() {
    InputManager.Enable();
    Startup.m_cloudProvider = Startup.CloudProvider.CloudOnce;   // the boot scene has run
    MenuActivator.bActive = false;
    ProgressManager.pCollection = new ProgressCollection(ProgressManager.lCollection);
    Startup.gfxQuality = Startup.GFXQuality.Desktop;
  }

  /// <summary>
  /// The Rigidbody2D is added before T, so it already exists when T is added.
  /// </summary>
  static T Body<T>(GameObject go) where T : Component {
    go.AddComponent<Rigidbody2D>().gravityScale = 0f;   // the game gives the pull
    return go.AddComponent<T>();
  }

  /// <summary>
  /// The puppet child, which has an Animator, is named Puppet; the mirror tests find it by that
  /// name.
  /// </summary>
  static T WithPuppet<T>(GameObject p) where T : Player {
    new GameObject("Puppet", typeof(Animator)).transform.SetParent(p.transform, false);
    return Body<T>(p);
  }

  static AudioSource Source(GameObject go, string clip) {
    AudioSource s = go.AddComponent<AudioSource>();
    s.clip = Clip(clip);
    return s;
  }

  // The scene's part: level manager, the main player at (0, 1) and the camera; a floor unless the level has its own.
  void Build(System.Action extra, bool floor = true) {
    // The floor's top is at y = 0, where the two-unit-tall player centred at y = 1 stands.
    Engine.Build(() => {
      lm = new GameObject("LevelManager").AddComponent<LevelManager>();
      if (floor) Box("Floor", 0, -0.5f, 60, 1);
      GameObject p = Box("Player", 0, 1, 1, 2);
      new GameObject("Listener", typeof(AudioListener)).transform.SetParent(p.transform, false);
      player = WithPuppet<MainPlayer>(p);
      new GameObject("Camera", typeof(Camera), typeof(CameraController));
      if (extra != null) extra();
    });
  }

  // Each level unshatters, unfreezes and saves its state first.
  void Level(System.Action extra, bool floor = true) { Build(extra, floor); Engine.Run(55); }

  /// <summary>
  /// Registers a builder under the scene name and loads it, so the level runs under that name. The
  /// mirror, exit and mind-image tests need this; for example, one expected sound is named after
  /// L_drift_02.
  /// </summary>
  void Scene(string name, System.Action extra) {
    Engine.RegisterScene(name, () => Build(extra));
    Application.LoadLevel(name);
    Engine.Run(55);
  }

  /// <summary>
  /// The shared material is new and on the Level shader. Reading material then gives the renderer
  /// its own instance, which callers tint.
  /// </summary>
  static Material Mat(GameObject go) {
    MeshRenderer r = go.AddComponent<MeshRenderer>();
    r.sharedMaterial = new Material(Shader.Find("Level"));
    return r.material;
  }

  /// <summary>
  /// Moves the transform directly, one frame per step, without input.
  /// </summary>
  static void Walk(Transform t, float dx, int steps) {
    for (int i = 0; i < steps; i++) { t.position += new Vector3(dx, 0, 0); Engine.Step(); }
  }

  [Fact]
  public void Moving_platform_slides_against_the_riders_steps_with_its_loop_and_resets() {
    MovingPlatform platform = null;
    Level(() => {
      GameObject go = Box("Platform", 40, -0.5f, 6, 1);
      Source(go, "platform-loop").loop = true;
      platform = Body<MovingPlatform>(go);
    });
    AudioSource loop = platform.GetComponent<AudioSource>();
    // Walking 0.1 × 5 = 0.5 units on the floor leaves the platform at 40.
    Walk(player.transform, 0.1f, 5);                          // on solid ground the platform stays still
    Assert.Equal(40f, platform.transform.position.x, 3);
    Assert.False(loop.isPlaying);

    player.transform.position = new Vector3(40, 1, 0);
    Engine.Step();
    // The same 0.5 units walked on the platform push it 0.5 back, from 40 to 39.5. Its loop sound
    // plays and its body is dynamic.
    Walk(player.transform, 0.1f, 5);
    Assert.Equal(39.5f, platform.transform.position.x, 3);
    Assert.True(loop.isPlaying);
    Assert.False(platform.GetComponent<Rigidbody2D>().isKinematic);

    // After two frames without steps it holds its place, stops the loop and is kinematic again.
    Engine.Run(2);
    Assert.Equal(39.5f, platform.transform.position.x, 3);
    Assert.False(loop.isPlaying);
    Assert.True(platform.GetComponent<Rigidbody2D>().isKinematic);

    // ResetLevel restores the start position at once, without a frame.
    lm.ResetLevel();
    Assert.Equal(40f, platform.transform.position.x, 3);
  }

  [Fact]
  public void Block_under_opposite_gravity_slows_to_an_elevator_while_the_player_stands_on_it() {
    PhysicsSimulatedObject block = null;
    Level(() => {
      GameObject b = Box("Block", 0, -1, 2, 2);
      block = Body<PhysicsSimulatedObject>(b);
      b.AddComponent<BigBlockElevator>();
      // The up-gravity zone covers the block, and with no floor the player stands on the block's
      // top.
      Box("Zone", 0, -1, 2, 1.8f, true).AddComponent<GravityZone>().fixedGravityDirection = GlobalEnums.GravityDirection.Up;
    }, floor: false);
    Assert.Equal(Vector2.up, block.GetGravityVector());
    Engine.Run(10);
    // While ridden, the block's maxSpeed is 2.6 and it rises at that speed, while the player's own
    // body shows no vertical velocity.
    Assert.Equal(2.6f, block.maxSpeed);                  // the player rides it up
    Assert.Equal(2.6f, block.Rigidbody().velocity.y, 3);
    Assert.Equal(0f, player.Rigidbody().velocity.y);

    // The offset of 1.5 is the sum of the half widths, 1 + 0.5, so the two touch side to side.
    // Only standing on top sets 2.6; otherwise the limit is 1000.
    player.transform.position = block.transform.position + new Vector3(1.5f, 0, 0);   // beside it: touching, not riding
    Engine.Step();
    Assert.Equal(1000f, block.maxSpeed);
    player.transform.position = block.transform.position + new Vector3(0, 2, 0);
    Engine.Step();
    Assert.Equal(2.6f, block.maxSpeed);
    player.transform.position += new Vector3(5, 0, 0);   // off it
    Engine.Step();
    Assert.Equal(1000f, block.maxSpeed);
  }

  [Fact]
  public void Hidden_platform_appears_and_disappears_by_trigger_with_its_sounds_and_resets() {
    HiddenPlatform hidden = null;
    Level(() => {
      GameObject h = Box("Hidden", 10, 3, 4, 1);
      h.AddComponent<Animator>();
      hidden = h.AddComponent<HiddenPlatform>();
      // With startHidden, the collider is off and the animator is in Hidden. The trigger at x = 6
      // shows the platform on enter and hides it on exit.
      hidden.startHidden = true;
      MultiTrigger t = Box("Trigger", 6, 1, 2, 2, true).AddComponent<MultiTrigger>();
      t.onEnter.Add(new MultiTrigger.TriggerAction { type = MultiTrigger.ActionType.TriggerTrue, target = h });
      t.onExit.Add(new MultiTrigger.TriggerAction { type = MultiTrigger.ActionType.TriggerFalse, target = h });
    });
    Collider2D col = hidden.GetComponent<Collider2D>();
    Animator anim = hidden.GetComponent<Animator>();
    Assert.False(col.enabled);
    Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Hidden"));

    player.transform.position = new Vector3(6, 1, 0);
    Engine.Step();
    Assert.True(col.enabled);
    Assert.True(Playing("hidden-patform-spawning"));

    player.transform.position = new Vector3(0, 1, 0);
    Engine.Step();
    Assert.False(col.enabled);
    Assert.True(Playing("hidden-patform-despawning"));

    // Shown before ResetLevel, so the reset must return it to its hidden start.
    hidden.Trigger(true);
    lm.ResetLevel();
    Assert.False(col.enabled);
    Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Hidden"));
  }

  [Fact]
  public void Black_wall_advances_backs_off_when_faced_grows_louder_and_kills_past_its_distance() {
    // Mobile quality gives per-vertex shading, seen in the keywords below. The constructor's
    // desktop setting is put back at the end.
    Startup.gfxQuality = Startup.GFXQuality.Mobile;
    BlackWall wall = null;
    Level(() => {
      GameObject w = new GameObject("BlackWall", typeof(AudioSource));
      w.transform.position = new Vector3(-8, 1, 0);
      w.AddComponent<MeshFilter>().mesh = MeshFactory.CreatePlane(2f, 2f, 1, 1);
      Mat(w);
      wall = w.AddComponent<BlackWall>();
      wall.maxVolume = 1f;
    });
    Material m = wall.GetComponent<Renderer>().material;
    // The 1 × 1 plane it was given now holds a 76 × 76 grid of vertex colours.
    Assert.Equal(76 * 76, wall.GetComponent<MeshFilter>().mesh.colors.Length);
    Assert.True(m.IsKeywordEnabled("PERVERTEX_ON") && !m.IsKeywordEnabled("PERVERTEX_OFF"));
    Assert.Equal(new Vector4(2.75f, 0.2f, 0, 1), m.GetVector("_HoleParameters"));

    float x = wall.transform.position.x;
    Engine.Run(20);
    Assert.True(wall.transform.position.x > x);
    x = wall.transform.position.x;
    Engine.Step();
    // Volume is (10 + x) / 10 with maxVolume 1. At x = -8 it is 0.2, at x = -7 it would be 0.3.
    Assert.Equal((10f + x) / 10f, wall.GetComponent<AudioSource>().volume, 4);   // louder as it nears

    Input.SetKey(KeyCode.A, true);                       // the player turns to face it
    // Holding A turns the player toward the wall, and 30 frames of that drive it back.
    Engine.Run(30);
    Assert.True(wall.transform.position.x < x);
    Input.SetKey(KeyCode.A, false);

    // At x = 3.1, past the player, the wall kills them and closes its hole. About 5 s later the
    // player respawns, and the wall and hole return to their start.
    wall.transform.position = new Vector3(3.1f, 1, 0);
    Engine.Step();
    Assert.True(player.IsDead());
    Assert.True(Playing("blackwall-death"));
    Engine.Run(10);
    Assert.True(m.GetVector("_HoleParameters").x < 2.75f);   // the hole closes round the dead player
    Engine.RunSeconds(5f);
    Assert.False(player.IsDead());
    Assert.Equal(-8f, wall.transform.position.x, 3);
    Assert.Equal(2.75f, m.GetVector("_HoleParameters").x);
    Startup.gfxQuality = Startup.GFXQuality.Desktop;
  }

  [Fact]
  public void Anger_spot_pulses_its_radius_runs_by_trigger_and_marks_an_anger_level() {
    LocalAngerSpot spot = null;
    Level(() => {
      GameObject a = new GameObject("AngerSpot", typeof(CircleCollider2D));
      a.transform.position = new Vector3(10, 1, 0);
      GameObject v = new GameObject("Visuals_Radius");
      v.transform.SetParent(a.transform, false);
      Mat(v);
      a.AddComponent<Animation>().clip = new AnimationClip { name = "Drift" };
      spot = a.AddComponent<LocalAngerSpot>();
      // With the radius between 2 and 6, currentTime 0.23 gives 6 and 0.73 gives 2. At radius 6
      // the visuals scale to 14.1 and the noise factor matches the radius.
      spot.minRadius = 2f;
      spot.maxRadius = 6f;
      spot.animationBehavior = LocalAngerSpot.AnimationBehavior.PlayWhenTriggered;
      lm.shatterObjects.Add(a);
    });
    // With the spot in place, the manager reports an anger level and has an angerShatterizer.
    Assert.True(lm.IsAngerLevel());
    Assert.NotNull(lm.angerShatterizer);
    CircleCollider2D circle = spot.GetComponent<CircleCollider2D>();
    Transform visuals = spot.transform.Find("Visuals_Radius");
    spot.currentTime = 0.23f;
    Engine.Step();
    Assert.Equal(6f, circle.radius, 3);
    Assert.Equal(14.1f, visuals.localScale.x, 3);
    Assert.Equal(6f, visuals.GetComponent<Renderer>().material.GetFloat("_NoiseMoveFactor"), 3);
    spot.currentTime = 0.73f;
    Engine.Step();
    Assert.Equal(2f, circle.radius, 3);

    AnimationState drift = spot.GetComponent<Animation>()["Drift"];
    // PlayWhenTriggered holds Drift at speed 0. After Trigger(true), ten frames run it to 0.2 s.
    Assert.Equal(0f, drift.speed);
    spot.Trigger(true);
    Engine.Run(10);
    Assert.Equal(0.2f, drift.time, 3);                   // paused until triggered, then runs

    // SaveLevel keeps position, pulse time and clip time. Moving the spot, untriggering it and
    // running frames after the save do not survive ResetLevel.
    lm.SaveLevel();
    float saved = spot.currentTime;
    spot.transform.position = new Vector3(3, 3, 0);
    spot.Trigger(false);
    Engine.Run(10);
    lm.ResetLevel();
    Assert.Equal(new Vector3(10, 1, 0), spot.transform.position);
    Assert.Equal(saved, spot.currentTime);
    Assert.Equal(0.2f, drift.time, 3);
  }

  [Fact]
  public void Mirror_twin_turns_with_the_player_rolls_back_and_ends_the_level_when_touched() {
    MirrorPlayer mirror = null;
    GameObject wall = null;
    Scene("L_dusk_01", () => {
      mirror = WithPuppet<MirrorPlayer>(Box("Mirror", 10, 1, 1, 2));
      // White, so the fade at the end can be measured.
      Mat(mirror.transform.Find("Puppet").gameObject).color = Color.white;
      // Its left edge at 0.8 leaves the player, whose right edge is at 0.5, only 0.3 units of
      // room.
      wall = Box("Wall", 1.3f, 1, 1, 2);
    });
    Transform puppet = mirror.transform.Find("Puppet");
    // Here, holding right is expected to turn gravity. The blocked player keeps it pointing down,
    // and the twin neither turns nor moves. With the wall gone, the twin rotates to 90 degrees.
    Input.SetKey(KeyCode.RightArrow, true);
    Engine.Step();
    Assert.Equal(Vector2.down, lm.gravityVector);        // the main player has no room: the twin turns back
    Assert.Equal(0f, mirror.transform.eulerAngles.z, 3);
    Assert.Equal(new Vector3(10, 1, 0), mirror.transform.position);
    wall.SetActive(false);
    Engine.Step();
    Assert.Equal(90f, mirror.transform.eulerAngles.z, 3);
    Input.SetKey(KeyCode.RightArrow, false);

    // At 1.9 units the meeting counts: win sound, Kill set on the animator, and the twin's
    // collider off. After 32 frames its puppet has shrunk to 0.1 and faded.
    player.transform.position = mirror.transform.position - new Vector3(1.9f, 0, 0);   // meets the twin
    Engine.Step();
    Assert.True(Playing("bargaining-win"));
    Assert.True(player.GetAnimator().GetBool("Kill"));
    Assert.False(mirror.GetComponent<Collider2D>().enabled);
    Engine.Run(32);
    Assert.Equal(Vector3.one * 0.1f, puppet.localScale);
    Assert.True(puppet.GetComponent<Renderer>().material.color.a < 0.2f);
  }

  [Fact]
  public void Acceptance_exit_completes_the_level_with_the_redemption_sound() {
    // Reaching this exit freezes objects and plays the redemption sound instead of level-complete.
    Scene("L_dusk_02", () => Box("Exit", 8, 1, 1, 2, true).AddComponent<ExitGateAcceptanceAlternative>());
    player.transform.position = new Vector3(8, 1, 0);
    Engine.Step();
    Assert.True(lm.freezeObjects);
    Assert.True(Playing("acceptance-redemption"));
    Assert.False(Playing("level-complete"));
  }

  [Fact]
  public void The_twin_entering_a_mind_image_plays_it_and_its_line_widens_its_shatter_and_counts_achievements() {
    MindImage image = null;
    MirrorPlayer mirror = null;
    GameObject rock = null, plane = null;
    Scene("L_drift_02", () => {
      // The twin starts at x = -10 and is then moved onto the image; the main player never reaches
      // it.
      mirror = WithPuppet<MirrorPlayer>(Box("Mirror", -10, 1, 1, 2));
      GameObject mi = new GameObject("MindImage");
      mi.transform.position = new Vector3(10, 1, 0);
      mi.AddComponent<CircleCollider2D>();
      Source(mi, "mind-hum");
      image = mi.AddComponent<MindImage>();
      // This ID is what the all-images achievement records.
      image.mindImageID = 3;
      rock = new GameObject("Rock");
      rock.AddComponent<MeshFilter>().mesh = MeshFactory.CreatePlane(2f, 2f, 1, 1);
      Mat(rock);
      image.shatterObjects.Add(rock);
      plane = new GameObject("Background");
      Mat(plane);
      image.backgroundPlanes.Add(plane.AddComponent<BackgroundPlane>());
    });
    mirror.transform.position = new Vector3(10, 1, 0);
    Engine.Step();
    Assert.True(Playing("mindimage"));
    Assert.True(Playing("L_drift_02_mind"));
    Assert.True(image.GetComponent<AudioSource>().isPlaying);
    Assert.True(InBetween.Achievements.A08_OneMindImage.unlocked);
    Assert.Equal(new List<int> { 3 }, InBetween.Achievements.A09_AllMindImages.checkedItems);

    // Two frames in, both falloffs read 0.4875, and the background receives the image's position.
    Engine.Run(2);
    Material bg = plane.GetComponent<Renderer>().material;
    Assert.Equal(0.4875f, bg.GetFloat("_FalloffSize"), 4);   // 5% of the way to the radius per step
    Assert.Equal(new Vector4(10, 1, 0, 0), bg.GetVector("_MindImagePos"));
    Assert.Equal(0.4875f, rock.GetComponent<Renderer>().sharedMaterial.GetFloat("_ShatterFalloffSize"), 4);
    Assert.True(image.GetComponent<AudioSource>().volume > 0f);
    Engine.Run(25);   // the level's start line (no file here) comes at 1.5 s: the line's length stays
    Assert.Equal(3f, VoiceOverCore.GetCurrentClipLength());
  }

  [Fact]
  public void Colour_button_tints_its_childrens_renderers_and_lights_and_colour_changers_set_renderers() {
    GameObject tinted = null, skipped = null, lamp = null, mesh = null;
    SpriteRenderer sprite = null;
    UnityEngine.UI.Image image = null;
    Engine.Build(() => {
      GameObject button = new GameObject("Button");
      // The button's red reaches every renderer under the ChangeColor below its manager, through
      // an extra Visuals level. A child whose name starts with * keeps its white, and a Light2D
      // takes the colour too.
      button.AddComponent<InBetween.Button>().color = InBetween.Button.Color.Red;
      GameObject mid = new GameObject("Visuals");
      mid.transform.SetParent(button.transform, false);
      GameObject manager = new GameObject("Colours", typeof(ChangeColorManager));
      manager.transform.SetParent(mid.transform, false);
      GameObject part = new GameObject("Part", typeof(ChangeColor));
      part.transform.SetParent(manager.transform, false);
      tinted = new GameObject("Glow");
      skipped = new GameObject("*Frame");
      lamp = new GameObject("Lamp");
      foreach (GameObject g in new[] { tinted, skipped, lamp }) { g.transform.SetParent(part.transform, false); Mat(g).color = Color.white; }
      lamp.AddComponent<Light2D>();

      mesh = new GameObject("Mesh");
      Mat(mesh);
      // ColorChangerTest sets whichever target its object has: a mesh material, a SpriteRenderer
      // or a UI Image.
      mesh.AddComponent<ColorChangerTest>().color = Color.green;
      sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
      sprite.gameObject.AddComponent<ColorChangerTest>().color = Color.blue;
      image = new GameObject("Image", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
      image.gameObject.AddComponent<ColorChangerTest>().color = Color.yellow;
    });
    Engine.Step();
    Assert.Equal(Color.red, tinted.GetComponent<Renderer>().material.color);
    Assert.Equal(Color.white, skipped.GetComponent<Renderer>().material.color);
    Assert.Equal(Color.red, lamp.GetComponent<Light2D>().lightColor);
    Assert.Equal(Color.green, mesh.GetComponent<Renderer>().material.color);
    Assert.Equal(Color.blue, sprite.color);
    Assert.Equal(Color.yellow, image.color);
  }

  [Fact]
  public void Props_spin_with_the_run_breathe_pulse_and_hold_still_against_their_parents_drift() {
    RotatingObject wheel = null, fan = null;
    ScaleObject bubble = null;
    GameObject glow = null, drifting = null, held = null;
    Level(() => {
      fan = new GameObject("Fan").AddComponent<RotatingObject>();
      // Speed 2 is 2 degrees a frame, so ten frames add 20.
      fan.speed = 2f;
      wheel = new GameObject("Wheel").AddComponent<RotatingObject>();
      // The wheel stays at 0 until the grounded player runs.
      wheel.type = RotatingObject.RotationType.PlayerVelocity;
      bubble = new GameObject("Bubble").AddComponent<ScaleObject>();
      // With the phase fixed, the scale lerps from double its start, (2, 4, 2), toward (1, 2, 1)
      // by |sin(0.5 t)|. The glow lerps from black to white by |sin(0.1 t)|.
      bubble.randomizePhase = false;
      bubble.transform.localScale = new Vector3(1, 2, 1);
      glow = new GameObject("Glow");
      Mat(glow);
      PulsateObjectMaterialColor pulse = glow.AddComponent<PulsateObjectMaterialColor>();
      pulse.color1 = Color.black;
      pulse.color2 = Color.white;
      drifting = new GameObject("Drifting");
      drifting.transform.position = new Vector3(5, 0, 0);
      held = new GameObject("Bargain", typeof(BargainingType));
      held.transform.SetParent(drifting.transform, false);
      held.GetComponent<BargainingType>().maxRange = 3f;
    });
    float spun = fan.transform.eulerAngles.z;
    Engine.Run(10);
    Assert.Equal(spun + 20f, fan.transform.eulerAngles.z, 3);
    Assert.Equal(0f, wheel.transform.eulerAngles.z);
    Input.SetKey(KeyCode.D, true);
    Engine.Run(10);
    Assert.True(wheel.transform.eulerAngles.z > 0f);     // turns with the grounded player's run
    Input.SetKey(KeyCode.D, false);

    float t = Mathf.Abs(Mathf.Sin(Time.time * 0.5f));
    Assert.Equal(Vector3.Lerp(new Vector3(2, 4, 2), new Vector3(1, 2, 1), t), bubble.transform.localScale);
    float a = Mathf.Abs(Mathf.Sin(Time.time * 0.1f));
    Assert.Equal(Color.Lerp(Color.black, Color.white, a), glow.GetComponent<Renderer>().sharedMaterial.GetColor("_Color"));

    // Moving the parent from 5 to 7 keeps the child's world position at 5. Moving it on to 9 puts
    // it 4 from the child, past maxRange 3, and the child ends at 7.
    drifting.transform.position = new Vector3(7, 0, 0);
    Engine.Step();
    Assert.Equal(new Vector3(5, 0, 0), held.transform.position);
    drifting.transform.position = new Vector3(9, 0, 0);   // beyond its range it stays where it was left
    Engine.Step();
    Assert.Equal(new Vector3(7, 0, 0), held.transform.position);
  }

  [Fact]
  public void Particle_zone_runs_its_particles_only_while_the_story_player_is_inside() {
    ParticleSystem dust = null;
    StoryPlayer story = null;
    Engine.Build(() => {
      Box("Ground", 0, -0.5f, 100, 1);
      GameObject sp = Box("StoryPlayer", 0, 1, 1, 2);
      // The story player sits on layer 8 with a Default puppet that starts inactive.
      sp.layer = 8;
      sp.AddComponent<AudioListener>();
      GameObject puppet = new GameObject("Default", typeof(Animator), typeof(Puppet2D_GlobalControl));
      puppet.SetActive(false);
      sp.AddComponent<StoryPlayerGFX>().playerGFX.Add(new StoryPlayerGFX.PlayerGFX { id = StoryPlayerGFX.GFXID.Default, puppet = puppet });
      story = sp.AddComponent<StoryPlayer>();
      dust = new GameObject("Dust").AddComponent<ParticleSystem>();
      dust.emissionRate = 100f;
      // The zone at x = 10 is four units wide and away from the start, so no dust appears until
      // the story player enters it.
      ParticleControllerZone zone = Box("Zone", 10, 1, 4, 4, true).AddComponent<ParticleControllerZone>();
      zone.particleSystems = new[] { dust };
    });
    Engine.Run(10);
    Assert.Equal(0, dust.particleCount);
    story.transform.position = new Vector3(10, 1, 0);
    // Five frames of 0.02 s make 0.1 s, and at 5 per second the alpha reaches 0.5.
    Engine.Run(5);
    ParticleSystem.Particle[] ps = new ParticleSystem.Particle[dust.particleCount];
    Assert.True(dust.GetParticles(ps) > 0);
    Assert.All(ps, p => Assert.Equal(0.5f, p.color.a / 255f, 2));   // fading in at 5 per second
    story.transform.position = new Vector3(30, 1, 0);
    Engine.Run(10);
    // Once outside, the count stays fixed over ten more frames, and every alpha ends at 0.
    int left = dust.particleCount;
    Engine.Run(10);
    Assert.Equal(left, dust.particleCount);               // stopped: no new particles, the old ones fade out
    ps = new ParticleSystem.Particle[left];
    dust.GetParticles(ps);
    Assert.All(ps, p => Assert.Equal(0, p.color.a));
  }

  [Fact]
  public void Change_color_adds_its_offset_scales_alpha_shares_one_material_and_can_take_a_lights_colour() {
    ChangeColor shared = null;
    GameObject a = null, b = null, lamp = null;
    Engine.Build(() => {
      shared = new GameObject("Shared").AddComponent<ChangeColor>();
      // Both children share one material. The add offset is added to the colour, and alphaAdj
      // scales its alpha.
      shared.allAsOneMaterial = true;
      shared.add = new Color(0.1f, 0, 0, 0);
      shared.alphaAdj = 0.5f;
      a = new GameObject("A");
      b = new GameObject("B");
      foreach (GameObject g in new[] { a, b }) { g.transform.SetParent(shared.transform, false); Mat(g); }
      lamp = new GameObject("Lamp");
      Mat(lamp);
      lamp.AddComponent<Light2D>().lightColor = Color.green;
      // With no ChangeColor above it, the light stays green.
      lamp.AddComponent<ChangeColor>().getColorFromParent = true;
    });
    // (0.2, 0.5, 1, 1) plus (0.1, 0, 0, 0) gives (0.3, 0.5, 1, 1), and alpha 1 × 0.5 = 0.5. Values
    // are compared rounded to four places.
    shared.color = new Color(0.2f, 0.5f, 1f, 1f);
    Engine.Step();
    Material m = a.GetComponent<Renderer>().sharedMaterial;
    Assert.Same(m, b.GetComponent<Renderer>().sharedMaterial);
    Color c = m.color;
    Assert.Equal(new[] { 0.3f, 0.5f, 1f, 0.5f }, new[] { c.r, c.g, c.b, c.a }.Select(v => (float)System.Math.Round(v, 4)));
    Assert.Equal(Color.green, lamp.GetComponent<Light2D>().lightColor);
  }
}
