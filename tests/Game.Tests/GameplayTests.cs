/*
 * Builds small levels in the faked engine and checks gravity turns and the pull on bodies,
 * walking, saves and resets, deaths, checkpoints, and the exit and the scene it loads. It also
 * checks camera framing, shatter effects, the level's start and the editor build of gravity zones.
 * Level puts the manager, a 60 wide floor, the main player standing on it and an orthographic
 * camera into one Engine.Build, and each test's extra objects join that same build. Every level
 * starts frozen under a Create shatter, so most tests first call Unshatter. The constructor resets
 * the static boot, input, menu and progress state that the tests share.
 */
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;
using static LevelScene;

/// <summary>Gameplay levels: gravity, death and reset, checkpoints, exit, camera, triggers, shatter, start.</summary>
public class GameplayTests : EngineTest {
  LevelManager lm;
  MainPlayer player;
  CameraController cam;

  public GameplayTests() {
    Startup.m_cloudProvider = Startup.CloudProvider.CloudOnce;   // the game was booted
    InputManager.Enable();
    MenuActivator.bActive = false;
    ProgressManager.pCollection = new ProgressCollection(ProgressManager.lCollection);
  }

  // A body the game moves: its gravity comes from PhysicsSimulatedObject.
  static T Body<T>(GameObject go) where T : PhysicsSimulatedObject {
    // The engine's own gravity is zeroed so the only pull on the body is the one the component
    // applies, which is what the velocity asserts count.
    go.AddComponent<Rigidbody2D>().gravityScale = 0f;
    return go.AddComponent<T>();
  }

  // The scene's part: level manager, floor, the main player standing on it, and the camera.
  void Level(System.Action extra = null) {
    Engine.Build(() => {
      lm = new GameObject("LevelManager").AddComponent<LevelManager>();
      Box("Floor", 0, -0.5f, 60, 1);
      GameObject p = Box("Player", 0, 1, 1, 2);
      p.layer = 8;
      new GameObject("Listener", typeof(AudioListener)).transform.SetParent(p.transform, false);
      new GameObject("Puppet", typeof(Animator)).transform.SetParent(p.transform, false);
      player = Body<MainPlayer>(p);
      Camera c = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
      c.orthographic = true;
      // Aspect 1 makes the view as wide as it is tall, so orthographicSize is half the framed
      // width, which the camera test relies on.
      c.aspect = 1f;
      cam = c.gameObject.AddComponent<CameraController>();
      // The test's objects are made in the same build, so they exist from the level's first step.
      if (extra != null) extra();
    });
  }

  /// <summary>
  /// 55 steps let the level's starting Create shatter finish, so objects are no longer frozen, as
  /// the level start test shows.
  /// </summary>
  static void Unshatter() {
    Engine.Run(55);
    Assert.Empty(Engine.exceptions);
  }

  /// <summary>
  /// Compares vectors within 1e-3 and reports both values in the failure message.
  /// </summary>
  static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

  [Fact]
  public void Gravity_keys_turn_a_grounded_player_and_bodies_fall_per_their_modes_and_zones() {
    PhysicsSimulatedObject free = null, noSideways = null, zoned = null;
    GameObject wall = null;
    Level(() => {
      free = Body<PhysicsSimulatedObject>(Box("Free", 10, 5, 1, 1));
      noSideways = Body<PhysicsSimulatedObject>(Box("NoSideways", 12, 5, 1, 1));
      noSideways.gravityHorizontal = GlobalEnums.GravityMode.None;
      noSideways.rememberGravity = false;
      zoned = Body<PhysicsSimulatedObject>(Box("Zoned", 20, 5, 1, 1));
      Box("Zone", 20, 5, 4, 4, true).AddComponent<GravityZone>().fixedGravityDirection = GlobalEnums.GravityDirection.Up;
      wall = Box("Wall", 1.3f, 1, 1, 2);
    });
    Unshatter();
    // Inside the zone the body takes the zone's fixed Up gravity rather than the level's.
    Assert.Equal(Vector2.up, zoned.GetGravityVector());

    Input.SetKey(KeyCode.RightArrow, true);
    Engine.Step();
    Assert.Equal(Vector2.down, lm.gravityVector);   // the wall leaves no room to turn
    Assert.False(Playing("gravity-changed"));
    wall.SetActive(false);
    // Without the wall, the same held key turns gravity right, rotates the player by 90° and plays
    // the gravity sound.
    Engine.Step();
    Assert.Equal(Vector2.right, lm.gravityVector);
    Assert.Equal(90f, player.transform.eulerAngles.z, 3);
    Assert.True(Playing("gravity-changed"));

    Vector2 v0 = free.Rigidbody().velocity, n0 = noSideways.Rigidbody().velocity;
    Engine.Run(10);
    // Ten 0.02 s steps add 6 to the velocity, which is a pull of 30 units/s² along the new
    // gravity.
    Assert.Equal(6f, free.Rigidbody().velocity.x - v0.x, 3);
    // With gravityHorizontal set to None, the body gains nothing from a sideways pull.
    Assert.Equal(n0, noSideways.Rigidbody().velocity);
    Assert.Equal(Vector2.up, zoned.GetGravityVector());
    zoned.transform.position = new Vector3(40, 5, 0);
    Engine.Step();
    // Once moved out of the zone, the body follows the level's gravity again.
    Assert.Equal(Vector2.right, zoned.GetGravityVector());

    Input.SetKey(KeyCode.RightArrow, false);
    Input.SetKey(KeyCode.UpArrow, true);
    Engine.Step();
    Assert.Equal(Vector2.right, lm.gravityVector);  // airborne: no floor in the new gravity direction
  }

  [Fact]
  public void The_player_walks_along_its_floor_and_a_locked_body_keeps_its_remembered_pull() {
    PhysicsSimulatedObject rail = null;
    Level(() => {
      rail = Body<PhysicsSimulatedObject>(Box("Rail", 10, 5, 1, 1));
      rail.gravityVertical = GlobalEnums.GravityMode.Locked;   // rides a horizontal rail
    });
    Unshatter();
    Assert.Equal(Vector2.zero, rail.Rigidbody().velocity);
    Input.SetKey(KeyCode.A, true);
    Engine.Run(20);
    // Walking left reaches a speed of 7, with RunSpeed 1 and facing left.
    Assert.Equal(-7f, player.Rigidbody().velocity.x, 1);
    Assert.Equal(1f, player.GetAnimator().GetFloat("RunSpeed"), 1);
    Assert.Equal(Vector2.left, player.GetFacing());

    Input.SetKey(KeyCode.UpArrow, true);                // upside down the body's left is the screen's right
    Engine.Run(10);
    Assert.Equal(7f, player.Rigidbody().velocity.x, 1);
    Assert.True(player.Rigidbody().velocity.y > 0f);
    // The rail's vertical is locked, so pure up gravity does not move it at all.
    Assert.Equal(0f, rail.Rigidbody().velocity.x);

    lm.SetGravity(Vector2.right);
    Engine.Run(5);
    lm.SetGravity(Vector2.down);                          // no vertical pull: the last one goes on
    Engine.Run(5);
    // Five steps under the right pull give a velocity of 3. Five more steps under down gravity,
    // whose vertical pull is locked out, keep the remembered right pull: 10 × 0.02 × 30 = 6, and y
    // stays at 5.
    Assert.Equal(6f, rail.Rigidbody().velocity.x, 3);
    Assert.Equal(5f, rail.transform.position.y);
  }

  [Fact]
  public void A_save_inside_a_gravity_zone_restores_the_zone_with_the_body() {
    PhysicsSimulatedObject zoned = null;
    Level(() => {
      zoned = Body<PhysicsSimulatedObject>(Box("Zoned", 20, 5, 1, 1));
      Box("Zone", 20, 5, 4, 4, true).AddComponent<GravityZone>().fixedGravityDirection = GlobalEnums.GravityDirection.Left;
      Box("Wall", 19, 5, 1, 1);   // the corner it falls into
      Box("Ledge", 20, 4, 2, 1);
    });
    Unshatter();
    // The save is made with the body in the Left zone; outside the zone, the level's down gravity
    // applies, and ResetLevel brings back both the position and the zone's gravity.
    lm.SaveLevel();
    zoned.transform.position = new Vector3(40, 5, 0);
    Engine.Step();
    Assert.Equal(Vector2.down, zoned.GetGravityVector());
    lm.ResetLevel();
    Assert.Equal(new Vector3(20, 5, 0), zoned.transform.position);
    Assert.Equal(Vector2.left, zoned.GetGravityVector());
  }

  [Fact]
  public void Touching_a_death_trigger_kills_once_shatters_and_resets_to_the_last_save() {
    PhysicsSimulatedObject crate = null;
    GameObject rock = null;
    Level(() => {
      Box("dyn_spikes", 8, 1, 1, 1, true).tag = "DeathTrigger";
      crate = Body<PhysicsSimulatedObject>(Box("Crate", -5, 1, 1, 1));
      rock = Shard("Rock");
      lm.shatterObjects.Add(rock);
    });
    Unshatter();
    // One body is spawned and another destroyed after the save, so the reset has something to
    // undo.
    PhysicsSimulatedObject spawned = lm.SafeInstantiate(crate);
    crate.transform.position = new Vector3(-3, 4, 0);
    lm.SafeDestroyObject(crate.gameObject);
    player.transform.position = new Vector3(8, 1, 0);
    Engine.Step();
    // The touch kills on that step and freezes objects.
    Assert.True(player.IsDead() && lm.freezeObjects);
    // A second kill adds no second shatterizer: there is exactly one, in Destroy mode.
    player.Kill(Player.CauseOfDeath.BlackWall);
    Shatterizer shatter = Assert.Single(Object.FindObjectsOfType<Shatterizer>());
    Assert.Equal(Shatterizer.ShatterMode.Destroy, shatter.mode);

    Engine.Run(40);
    // Forty steps into the shatter, the radius is about 32.
    Assert.Equal(32f, rock.GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_ShatterFalloffSize"), 1);
    Engine.Run(40);
    // Forty more steps and the level is back at its save: the player stands at the start alive,
    // the destroyed crate is back at x -5 and the spawned copy is gone, while a Create shatter
    // runs and objects stay frozen until it ends.
    Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
    Assert.False(player.IsDead());
    Assert.True(crate.gameObject.activeSelf);
    Assert.Equal(new Vector3(-5, 1, 0), crate.transform.position);
    Assert.True(spawned == null);
    Assert.Equal(Shatterizer.ShatterMode.Create, Object.FindObjectOfType<Shatterizer>().mode);
    Assert.True(lm.freezeObjects);
    Unshatter();
    Assert.False(lm.freezeObjects);
  }

  [Fact]
  public void Standing_on_a_checkpoint_with_its_gravity_saves_there_and_a_death_restarts_at_it() {
    Checkpoint cp = null;
    Level(() => {
      GameObject c = Box("Checkpoint", 6, 1, 1, 2, true);
      // Rotated by 90°, the checkpoint does not match the player's gravity, so standing on it
      // saves nothing.
      c.transform.rotation = Quaternion.Euler(0, 0, 90);   // its floor faces sideways at first
      GameObject light = new GameObject("Light", typeof(MeshRenderer), typeof(Light2D));
      light.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Lighting2D/Light"));
      light.transform.SetParent(c.transform, false);
      cp = c.AddComponent<Checkpoint>();
      Box("Spikes", 12, 1, 1, 1).tag = "DeathTrigger";   // solid: the touch kills
    });
    Unshatter();
    player.transform.position = new Vector3(6, 1, 0);
    Engine.Run(100);
    Assert.Null(lm.usedCheckpoint);
    cp.transform.rotation = Quaternion.identity;
    // After the rotation is cleared, the save takes between 70 and 80 steps, which is 1.4 to 1.6
    // s.
    Engine.Run(70);
    Assert.Null(lm.usedCheckpoint);
    Engine.Run(10);
    Assert.Same(cp, lm.usedCheckpoint);
    Assert.True(Playing("checkpointSet"));

    player.transform.position = new Vector3(12, 1, 0);
    // Touching the solid spikes kills, and 140 steps later the player restarts at the checkpoint.
    Engine.Run(140);
    Assert.Equal(new Vector3(6, 1, 0), player.transform.position);
    Assert.Same(cp, lm.usedCheckpoint);
  }

  [Fact]
  public void Reaching_the_exit_records_the_level_and_loads_the_next_one_or_the_loading_room() {
    Level(() => Box("Exit", 8, 1, 1, 2, true).AddComponent<ExitGate>());   // a level outside the chapters, as the tutorial
    Unshatter();
    player.transform.position = new Vector3(8, 1, 0);
    Engine.RunSeconds(5f);
    // A level outside the chapters sends the player to the scene where a new game starts.
    Assert.Equal("L_dawn_story_intro", Application.loadedLevelName);        // where a new game starts
    Assert.Empty(Engine.exceptions);

    foreach (string scene in new[] { "L_dawn_01", "L_dawn_02" })
      Engine.RegisterScene(scene, () => Level(() => Box("Exit", 8, 1, 1, 2, true).AddComponent<ExitGate>()));
    Application.LoadLevel("L_dawn_01");
    Unshatter();
    player.transform.position = new Vector3(8, 1, 0);
    Engine.Step();
    // Leaving L_dawn_01 records its GUID dawn-01 as completed in the first chapter, freezes the
    // level, and plays the completion and level exit sounds.
    Assert.Contains("dawn-01", ProgressManager.pCollection.GetCompletedLevelGUIDs(ProgressManager.lCollection.chapters[0]));
    Assert.True(lm.freezeObjects);
    Assert.True(Playing("level-complete"));
    Assert.True(Playing("L_dawn_01_exit"));
    // The next level loads between 4 and 5 s after reaching the exit.
    Engine.RunSeconds(4f);
    Assert.Equal("L_dawn_01", Application.loadedLevelName);
    Engine.RunSeconds(1f);
    Assert.Equal("L_dawn_02", Application.loadedLevelName);

    Unshatter();                                       // with both Dawn levels done the story level waits
    player.transform.position = new Vector3(8, 1, 0);
    Engine.RunSeconds(5f);
    // With both Dawn levels complete, the exit leads to the loading room.
    Assert.Equal("L_loadingRoom", Application.loadedLevelName);
  }

  [Fact]
  public void Camera_follows_the_player_and_widens_to_objects_a_multi_trigger_tracks() {
    CameraTracker beacon = null;
    FaceBox face = null;
    Level(() => {
      beacon = new GameObject("Beacon").AddComponent<CameraTracker>();
      beacon.transform.position = new Vector3(20, 1, 0);
      beacon.isTracked = false;
      face = Body<FaceBox>(Box("Face", -10, 1, 1, 1));
      MultiTrigger t = Box("Trigger", 8, 1, 2, 2, true).AddComponent<MultiTrigger>();
      t.triggeringType = MultiTrigger.ObjectType.MainPlayer;
      t.onEnter.Add(new MultiTrigger.TriggerAction { type = MultiTrigger.ActionType.TriggerTrue, target = beacon.gameObject });
      t.onExit.Add(new MultiTrigger.TriggerAction { type = MultiTrigger.ActionType.DisableCameraTracking, target = beacon.gameObject });
      // A minimum view height of 4 gives an orthographicSize of 2 when only the player is framed.
      cam.minViewportHeight = 4f;
    });
    Unshatter();
    Camera c = cam.GetComponent<Camera>();
    // The face box stands in the trigger but is not the MainPlayer type the trigger watches, so
    // the beacon stays untracked.
    face.transform.position = new Vector3(8, 1, 0);   // not the type the trigger watches
    player.transform.position = new Vector3(4, 1, 0);
    Engine.Run(250);
    Assert.False(beacon.isTracked);
    Assert.Equal(4f, cam.transform.position.x, 1);
    Assert.Equal(2f, c.orthographicSize, 2);

    player.transform.position = new Vector3(8, 1, 0);
    Engine.Run(250);
    // The player's entry into the trigger turns the beacon's tracking on.
    Assert.True(beacon.isTracked);
    Assert.Equal(15.25f, cam.transform.position.x, 1); // the player's 4x4 area at x 6..10 joined with the beacon's 15.5..24.5
    // The joined area spans x 6 to 24.5, which is 18.5 wide, so with aspect 1 the orthographicSize
    // is 18.5 / 2 = 9.25.
    Assert.Equal(9.25f, c.orthographicSize, 2);

    player.transform.position = new Vector3(0, 1, 0);
    Engine.Run(250);
    // Leaving the trigger turns tracking off again, and the view returns to framing the player
    // alone.
    Assert.False(beacon.isTracked);
    Assert.Equal(0f, cam.transform.position.x, 1);
    Assert.Equal(2f, c.orthographicSize, 2);
  }

  [Fact]
  public void Shatterizer_modes_move_the_shatter_parameters_and_call_back() {
    GameObject rock = Shard("Rock");
    Mesh mesh = rock.GetComponent<MeshFilter>().mesh;
    Vector2[] uv = mesh.uv;
    int[] tris = mesh.triangles;
    int calls = 0;
    Shatterizer destroy = Shatterizer.New(Shatterizer.ShatterMode.Destroy);
    destroy.AddObject(rock);
    destroy.callback = () => calls++;
    destroy.Run();
    // Destroy splits the mesh into one unshared vertex per triangle index, each keeping the UV of
    // the vertex it came from.
    Assert.Equal(tris.Length, mesh.vertexCount);         // one loose vertex per index, UVs kept
    Assert.Equal(tris.Select(i => uv[i]), mesh.uv);
    Material m = rock.GetComponent<MeshRenderer>().sharedMaterial;
    Assert.True(m.IsKeywordEnabled("SHATTER_ON"));
    Engine.RunSeconds(1.5f);
    // The radius is about 30 at 1.5 s; by 3.1 s the callback has run once, the shatter keyword is
    // off and the Shatterizer is gone.
    Assert.Equal(30f, m.GetFloat("_ShatterFalloffSize"), 1);
    Engine.RunSeconds(1.6f);
    Assert.Equal(1, calls);
    Assert.False(m.IsKeywordEnabled("SHATTER_ON"));
    Assert.Empty(Object.FindObjectsOfType<Shatterizer>());

    Shatterizer create = Shatterizer.New(Shatterizer.ShatterMode.Create);
    create.AddObject(rock);
    create.callback = () => calls++;
    create.Run();
    Engine.RunSeconds(1f);
    // Create reaches a radius of about 40 at 1 s and calls back by 3.1 s.
    Assert.Equal(40f, m.GetFloat("_ShatterFalloffSize"), 1);
    Engine.RunSeconds(2.1f);
    Assert.Equal(2, calls);

    Shatterizer permanent = Shatterizer.New(Shatterizer.ShatterMode.Permanent);
    permanent.AddObject(rock);
    permanent.radius = 7f;
    permanent.Run();
    Engine.RunSeconds(5f);
    // Permanent holds its radius of 7 and stays until Finish is called.
    Assert.Equal(7f, m.GetFloat("_ShatterFalloffSize"));
    Assert.NotNull(Object.FindObjectOfType<Shatterizer>());
    permanent.Finish();

    Shatterizer anger = Shatterizer.New(Shatterizer.ShatterMode.AngerSpot);
    anger.AddObject(rock);
    anger.radius = 7f;
    anger.Run();
    Engine.Step();
    // After one step, AngerSpot sets the radius to 0 and the shatter position to (-1000, -1000).
    Assert.Equal(0f, m.GetFloat("_ShatterFalloffSize"));
    Assert.Equal(new Vector4(-1000, -1000, 0, 0), m.GetVector("_ShatterPosition"));
  }

  [Fact]
  public void Level_start_finds_its_chapter_plays_its_music_sets_gravity_freezes_and_saves() {
    Engine.RegisterScene("L_drift_01", () => Level(() => player.transform.rotation = Quaternion.Euler(0, 0, 90)));
    Application.LoadLevel("L_drift_01");
    Engine.Step();
    // The player's 90° rotation in the scene sets the level's gravity to the right at start.
    Assert.Equal(Vector2.right, lm.gravityVector);
    Assert.True(lm.freezeObjects);
    // At start the level is frozen, with the player's rigidbody not simulated, under a Create
    // shatter, while the chapter's music plays.
    Assert.False(player.Rigidbody().simulated);
    Assert.Equal(Shatterizer.ShatterMode.Create, Object.FindObjectOfType<Shatterizer>().mode);
    Assert.Equal(MusicContainer.Instance().GetMusicForChapter("Drift"), AudioManager.Instance().GetMusicClip());

    Unshatter();
    Assert.False(lm.freezeObjects);
    Assert.True(player.Rigidbody().simulated);
    player.transform.position = new Vector3(3, 3, 0);
    // ResetLevel returns the player to the position saved at the level's start.
    lm.ResetLevel();
    Assert.Equal(new Vector3(0, 1, 0), player.transform.position);

    FieldInfo overlay = typeof(LevelManager).GetField("m_GameOverlayActivated", BindingFlags.NonPublic | BindingFlags.Static);
    Assert.Null(overlay.GetValue(null));                 // Steam is not running
    MethodInfo onOverlay = typeof(LevelManager).GetMethod("OnGameOverlayActivated", BindingFlags.NonPublic | BindingFlags.Static);
    // The private overlay handler is called by reflection: a closing overlay leaves the menu shut,
    // and an opening one opens it.
    onOverlay.Invoke(null, new object[] { new GameOverlayActivated_t { m_bActive = 0 } });
    Assert.False(MenuActivator.bActive);
    onOverlay.Invoke(null, new object[] { new GameOverlayActivated_t { m_bActive = 1 } });
    Assert.True(MenuActivator.bActive);
    MenuActivator.CloseMenu();
    // Pausing the engine opens the menu again after it was closed.
    Engine.Pause(true);
    Assert.True(MenuActivator.bActive);
  }

  [Fact]
  public void Keepers_level_particles_and_gap_collider_follow_their_messages() {
    GameObject kept = null, gap = null;
    ParticleSystem dust = null;
    Level(() => {
      kept = new GameObject("Kept", typeof(KeepRotation), typeof(KeepZ));
      kept.transform.position = new Vector3(0, 0, 5);
      kept.transform.rotation = Quaternion.Euler(0, 0, 30);
      cam.cameraBounds = Box("Bounds", 10, 5, 40, 20, true).GetComponent<BoxCollider2D>();
      dust = new GameObject("Dust", typeof(LevelParticles)).AddComponent<ParticleSystem>();
      gap = new GameObject("Gap");
      new GameObject("Hole", typeof(GapCollider)).GetComponent<GapCollider>().gapCollider = gap;
    });
    Unshatter();
    kept.transform.position = new Vector3(1, 2, 0);
    kept.transform.eulerAngles = new Vector3(10, 20, 50);
    // KeepZ restores z to 5 and KeepRotation restores the 30° turn, while x and y follow the move.
    Engine.Step();
    Assert.Equal(new Vector3(1, 2, 5), kept.transform.position);
    Near(new Vector3(0, 0, 30), kept.transform.eulerAngles);

    // The dust sits at the bounds' centre with z -50 and is scaled to the 40 × 20 bounds, with an
    // emission rate of the scale's length over 10: √(40² + 20² + 1) / 10 ≈ 4.47.
    Assert.Equal(new Vector3(10, 5, -50), dust.transform.position);
    Assert.Equal(new Vector3(40, 20, 1), dust.transform.localScale);
    Assert.Equal(new Vector3(40, 20, 1).magnitude / 10f, dust.emissionRate, 3);
    ParticleSystem.Particle[] ps = new ParticleSystem.Particle[dust.maxParticles];
    int count = dust.GetParticles(ps);
    Assert.True(count > 0);
    // Every emitted particle falls at 0.2 units a second.
    Assert.All(ps.Take(count), p => Assert.Equal(new Vector3(0, -0.2f, 0), p.velocity));

    GapCollider hole = Object.FindObjectOfType<GapCollider>();
    Collider mover = new GameObject("Mover", typeof(Collider)).GetComponent<Collider>();
    hole.SendMessage("OnTriggerEnter", mover);
    Assert.True(gap.activeSelf);                        // not on the MovingObject layer
    mover.gameObject.layer = LayerMask.NameToLayer("MovingObject");
    hole.SendMessage("OnTriggerEnter", mover);
    // A MovingObject collider entering the hole switches the gap object off, and its exit switches
    // it back on.
    Assert.False(gap.activeSelf);
    hole.SendMessage("OnTriggerExit", mover);
    Assert.True(gap.activeSelf);
  }

  [Fact]
  public void Gravity_zone_setup_builds_the_zone_meshes_and_particles_in_the_editor() {
    // Editor without play mode is the setting in which the setup builds the zone.
    Application.isEditor = true;
    Application.isPlaying = false;
    GameObject zone = null;
    Engine.Build(() => {
      zone = new GameObject("GravityZone");
      foreach (string part in new[] { "Base", "Lines", "Corners", "Particles" })
        new GameObject(part).transform.SetParent(zone.transform, false);
      Transform bm = zone.transform.Find("Base");
      bm.localScale = new Vector3(4, 6, 1);
      bm.gameObject.AddComponent<MeshFilter>();
      bm.gameObject.AddComponent<MeshRenderer>();
      zone.transform.Find("Particles").gameObject.AddComponent<ParticleSystem>();
      zone.AddComponent<GravityZone>().fixedGravityDirection = GlobalEnums.GravityDirection.Left;
      zone.AddComponent<GravityZoneSetup>().lineSpeed = new Vector2(1, 0);
    });
    Engine.Run(2);

    Transform lines = zone.transform.Find("Lines");
    Assert.Equal(4, lines.childCount);
    Assert.Equal(4, zone.transform.Find("Corners").childCount);
    Mesh bottom = lines.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
    // Cutting a triangle into 5 × 5 gives (5 + 1)(5 + 2) / 2 = 21 vertices and 25 triangles, so
    // two triangles give 42 vertices and 150 indices.
    Assert.Equal(42, bottom.vertexCount);               // the quad's two triangles cut into 5x5 each
    Assert.Equal(150, bottom.triangles.Length);
    Near(new Vector3(0, -3, 0), bottom.bounds.center);  // a 0.2 thick line along the bottom edge
    Near(new Vector3(3.8f, 0.2f, 0), bottom.bounds.size);
    Near(new Vector2(0, 1), zone.transform.Find("Base").GetComponent<MeshFilter>().sharedMesh.uv[1]);  // turned by 90
    // After two steps, lineSpeed (1, 0) has moved the last line's texture offset along x.
    Assert.True(lines.GetChild(3).GetComponent<MeshRenderer>().sharedMaterial.GetTextureOffset("_MainTex").x > 0f);

    // A Left zone sends its particles to the right, from its left edge, living as long as it is wide.
    Transform emitter = zone.transform.Find("Particles");
    Near(new Vector3(-2, 0, 0), emitter.localPosition);
    Near(new Vector3(5.7f, 0.35f, 0), emitter.localScale);
    Assert.Equal(4 * 0.96f, emitter.GetComponent<ParticleSystem>().startLifetime, 4);
    Assert.Equal(2f, emitter.GetComponent<ParticleSystem>().emissionRate);

    // The line texture repeats once per unit of the 4 wide side, times the line scale factor, as it is edited.
    System.Func<GameObject, Vector2> tiling = z => z.transform.Find("Lines").GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.GetTextureScale("_MainTex");
    GravityZoneSetup setup = zone.GetComponent<GravityZoneSetup>();
    foreach (float f in new[] { 2f, 1f }) {
      setup.lineMaterialScaleFactor = new Vector2(f, 1);
      Engine.Step();
      Assert.Equal(new Vector2(4 * f, 1), tiling(zone));
    }
    // The copy's line material tiling is rebuilt from the current factor of 1, which gives 4
    // again.
    GameObject reopened = Object.Instantiate(zone);     // the scene opened again, with its line meshes
    Engine.Step();
    Assert.Equal(new Vector2(4, 1), tiling(reopened));
  }
}
