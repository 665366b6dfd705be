/*
 * Drives scene loading, screen fades and the 2D lighting system through the test engine's frame
 * stepping, and asserts on the components' visible state. The constructor resets static fields of
 * Lighting2D and CameraFade through reflection, because they outlive a test. Without the reset, a
 * test would inherit lightmaps, shadow channel counts, pending fade callbacks and progress from
 * earlier tests. Helpers build lit cameras, lights, clocks and planes. Later tests cover light
 * animation tied to a clock's time of day, the clock components themselves, and the upsamplers
 * that render at reduced resolution and combine with the lightmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SceneLightingTests : EngineTest {
  /// <summary>
  /// Reaches both static and instance members, public or not, so the private statics below can be
  /// read and written.
  /// </summary>
  const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

  public SceneLightingTests() {
    // Drops the lightmap and shared textures so that the first lit camera or light creates them
    // again, at the size set two lines down.
    foreach (var f in new[] { "lightmap", "sharedShadowMap", "rt1" }) typeof(Lighting2D).GetField(f, Any).SetValue(null, null);
    // The shadow light count restarts at zero, so the channel test gets R, G, B and A from the
    // first light.
    typeof(Lighting2D).GetField("lightShadowCount", Any).SetValue(null, 0);
    // The size that the first lit camera test expects its lightmap target to have.
    typeof(Lighting2D).GetField("_lightmapSize", Any).SetValue(null, new Vector2(512, 256));
    ((List<GameObject>)typeof(Lighting2D).GetField("lightingCamera", Any).GetValue(null)).Clear();
    Lighting2D.numberOfScreens = 1;
    ScreenUpsampler.upsampleFactor = 1;
    InputManager.Enable();
    // Progress for the redirect test is recorded into an empty collection.
    ProgressManager.pCollection = new ProgressCollection(ProgressManager.lCollection);
    foreach (var f in new[] { "fadeColor", "targetAlpha", "fadeDelay", "fadeRetain", "completionCallback" }) {
      FieldInfo field = typeof(CameraFade).GetField(f, Any);
      // Value-type fields get their default value and reference fields null, so no fade color,
      // delay or callback carries over.
      field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
    }
  }

  /// <summary>
  /// Reads a private field of a component, used to reach its internal materials and render
  /// textures.
  /// </summary>
  static object Field(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
  /// <summary>
  /// The fade overlay is the Image under the CameraFade object, and its color is the state the fade
  /// tests read.
  /// </summary>
  static Image FadeImage() { return Object.FindObjectOfType<CameraFade>().GetComponentInChildren<Image>(); }

  /// <summary>
  /// A camera with the lighting effect attached. A step later the lighting system builds a lighting
  /// camera that follows it.
  /// </summary>
  static Camera LitCamera(string name, Vector3 position) {
    var go = new GameObject(name);
    go.transform.position = position;
    go.AddComponent<Camera>();
    go.AddComponent<Lighting2DApplyLightingToCamera>();
    return go.GetComponent<Camera>();
  }

  /// <summary>
  /// Starts from a Standard material. A light that Light2D takes over gets a lighting shader
  /// instead, while the fifth shadow light keeps Standard.
  /// </summary>
  static Light2D Light(bool shadow, float range, Texture tex = null) {
    var go = new GameObject("light");
    go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
    var light = go.AddComponent<Light2D>();
    light.castShadow = shadow; light.lightRange = range; light.lightTexture = tex;
    return light;
  }

  static T Clock<T>(DateTime at) where T : ClockAnimatior {
    var clock = new GameObject("clock").AddComponent<T>();
    // The offset from now to the target time, rounded up to whole seconds; a target 10.4 s ahead
    // gives 11.
    clock.additionalSeconds = (int)Math.Ceiling((at - DateTime.Now).TotalSeconds);
    return clock;
  }

  static MeshRenderer Plane(string name, float alpha = 1) {
    var r = new GameObject(name).AddComponent<MeshRenderer>();
    // A plane whose material alpha the time-of-day test scales; the window is built at 0.5.
    r.material = new Material(Shader.Find("Standard")) { color = new Color(1, 1, 1, alpha) };
    return r;
  }

  [Fact]
  public void Loader_blacks_out_loads_the_scene_reports_progress_then_fades_in() {
    // "old" must be gone after the load, while "kept" survives through DontDestroyOnLoad.
    new GameObject("old");
    Object.DontDestroyOnLoad(new GameObject("kept"));
    Engine.RegisterScene("L_dawn_01", () => new GameObject("level"));
    // Holding Space makes the Fire button read true before the load.
    Input.SetKey(KeyCode.Space, true);
    // A voice that is already playing lets the test see that the load stops every source on the
    // manager.
    AudioManager.Instance().PlayVoice(AudioClip.Create("voice", 441000, 1, 44100, false));
    Assert.Contains(AudioManager.Instance().GetComponents<AudioSource>(), s => s.isPlaying);
    Assert.True(InputManager.GetButton("Fire"));
    int called = 0;

    // Starting a load blacks out the overlay at once, turns input off, silences the audio and
    // shows the stretched bar at zero width.
    SceneLoader.Loader.Load("L_dawn_01", () => called++);
    var bar = Object.FindObjectOfType<LoadingBar>();
    var stretched = Object.FindObjectOfType<SceneLoader.LoadingBarExample>();
    // With no delay, the loading bar shows as soon as the load reports progress.
    bar.generalDelay = 0;
    Assert.Equal(Color.black, FadeImage().color);
    Assert.False(InputManager.GetButton("Fire"));
    Assert.DoesNotContain(AudioManager.Instance().GetComponents<AudioSource>(), s => s.isPlaying);
    Assert.Equal((0f, Color.white), (stretched.transform.localScale.x, stretched.GetComponent<Image>().color));

    Engine.RunSeconds(0.3f);
    // L_dawn_01 is build index 3. The completion callback has run once by the time the scene is
    // loaded.
    Assert.Equal((3, 1), (Application.loadedLevel, called));
    Assert.Equal(new[] { "kept", "level" }, new[] { "old", "kept", "level" }.Where(n => GameObject.Find(n)));
    Assert.Equal((1f, new Color(0, 0, 0, 0)), (stretched.transform.localScale.x, stretched.GetComponent<Image>().color));
    Assert.Equal(1f, bar.slider.normalizedValue);
    // The bar is part way through its own fade-in while the overlay is still fully black.
    Assert.InRange(bar.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
    Assert.Equal(1f, FadeImage().color.a);
    Assert.False(InputManager.GetButton("Fire"));

    // By now the overlay has cleared, the bar has hidden and input is back on, and the callback
    // has not run a second time.
    Engine.RunSeconds(1.5f);
    Assert.Equal(0f, bar.GetComponent<CanvasGroup>().alpha);
    Assert.Equal(0f, FadeImage().color.a);
    Assert.True(InputManager.GetButton("Fire"));
    Assert.Equal(1, called);
  }

  [Fact]
  public void Loading_bar_that_completes_within_its_delay_stays_hidden() {
    LoadingBar bar = null;
    Engine.Build(() => {
      bar = new GameObject("bar").AddComponent<LoadingBar>();
      bar.gameObject.AddComponent<CanvasGroup>();
      bar.slider = new GameObject("slider").AddComponent<Slider>();
    });
    Engine.Step();
    // Progress that reaches 1 within the bar's delay fills the slider, and the bar never becomes
    // visible.
    bar.SendMessage("ProgressUpdate", 1f);
    Engine.RunSeconds(0.9f);
    Assert.Equal(0f, bar.GetComponent<CanvasGroup>().alpha);
    Assert.Equal(1f, bar.slider.normalizedValue);
  }

  [Fact]
  public void Redirect_records_its_scene_as_done_and_last_played_then_loads_its_guid() {
    // The redirect component in L_dawn_02 records that scene's guid as completed and last played,
    // then loads the scene that holds drift-01.
    Engine.RegisterScene("L_dawn_02", () => new GameObject("redirect").AddComponent<ChangeLevelImmediatly>().levelToLoadGUID = "drift-01");
    Application.LoadLevel("L_dawn_02");
    Engine.RunSeconds(0.5f);
    Assert.Equal("L_drift_01", Application.loadedLevelName);
    Assert.Contains("dawn-02", ProgressManager.pCollection.GetCompletedLevelGUIDs(ProgressManager.lCollection.chapters[0]));
    Assert.Equal("dawn-02", ProgressManager.GetLastPlayedGUID());
  }

  [Fact]
  public void Camera_fade_moves_the_overlay_alpha_and_calls_back_once() {
    // Sets the overlay color at once, without any fade.
    CameraFade.SetScreenColor(Color.red);
    Image image = FadeImage();
    Assert.Equal(Color.red, image.color);

    int outs = 0, ins = 0;
    // Until the delay has passed the overlay keeps its red. After the delay it takes the target
    // black at once, and only the alpha moves.
    CameraFade.FadeOut(0.1f, 0.5f, 0.1f, Color.black, () => outs++);
    Engine.Run(4);
    Assert.Equal(Color.red, image.color);           // still waiting out the delay
    Engine.RunSeconds(0.25f);
    Assert.InRange(image.color.a, 0.4f, 0.6f);
    Assert.Equal(0f, image.color.r);
    Engine.RunSeconds(1f);
    Assert.Equal(1, outs);
    Assert.Equal(1f, image.color.a);

    // A fade-in over 0.25 s clears the overlay and fires its own callback, not the fade-out's.
    CameraFade.FadeIn(0, 0.25f, 0, Color.black, () => ins++);
    Engine.RunSeconds(1f);
    Assert.Equal((1, 1), (outs, ins));
    Assert.Equal(0f, image.color.a);
  }

  [Fact]
  public void Camera_fade_started_anew_drops_the_pending_callback_and_zero_duration_is_at_once() {
    int first = 0, second = 0;
    CameraFade.FadeOut(0, 1, 0, Color.black, () => first++);
    Engine.Run(10);
    // Starting a new fade replaces the one in progress, so the first callback never fires. A zero
    // duration applies the target color after one step.
    CameraFade.FadeIn(0, 0, 0, Color.white, () => second++);
    Engine.Step();
    Assert.Equal(new Color(1, 1, 1, 0), FadeImage().color);
    Engine.Run(60);
    Assert.Equal((0, 1), (first, second));
  }

  [Fact]
  public void Light_fade_flashes_in_then_out_and_calls_back_once() {
    int flashes = 0, ends = 0;
    // LightFade uses the same overlay in white. Its fade-in callback starts a 1 s fade-out, which
    // has its own callback.
    LightFade.FadeIn(0, 0.2f, 0, () => { flashes++; LightFade.FadeOut(0, 1, 0, () => ends++); });
    Image image = FadeImage();
    Engine.Run(5);
    Assert.Equal(Color.white.r, image.color.r);
    Assert.InRange(image.color.a, 0.4f, 0.6f);
    // By frame 12 the 0.2 s flash is over and its callback has run once; the fade-out has not
    // finished.
    Engine.Run(7);
    Assert.Equal((1, 0), (flashes, ends));
    Engine.RunSeconds(0.5f);
    Assert.InRange(image.color.a, 0.4f, 0.6f);
    Engine.RunSeconds(1f);
    Assert.Equal((1, 1), (flashes, ends));
    Assert.Equal(0f, image.color.a);
  }

  [Fact]
  public void Light_registers_and_lighting_cameras_follow_resize_and_rebuild_after_a_load() {
    Camera cam = null; Light2D light = null; var tex = new Texture2D(4, 4);
    Engine.Build(() => { cam = LitCamera("cam", new Vector3(3, 2, -10)); light = Light(true, 4, tex); });
    Engine.Step();

    var lighting = Object.FindObjectOfType<Lighting2DLightingCamera>();
    Camera lightingCam = lighting.GetComponent<Camera>();
    // The lighting camera follows the effect camera's position and renders into the shared
    // lightmap at the configured size.
    Assert.Same(cam, lighting.effectCamera);
    Assert.Equal(new Vector3(3, 2, -10), lighting.transform.position);
    Assert.Same(Lighting2D.GetLightmap(), lightingCam.targetTexture);
    Assert.Equal((512, 256), (lightingCam.targetTexture.width, lightingCam.targetTexture.height));

    Material mat = light.GetComponent<Renderer>().material;
    var shadow = light.GetComponentInChildren<Lighting2DShadowCamera>();
    // A shadow-casting light moves to the Lighting2D layer and gets the shadow shader. It samples
    // its own texture and the shadow map of its child shadow camera.
    Assert.Equal(LayerMask.NameToLayer("Lighting2D"), light.gameObject.layer);
    Assert.Equal("Hidden/Lighting2D/Light with Shadow", mat.shader.name);
    Assert.Same(tex, mat.GetTexture("_MainTex"));
    Assert.Same(shadow.shadowmap, mat.GetTexture("_ShadowTex"));
    // The shadow camera's orthographic size is half the light range, so range 4 gives 2; the
    // light's scale equals the range on all three axes.
    Assert.Equal(2f, shadow.GetComponent<Camera>().orthographicSize);
    Assert.Equal(new Vector3(4, 4, 4), light.transform.localScale);

    // Changing the lightmap size resizes the lighting camera's target on the next step.
    Lighting2D.lightmapSize = new Vector2(256, 128);
    Engine.Step();
    Assert.Equal((256, 128), (lightingCam.targetTexture.width, lightingCam.targetTexture.height));

    Engine.RegisterScene("L_dawn_01", () => { LitCamera("next", Vector3.one); Light(false, 1); });
    var effect = cam.GetComponent<Lighting2DApplyLightingToCamera>();
    Application.LoadLevel("L_dawn_01");
    // Loading the scene unregisters the old camera's effect right away.
    Assert.DoesNotContain(Lighting2DApplyLightingToCamera.GetInstances(), e => ReferenceEquals(e, effect));
    var built = Object.FindObjectOfType<Lighting2DLightingCamera>();
    // After re-initialising, the lighting camera built for the old scene is destroyed, and the
    // next step builds one for the new scene's camera.
    Lighting2D.ReInitialize();
    Engine.Step();
    // Unity's bool conversion of a destroyed object is false.
    Assert.False(built);
    Assert.Equal("next", Object.FindObjectOfType<Lighting2DLightingCamera>().effectCamera.name);
  }

  [Fact]
  public void A_lit_level_keeps_its_lighting_camera_after_the_menu_opened_and_closed() {
    MenuActivator.bActive = false;
    MenuActivator.Initialize();
    Engine.LoadScene(2);
    Camera cam = null;
    Engine.Build(() => { cam = LitCamera("cam", Vector3.zero); Light(false, 2); });
    // Holds Escape for two frames, releases it, then waits out the menu transition. Calling this
    // twice opens the menu and closes it again.
    void Escape() { Input.SetKey(KeyCode.Escape, true); Engine.Run(2); Input.SetKey(KeyCode.Escape, false); Engine.RunSeconds(0.6f); }
    Escape();
    Escape();
    Assert.False(MenuActivator.bActive);
    // Exactly one lighting camera follows the level's camera after the round trip through the
    // menu.
    Assert.Single(Object.FindObjectsOfType<Lighting2DLightingCamera>(), c => c.effectCamera == cam);
  }

  [Fact]
  public void Only_four_lights_cast_shadows_each_in_its_own_channel() {
    var lights = new List<Light2D>();
    Engine.Build(() => { for (int i = 0; i < 5; i++) lights.Add(Light(true, 2)); });
    // The first four shadow lights each get one colour channel of the shared shadow map, in R, G,
    // B, A order.
    Assert.Equal(new[] { "CHANNEL_R", "CHANNEL_G", "CHANNEL_B", "CHANNEL_A" },
      lights.Take(4).Select(l => l.GetComponent<Renderer>().material.shaderKeywords.Single()));
    // A fifth shadow light finds no free channel, so it gets neither the lighting shader nor a
    // shadow camera.
    Assert.Equal("Standard", lights[4].GetComponent<Renderer>().material.shader.name);
    Assert.Null(lights[4].GetComponentInChildren<Lighting2DShadowCamera>());

    lights.Clear();   // the next scene's shadow lights get the channels again
    Engine.RegisterScene("L_dawn_01", () => { for (int i = 0; i < 2; i++) lights.Add(Light(true, 2)); });
    Application.LoadLevel("L_dawn_01");
    // Lights in the newly loaded scene are handed channels from R again.
    Assert.Equal(new[] { "CHANNEL_R", "CHANNEL_G" }, lights.Select(l => l.GetComponent<Renderer>().material.shaderKeywords.Single()));
  }

  [Fact]
  public void Lights_breathe_flicker_and_dim_with_the_time_of_day() {
    Light2D breathing = null, flickering = null, lamp = null;
    MeshRenderer shadowLayer = null, skyLayer = null, window = null;
    Engine.Build(() => {
      breathing = Light(false, 2);
      var anim = breathing.gameObject.AddComponent<AnimateLight2D>();
      anim.sizeChange = 0.5f; anim.sizeChangeSpeed = 2; anim.colorChangeSpeed = 1; anim.color1 = Color.black; anim.color2 = Color.white;
      flickering = Light(false, 1);
      var flicker = flickering.gameObject.AddComponent<FlickerLight2D>();
      flicker.flickerChance = 100; flicker.reactivateSpeed = 5;

      lamp = Light(false, 1); lamp.lightColor = new Color(1, 1, 1, 0.8f);
      shadowLayer = Plane("shadow"); skyLayer = Plane("sky"); window = Plane("window", 0.5f);
      var layers = new GameObject("layers").AddComponent<LightLayerController>();
      layers.shadowLayer = shadowLayer.gameObject; layers.skyLayer = skyLayer.gameObject;
      layers.gameobjects = new[] { lamp.gameObject, window.gameObject };
      layers.clock = Clock<ClockAnimatior>(DateTime.Today.AddHours(2));
    });
    Engine.Run(3);

    // The range breathes as the base range plus sin(time × sizeChangeSpeed) × sizeChange, which
    // here is 2 + sin(2t) × 0.5. The red channel follows sin(t) between black and white.
    Assert.Equal(2 + Mathf.Sin(Time.time * 2) * 0.5f, breathing.lightRange, 4);
    Assert.Equal(Mathf.Sin(Time.time), breathing.lightColor.r, 4);
    Assert.Equal(0.3f, flickering.lightColor.a, 4);

    // At 02:00 the sky layer comes out at 0.1. The lamp's 0.8 alpha becomes 0.08 and the window's
    // 0.5 becomes 0.45.
    Assert.Equal(1 - 1 / 1.4f, shadowLayer.material.color.r, 4);
    Assert.Equal(0.1f, skyLayer.material.color.r, 4);
    Assert.Equal(0.08f, lamp.lightColor.a, 4);
    Assert.Equal(0.45f, window.material.color.a, 4);
  }

  [Fact]
  public void Clocks_show_the_system_time_plus_added_seconds() {
    var now = DateTime.Now;
    // 15:30 on the 5th of the current month, so the result does not depend on the day the tests
    // run.
    var at = new DateTime(now.Year, now.Month, 5, 15, 30, 0);
    AnalogClockAnimator analog = null; DigitalClockAnimator digital = null;
    Transform[] pages = null; Animator wallLights = null;
    Engine.Build(() => {
      analog = Clock<AnalogClockAnimator>(at);
      analog.hours = new GameObject("h").transform; analog.minutes = new GameObject("m").transform; analog.seconds = new GameObject("s").transform;
      analog.clockTick = analog.gameObject.AddComponent<AudioSource>();
      analog.clockTick.clip = AudioClip.Create("tick", 44100, 1, 44100, false);
      digital = Clock<DigitalClockAnimator>(at);
      digital.display = new GameObject("display").transform;
      digital.display.gameObject.AddComponent<TextMesh>();

      var calendar = new GameObject("calendar").AddComponent<CalendarAnimator>();
      calendar.clock = analog;
      pages = Enumerable.Range(0, 7).Select(i => Plane("page").transform).ToArray();
      foreach (var p in pages) p.SetParent(calendar.transform);
      var lights = new GameObject("wall").AddComponent<WallLightsController>();
      lights.clock = analog;
      wallLights = lights.gameObject.AddComponent<Animator>();
    });
    Engine.RunSeconds(1.1f);

    // The hour hand turns 30° per hour clockwise, which is negative z. At 15:30 that is -15.5 ×
    // 30°, and the minute hand is at 180°.
    Assert.InRange(Quaternion.Angle(Quaternion.Euler(0, 0, -15.5f * 30), analog.hours.localRotation), 0, 0.5f);
    Assert.InRange(Quaternion.Angle(Quaternion.Euler(0, 0, 180), analog.minutes.localRotation), 0, 0.5f);
    Assert.True(analog.clockTick.isPlaying);
    Assert.Equal("15:30", digital.display.GetComponent<TextMesh>().text);
    // With the date on the 5th, the first five of the seven calendar pages are shown.
    Assert.Equal(new[] { true, true, true, true, true, false, false }, pages.Select(p => p.GetComponent<Renderer>().enabled));
    AnimatorStateInfo state = wallLights.GetCurrentAnimatorStateInfo(0);
    Assert.False(state.IsName("lights_on") || state.IsName("lights_off"));

    // Four hours on, the time is 19:30: the tick stops, the display changes and the wall lights
    // switch on.
    analog.additionalSeconds += 4 * 3600;
    digital.additionalSeconds += 4 * 3600;
    Engine.Run(2);
    Assert.InRange(Quaternion.Angle(Quaternion.Euler(0, 0, -19.5f * 30), analog.hours.localRotation), 0, 0.5f);
    Assert.False(analog.clockTick.isPlaying);
    Assert.Equal("19:30", digital.display.GetComponent<TextMesh>().text);
    Assert.True(wallLights.GetCurrentAnimatorStateInfo(0).IsName("lights_on"));
  }

  [Fact]
  public void Wall_lights_keep_a_daytime_window_and_an_inverted_clock_mirrors_the_time() {
    WallLightsController lights = null; ClockAnimatior inverted = null;
    Engine.Build(() => {
      lights = new GameObject("wall").AddComponent<WallLightsController>();
      lights.gameObject.AddComponent<Animator>();
      lights.startTime = new Vector3(9, 0, 0); lights.endTime = new Vector3(18, 0, 0);
      lights.clock = Clock<ClockAnimatior>(DateTime.Today.AddHours(12));
      inverted = new GameObject("inverted").AddComponent<ClockAnimatior>();
      inverted.invertTime = true;
    });
    Engine.Step();
    Animator animator = lights.GetComponent<Animator>();
    // With a 09:00 to 18:00 window, the lights are on at 12:00, and seven hours later at 19:00
    // they are off.
    Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("lights_on"));
    lights.clock.additionalSeconds += 7 * 3600;
    Engine.Run(2);
    Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("lights_off"));

    // An inverted clock shows 23:59:59 minus the current time of day; the 2 s allowance covers the
    // frames run since it was built.
    var mirrored = new TimeSpan(23, 59, 59) - DateTime.Now.TimeOfDay;
    Assert.InRange((inverted.date.TimeOfDay - mirrored).TotalSeconds, -2, 2);
  }

  [Fact]
  public void Upsamplers_size_their_targets_and_combine_the_lightmap_as_frames_render() {
    // Factor 2 halves the 1920×1080 screen into a 960×540 target.
    ScreenUpsampler.upsampleFactor = 2;
    Lighting2D.Initialize();
    ScreenUpsampler screen = null; Upsampler upsampler = null;
    Engine.Build(() => {
      screen = new GameObject("cam").AddComponent<Camera>().gameObject.AddComponent<ScreenUpsampler>();
      screen.GetComponent<Camera>().rect = new Rect(0.25f, 0, 0.5f, 1);
      screen.useAlphaMask = true; screen.color = Color.red;
      upsampler = new GameObject("cam2").AddComponent<Camera>().gameObject.AddComponent<Upsampler>();
      upsampler.GetComponent<Camera>().rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
    });
    Engine.Step();

    RenderTexture low = ScreenUpsampler.downSampledImage;
    Assert.Equal((960, 540, FilterMode.Point), (low.width, low.height, low.filterMode));
    // The screen camera's culling mask leaves out layers 9 and 10.
    Assert.Equal(~(1 << 9 | 1 << 10), screen.GetComponent<Camera>().cullingMask);
    var combine = (Material)Field(screen, "mtlCombine");
    Assert.Equal(new[] { "MASK_ON" }, combine.shaderKeywords);
    Assert.Same(Lighting2D.GetLightmap(), combine.GetTexture("_MainTex2"));
    // The upsample offset is half a texel of the low-resolution target: 0.5/960 by 0.5/540.
    Assert.Equal(new Vector4(0.5f * (1f / 960), 0.5f * (1f / 540)), ((Material)Field(screen, "mtlUpsample")).GetVector("_XY"));
    Assert.Equal(Color.red, combine.GetColor("_Color"));
    // The lightmap offset equals this camera's rect, so the matching part of the lightmap is
    // combined with its picture.
    Assert.Equal(new Vector4(0.25f, 0, 0.5f, 1), combine.GetVector("_LightmapOffset"));

    // Culled at half its rect (a 480x270 picture), rendered at its own rect again.
    Assert.Equal(new Rect(0.5f, 0.5f, 0.5f, 0.5f), upsampler.GetComponent<Camera>().rect);
    var full = (RenderTexture)Field(upsampler, "rtFull");
    Assert.Equal((1920, 1080, true), (full.width, full.height, full.IsCreated()));   // still held for OnGUI to draw
    // The camera's half rect at factor 2 gives 480×270, so its half-texel offset is 0.5/480 by
    // 0.5/270.
    Assert.Equal(new Vector4(0.5f * (1f / 480), 0.5f * (1f / 270)), ((Material)Field(upsampler, "mtlUpscale")).GetVector("_XY"));
  }

  [Fact]
  public void Lit_camera_combines_the_lightmap_into_its_picture_each_frame() {
    Camera cam = null;
    Engine.Build(() => { cam = LitCamera("cam", Vector3.zero); Light(false, 1); });
    cam.rect = new Rect(0.5f, 0, 0.5f, 1);
    var effect = cam.GetComponent<Lighting2DApplyLightingToCamera>();
    effect.color = Color.red; effect.blackWhiteFader = 0.5f;
    Engine.Step();
    var combine = (Material)Field(effect, "mtlCombine");
    Assert.Same(Lighting2D.GetLightmap(), combine.GetTexture("_MainTex2"));
    // The effect passes its color, its black-and-white fader and an offset derived from the
    // half-screen rect to the combine material.
    Assert.Equal((Color.red, 0.5f, new Vector4(1, 0, 0.5f, 1)), (combine.GetColor("_Color"), combine.GetFloat("_BwFader"), combine.GetVector("_LightmapOffset")));
  }

  [Fact]
  public void Load_from_a_lit_level_into_an_unlit_one_fades_back_in_with_input_on() {
    Engine.Build(() => { LitCamera("cam", Vector3.zero); Light(false, 1); });
    Engine.Step();
    Engine.RegisterScene("L_dawn_01", () => new GameObject("level"));
    Input.SetKey(KeyCode.Space, true);
    // The reload callback runs while the loaded scene has no lit camera, and the fade still
    // completes with input enabled.
    SceneLoader.Loader.Load(2, Lighting2D.ReInitialize);
    Engine.RunSeconds(2f);
    Assert.Equal((2, 0f, true), (Application.loadedLevel, FadeImage().color.a, InputManager.GetButton("Fire")));

    Engine.RegisterScene("L_dawn_02", () => { LitCamera("next", Vector3.zero); Light(false, 1); });
    SceneLoader.Loader.Load("L_dawn_02", Lighting2D.ReInitialize);
    Engine.RunSeconds(2f);
    // A later load into a lit scene builds its lighting camera again.
    Assert.Equal("next", Object.FindObjectOfType<Lighting2DLightingCamera>().effectCamera.name);   // lit again
  }
}
