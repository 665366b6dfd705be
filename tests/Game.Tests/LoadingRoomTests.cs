using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Gate = LoadingRoomGate.GateType;

/// <summary>The loading room between levels: doors, the player's start and the chapter progress strip.</summary>
public class LoadingRoomTests : EngineTest {
  UILoadingRoom ui;
  LoadingRoomProgress progress;
  StoryPlayer player;
  LoadingRoomGate story, next;
  GameObject lamp;

  public LoadingRoomTests() {
    InputManager.Enable();
    ProgressManager.pCollection = new ProgressCollection(ProgressManager.lCollection);
  }

  static GameObject Box(string name, float x, float w, bool trigger) {
    GameObject go = new GameObject(name);
    go.transform.position = new Vector3(x, 2, 0);
    BoxCollider2D c = go.AddComponent<BoxCollider2D>();
    c.size = new Vector2(w, 2);
    c.isTrigger = trigger;
    return go;
  }

  LoadingRoomGate Door(Gate type, float x) {
    LoadingRoomGate g = Box(type.ToString(), x, 4, true).AddComponent<LoadingRoomGate>();
    g.gateType = type;
    g.progress = progress;
    g.touchActionButton = ui.GetComponentInChildren<TouchActionButton>();
    return g;
  }

  // The loading room scene after these levels were completed and `lastPlayed` was played last: the UI,
  // the progress strip, the doors (story at x 0, replay at 10, next at 20) and the player placed at start.
  void Room(int lastPlayed, params int[] completed) {
    foreach (int id in completed) ProgressManager.AddLevel(id);
    ProgressManager.SetLastPlayedLevel(lastPlayed);
    // The player first: its Awake swaps its collider, which is gone before the room's first physics step.
    Engine.Build(() => {
      GameObject p = Box("Player", -30, 1, false);
      p.layer = LayerMask.NameToLayer("Player");
      p.AddComponent<AudioListener>();
      StoryPlayerGFX gfx = p.AddComponent<StoryPlayerGFX>();
      gfx.playerGFX.Add(new StoryPlayerGFX.PlayerGFX { id = StoryPlayerGFX.GFXID.Default, puppet = new GameObject("Puppet", typeof(Animator), typeof(Puppet2D_GlobalControl)) });
      player = p.AddComponent<StoryPlayer>();
    });
    Engine.Step();
    Engine.Build(() => {
      new GameObject("LastPlayed").AddComponent<LastPlayedContainer>();
      ui = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/LoadingRoom/UILoadingRoom"))).GetComponent<UILoadingRoom>();
      progress = new GameObject("Progress").AddComponent<LoadingRoomProgress>();
      progress.ui = ui;
      story = Door(Gate.Story, 0); Door(Gate.Replay, 10); next = Door(Gate.Next, 20);
      lamp = new GameObject("Lamp");
      lamp.transform.SetParent(story.transform);
      story.disableObjects.Add(lamp);
      LoadingRoomPlayerPosition pos = new GameObject("Start").AddComponent<LoadingRoomPlayerPosition>();
      pos.player = player.transform; pos.storyPos = story.transform; pos.nextPos = next.transform;
    });
    Engine.Step();
  }

  static string State(Component c) {
    AnimatorStateInfo s = c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
    return new[] { "Normal", "Highlighted", "Deselect" }.First(n => s.IsName(n));
  }

  static void Press() {
    Input.SetKey(KeyCode.Space, true);
    Engine.Run(2);
    Input.SetKey(KeyCode.Space, false);
  }

  [Fact]
  public void FireInTheNextDoorFlashesFadesAndLoadsTheNextLevel() {
    Room(3);   // fresh save: the intro done, dawn-01 played last; the story level is not allowed yet
    Assert.False(story.GetComponent<Collider2D>().enabled);
    Assert.False(lamp.activeSelf);

    Press();
    Assert.False(player.useInput);
    Assert.Contains(AudioManager.Instance().GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "level-complete");
    Image fade = Object.FindObjectOfType<CameraFade>().GetComponentInChildren<Image>();
    Engine.RunSeconds(0.25f);
    Assert.Equal((1f, 1f, 1f), (fade.color.r, fade.color.g, fade.color.b));   // the light flash, near its top
    Assert.InRange(fade.color.a, 0.9f, 1f);
    Engine.RunSeconds(2.1f);
    Assert.Equal((0f, 0f, 0f), (fade.color.r, fade.color.g, fade.color.b));   // the camera fade, held black
    Assert.InRange(fade.color.a, 0.99f, 1f);
    Assert.NotEqual(4, Application.loadedLevel);
    Engine.RunSeconds(1f);
    Assert.Equal("L_dawn_02", Application.loadedLevelName);
  }

  [Fact]
  public void PlayerStartsAtTheStoryDoorWhenAllGameplayLevelsArePlayed() {
    Room(4, 3, 4);
    Assert.Equal(new Vector3(0, 2, 0), player.transform.position);
  }

  [Fact]
  public void StripHasASlotPerLevelTickedByProgressAndHighlightsTheDoorsSlot() {
    // drift: 01 and 02 done, story progress 2 / 3; the opening story level gets a story slot
    Room(8, 4, 5, 7, 8);
    SelectorButton[] slots = ui.mainContainer.GetChild(0).GetComponentsInChildren<SelectorButton>();
    Assert.Equal(new[] { "StoryButton", "LevelButton", "LevelButton", "LevelButton", "LastLevelButton" }, slots.Select(s => s.name.Replace("(Clone)", "")));
    Assert.Equal(new[] { false, true, true, false, false }, slots.Select(s => s.success));
    ChapterSelectorButton last = (ChapterSelectorButton)slots[4];
    Assert.Equal(2f / 3, last.progress, 4);
    Assert.Equal(last.progress, progress.doorBtn.progress);
    Assert.False(last.glowImage.gameObject.activeSelf || progress.doorBtn.glowImage.gameObject.activeSelf);
    Assert.Same(ui.mainContainer.parent, progress.doorBtn.transform.parent);

    Assert.Equal(new[] { "Normal", "Normal", "Normal", "Highlighted", "Normal" }, slots.Select(State));   // at the next door
    player.transform.position = new Vector3(10, 2, 0);
    Engine.Step();
    Assert.Equal(new[] { "Normal", "Normal", "Highlighted", "Deselect", "Normal" }, slots.Select(State));
    player.transform.position = new Vector3(-30, 2, 0);
    Engine.Step();
    Assert.Equal("Deselect", State(slots[2]));
  }

  [Fact]
  public void NewlyAllowedStoryDoorGlowsOpensAndTakesTheTouchButton() {
    Room(4, 3, 4);   // dawn: both gameplay levels done, the story level not yet
    ChapterSelectorButton last = ui.mainContainer.GetComponentInChildren<ChapterSelectorButton>();
    Assert.True(last.glowImage.gameObject.activeSelf && progress.doorBtn.glowImage.gameObject.activeSelf);
    Assert.True(story.GetComponent<Collider2D>().enabled && lamp.activeSelf);

    ui.GetComponentInChildren<TouchActionButton>().GetComponent<Button>().onClick.Invoke();
    Engine.RunSeconds(3.5f);
    Assert.Equal("L_dawn_story_end", Application.loadedLevelName);
  }

  [Fact]
  public void FireActsOnlyInsideADoorAndReplayLoadsTheLastPlayedLevel() {
    Room(4, 3, 4, 5, 7);   // dawn done, drift-01 done, dawn-02 played last: the player starts at the story door
    player.transform.position = new Vector3(-30, 2, 0);
    Engine.Step();
    Press();
    ui.GetComponentInChildren<TouchActionButton>().GetComponent<Button>().onClick.Invoke();
    Engine.Step();
    player.transform.position = new Vector3(10, 2, 0);   // into the replay door: the presses outside are gone
    Engine.RunSeconds(3.5f);
    Assert.True(player.useInput);
    Assert.Equal(0, Application.loadedLevel);

    Press();
    Engine.RunSeconds(3.5f);
    Assert.Equal("L_dawn_02", Application.loadedLevelName);
  }
}
