/*
 * Tests the level select, the preview carousel, the preview scroller and slider, the chapter door
 * button and the menu effects. Each test builds the real menu prefab or hand-made objects, drives
 * them with simulated axes, buttons, pointer drags, clicks and swipes, and advances time with
 * Engine.Step or Engine.Run. It then checks indices, anchored positions, the names of playing
 * clips and Application.loadedLevel. The constructor resets shared static progress and menu flags,
 * so every test starts from the same state.
 */
using System.Linq;
using ContentSlider;
using GUIEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Slider = ContentSlider.Slider;

/// <summary>
/// xUnit creates a new instance for each test, so the constructor below runs before every test and
/// resets the static state that the menus read.
/// </summary>
public class LevelSelectTests : EngineTest
{
    public LevelSelectTests()
    {
        // A fresh ProgressCollection built from the level collection drops any progress that
        // earlier tests added through ProgressManager.
        ProgressManager.pCollection = new ProgressCollection(ProgressManager.lCollection);
        UILevelMenu.swiping = false;
        // The static swipe, menu and leave-game flags are reset here because one test sets
        // UILevelMenu.swiping, and a leftover true value would block the play buttons in later
        // tests.
        UIMenu.activeState = 0; UIMenu.inactive = true; LeaveGame.inactive = true;
        InputManager.Enable();
    }

    // The menu prefab, instantiated as MenuActivator.OpenMenu does; returns its level select.
    static Slider OpenLevelSelect()
    {
        GameObject menu = null;
        Engine.Build(() => menu = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MainMenu")));
        // The slider is looked up among the instance's children, so the tests can reach its parent
        // for the LockedNotification panel and its elementManager for indices and stages.
        return menu.GetComponentInChildren<Slider>();
    }

    static string[] Playing()
    {
        // Only sources that are still playing count, so a clip shows up only if it was started
        // recently enough to be playing at the moment of the call.
        return AudioManager.Instance().GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
    }

    // One press; returns the sounds it started, after the slide has ended.
    static string[] Press(string axis, float value)
    {
        // The axis is held for exactly one step, which counts as a single press. Sounds are
        // sampled before the release, and the 30 steps after it let the slide finish, so the next
        // assertion sees settled positions.
        Input.SetAxis(axis, value);
        Engine.Step();
        string[] sounds = Playing();
        Input.SetAxis(axis, 0f);
        Engine.Run(30);
        return sounds;
    }

    static PointerEventData Pointer(float x, float y)
    {
        // The event has no EventSystem; only the left button and the screen position are set,
        // which is all the drag handlers are given here.
        return new PointerEventData(null) { button = PointerEventData.InputButton.Left, position = new Vector2(x, y) };
    }

    [Fact]
    public void CarouselIsBuiltFromCollectionAndProgress()
    {
        for (int id = 3; id <= 5; id++) ProgressManager.AddLevel(id);   // dawn done
        ProgressManager.AddLevel(7);                                     // drift-01
        ProgressManager.SetLastPlayedLevel(8);                           // drift-02
        ElementManager em = OpenLevelSelect().elementManager;

        // Each chapter's count of elements matches its count of indicators, and its last indicator
        // is always an EndIndicator.
        Assert.Equal(new[] { 4, 5, 4 }, em.verticalElements.Select(v => v.elements.Count));
        Assert.Equal(new[] { 4, 5, 4 }, em.verticalElements.Select(v => v.indicators.Count));
        Assert.All(em.verticalElements, v => Assert.IsType<EndIndicator>(v.indicators.Last()));
        Assert.Equal(new[] { false, false, true }, em.verticalElements.Select(v => v.inactive));
        ChapterIndicator[] chapters = em.verticalIndicators.Cast<ChapterIndicator>().ToArray();
        // Chapter progress follows the added levels: all of dawn is done (1), drift has the single
        // success at its index 1 (0.2), and the inactive third chapter has 0.
        Assert.Equal(new[] { 1f, 0.2f, 0f }, chapters.Select(c => c.progress));
        // This grandchild of the chapter indicator is shown only on the chapter whose vertical
        // element is inactive.
        Assert.Equal(new[] { false, false, true }, chapters.Select(c => c.transform.GetChild(0).GetChild(2).gameObject.activeSelf));
        Assert.Equal(new[] { false, true, false, false, false }, em.verticalElements[1].indicators.Select(i => ((LevelIndicator)i).success));
        Assert.Equal(1f / 3, ((EndIndicator)em.verticalElements[1].indicators[4]).progress, 4);
        Assert.Equal("DAWN", em.verticalElements[0].header.text.text);

        // The starting position comes from the last played level: level 8 sits at drift index 2,
        // just after level 7, whose success flag is at index 1.
        Assert.Equal(new[] { 1, 2 }, new[] { em.verticalIndex, em.horizontalIndex });
        Assert.True(chapters[1].isActive && em.verticalElements[1].indicators[2].isActive);
        Assert.Equal(720f, em.verticalStage.rectTransform.anchoredPosition.y);
        Assert.Equal(-2560f, em.verticalElements[1].stage.rectTransform.anchoredPosition.x);
        // Only the current level element is fully visible; every other element in the chapter has
        // alpha 0.
        Assert.Equal(new[] { 0f, 0f, 1f, 0f, 0f }, em.verticalElements[1].elements.Select(e => e.Alpha));
    }

    [Fact]
    public void KeysAndPadMoveBetweenLevelsAndChaptersWithSounds()
    {
        ElementManager em = OpenLevelSelect().elementManager;

        Assert.Equal(new[] { "menu_up" }, Press("Horizontal", 1f));
        Assert.Equal(new[] { 0, 1 }, new[] { em.verticalIndex, em.horizontalIndex });
        Assert.Equal(-1280f, em.verticalElements[0].stage.rectTransform.anchoredPosition.x);

        // Moving down a chapter resets horizontalIndex to 0, and the chapter that was left slides
        // its stage back to 0.
        Assert.Equal(new[] { "menu_down" }, Press("Vertical", -1f));
        Assert.Equal(new[] { 1, 0 }, new[] { em.verticalIndex, em.horizontalIndex });
        Assert.Equal(0f, em.verticalElements[0].stage.rectTransform.anchoredPosition.x);
        Assert.Equal(720f, em.verticalStage.rectTransform.anchoredPosition.y);
        Assert.True(em.verticalIndicators[1].isActive && !em.verticalIndicators[0].isActive);

        // Left from index 0 has nowhere to go, so only the error sound plays and the index does
        // not change.
        Assert.Equal(new[] { "menu_error" }, Press("Horizontal", -1f));
        Assert.Equal(0, em.horizontalIndex);
    }

    [Fact]
    public void HeldAxisRepeatsAtTheInterval()
    {
        ElementManager em = OpenLevelSelect().elementManager;
        Input.SetAxis("Horizontal", 1f);
        Engine.Run(17);   // 0.34 s: a press at once and one repeat after 0.3 s
        // The target index is read instead of horizontalIndex, which may still be sliding toward
        // it.
        Assert.Equal(2, em.targetHorizontalIndex);
    }

    [Fact]
    public void DragsAndIndicatorClicksMove()
    {
        Slider slider = OpenLevelSelect();
        ElementManager em = slider.elementManager;

        // Leftwards past a fifth of the view: next level; a short drag slides back.
        slider.OnBeginDrag(Pointer(640, 360)); slider.OnDrag(Pointer(600, 360)); slider.OnDrag(Pointer(300, 360));
        // The stage follows the pointer from the first OnDrag position, not from OnBeginDrag: 300
        // - 600 gives -300, while the begin point at 640 would give -340.
        Assert.Equal(-300f, em.verticalElements[0].stage.rectTransform.anchoredPosition.x, 3);   // follows the pointer
        // A drag of 300 is more than a fifth of 1280, which is 256, so this drag moves on to the
        // next level.
        slider.OnEndDrag(Pointer(300, 360));
        Engine.Run(30);
        Assert.Equal(1, em.horizontalIndex);
        // This drag covers only 100 (600 to 500), which is under 256, so the stage returns to
        // -1280 and the index stays at 1.
        slider.OnBeginDrag(Pointer(640, 360)); slider.OnDrag(Pointer(600, 360)); slider.OnDrag(Pointer(500, 360));
        slider.OnEndDrag(Pointer(500, 360));
        Engine.Run(30);
        Assert.Equal(new[] { 1f, -1280f }, new[] { (float)em.horizontalIndex, em.verticalElements[0].stage.rectTransform.anchoredPosition.x });

        // Upwards: next chapter.
        slider.OnBeginDrag(Pointer(640, 100)); slider.OnDrag(Pointer(640, 130)); slider.OnDrag(Pointer(640, 400));
        slider.OnEndDrag(Pointer(640, 400));
        Engine.Run(30);
        Assert.Equal(1, em.verticalIndex);

        // A click on a chapter indicator and then on a level indicator inside that chapter moves
        // to both targets. The 60 steps let both slides finish.
        em.verticalIndicators[2].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        em.verticalElements[2].indicators[2].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Engine.Run(60);
        Assert.Equal(new[] { 2, 2 }, new[] { em.verticalIndex, em.horizontalIndex });
    }

    [Fact]
    public void SubmitLoadsCurrentLevelOrShowsWhyNot()
    {
        Slider slider = OpenLevelSelect();   // dawn: 1 of 4 done, the closing story level needs 0.75 * 3
        ElementManager em = slider.elementManager;
        Text levelsLeft = slider.transform.parent.Find("LockedNotification/Panel/LevelsLeft").GetComponent<Text>();
        UnityEngine.UI.Button submit = em.submitButton.GetComponent<UnityEngine.UI.Button>();

        // With no progress added, drift is locked: submitting there plays only the error sound and
        // does not show the notification.
        Press("Vertical", -1f);   // drift is locked: only the error sound
        submit.onClick.Invoke();
        Assert.Equal(new[] { "menu_error" }, Playing());
        Assert.False(levelsLeft.transform.parent.gameObject.activeSelf);

        // Up back to dawn, then right three times, reaches index 3, the level whose submit shows
        // the locked notification.
        Press("Vertical", 1f); Press("Horizontal", 1f); Press("Horizontal", 1f); Press("Horizontal", 1f);
        submit.onClick.Invoke();
        Assert.True(levelsLeft.transform.parent.gameObject.activeSelf);
        // The expected text works out to "2": 4 * 0.75 gives 3 levels needed, minus 1 already
        // done.
        Assert.Equal(((int)(4 * 0.75f - 1)).ToString(), levelsLeft.text);
        // While locked, nothing loads, so the loaded scene index stays 0.
        Assert.Equal(0, Application.loadedLevel);

        // Moving away from the locked level hides the notification again.
        Press("Horizontal", -1f);
        Assert.False(levelsLeft.transform.parent.gameObject.activeSelf);
        // Here the Submit input button is used instead of the on-screen button; it starts
        // menu_select at once, and the scene loads within the following 60 steps.
        Input.SetButton("Submit", true);
        Engine.Step();
        Assert.Contains("menu_select", Playing());
        Engine.Run(60);
        Assert.Equal(4, Application.loadedLevel);
    }

    static SelectorButton MakeButton(string name, int id, Sprite sprite)
    {
        // The Animator is added before SelectorButton, so the button's highlight state can be read
        // later. Name, id and guid all come from the same arguments.
        var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Animator));
        SelectorButton b = go.AddComponent<SelectorButton>();
        b.level = new LevelCollectionLevel { name = name, id = id, guid = name };
        b.levelSprite = sprite;
        return b;
    }

    // Previews over the buttons; returns their play button (LoadLevelFromSelected).
    static UnityEngine.UI.Button Previews(params SelectorButton[] buttons)
    {
        PreviewController pc = null;
        // The On, Off and three Preview children, each with an Image child, exist before
        // PreviewController is added. The Play object is not parented and is reached through
        // LoadLevelFromSelected.instance.
        Engine.Build(() =>
        {
            var go = new GameObject("Previews", typeof(RectTransform), typeof(Animator));
            var audio = go.AddComponent<MenuAudio>();
            audio.upClip = Resources.Load<AudioClip>("Audio/Menu/menu_up"); audio.downClip = Resources.Load<AudioClip>("Audio/Menu/menu_down");
            new GameObject("On").transform.SetParent(go.transform);
            new GameObject("Off").transform.SetParent(go.transform);
            for (int i = 0; i < 3; i++)
            {
                var p = new GameObject("Preview" + i, typeof(RectTransform), typeof(PreviewElement));
                p.transform.SetParent(go.transform);
                new GameObject("Image", typeof(RectTransform), typeof(Image)).transform.SetParent(p.transform);
            }
            pc = go.AddComponent<PreviewController>();
            new GameObject("Play", typeof(RectTransform), typeof(LoadLevelFromSelected));
        });
        // The buttons are handed over first, and then the controller is enabled and activated.
        pc.SetPreviewControllerButtons(buttons);
        pc.IsEnabled = true;
        pc.IsActive = true;
        return LoadLevelFromSelected.instance.GetComponent<UnityEngine.UI.Button>();
    }

    [Fact]
    public void PreviewCarouselWrapsAndLoadsSelection()
    {
        Sprite blank = Resources.Load<Sprite>("Sprites/LevelPreview");
        // Instantiated copies make all three sprites distinct objects, so Assert.Same can tell
        // which button a preview shows.
        Sprite[] sprites = { blank, Object.Instantiate(blank), Object.Instantiate(blank) };
        SelectorButton[] buttons = { MakeButton("L_dawn_01", 3, sprites[0]), MakeButton("L_dawn_02", 4, sprites[1]), MakeButton("L_dawn_03", 5, sprites[2]) };
        var play = Previews(buttons);
        PreviewController pc = Object.FindObjectOfType<PreviewController>();
        PreviewElement[] previews = pc.GetComponentsInChildren<PreviewElement>();
        // previews[1] is the middle slot, showing the current selection; previews[0] and
        // previews[2] hold the slots to its left and right.
        Assert.Same(sprites[0], previews[1].sprite);

        Input.SetAxis("Horizontal", -1f);   // left from the first wraps to the last
        Engine.Step();
        Input.SetAxis("Horizontal", 0f);
        Assert.Same(sprites[2], previews[0].sprite);
        Assert.Contains("menu_down", Playing());
        // A left move plays the down clip and puts the Animator in the left-in state.
        Assert.True(pc.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("A_ui_previewLeftIn"));
        pc.OnSwipe(new SwipeGesture.Info { intention = SwipeGesture.Info.Direction.Right });
        Engine.Step();
        Assert.Null(previews[2].sprite);   // still sliding: the swipe is dropped
        // Calling OnStateExit on a new behaviour ends the slide by hand; only after it does the
        // middle preview show the new selection.
        new PreviewControllerBehavior().OnStateExit(pc.GetComponent<Animator>(), default(AnimatorStateInfo), 0);
        Assert.Same(sprites[2], previews[1].sprite);
        pc.OnSwipe(new SwipeGesture.Info { intention = SwipeGesture.Info.Direction.Right });   // right from the last wraps to the first
        Engine.Step();
        Assert.Same(sprites[0], previews[2].sprite);
        Assert.True(buttons[0].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Highlighted"));

        // While UILevelMenu.swiping is true, a click on play loads nothing.
        UILevelMenu.swiping = true;
        play.onClick.Invoke();
        Engine.Run(30);
        Assert.Equal(0, Application.loadedLevel);
        UILevelMenu.swiping = false;
        play.onClick.Invoke();
        Engine.Run(30);
        // The loaded scene index equals the selected button's level id, 3.
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void PreviewScrollerAndSliderFollowTheSelection()
    {
        EventSystem es = null; SelectorButton[] buttons = null; PreviewSlider slider = null; ScrollRect scroll = null;
        Engine.Build(() =>
        {
            es = new GameObject("EventSystem").AddComponent<EventSystem>();
            var container = new GameObject("Buttons", typeof(RectTransform));
            buttons = new[] { MakeButton("a", 2, null), MakeButton("b", 3, null), MakeButton("c", 4, null) };
            foreach (var b in buttons) b.transform.SetParent(container.transform);
            var page = new GameObject("Page", typeof(RectTransform));
            page.transform.SetParent(container.transform);
            var strip = new GameObject("Strip", typeof(RectTransform));
            strip.transform.SetParent(page.transform);
            ((RectTransform)strip.transform).sizeDelta = new Vector2(400, 100);
            slider = strip.AddComponent<PreviewSlider>();
            slider.eventSystem = es;
            // Both keys have tangent 2, so the curve is exactly the straight line y = 2t from (0,
            // 0) to (0.5, 1), and the slide position grows linearly with time.
            slider.curve = new AnimationCurve(new Keyframe(0, 0, 2, 2), new Keyframe(0.5f, 1, 2, 2));

            var view = new GameObject("View", typeof(RectTransform));
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(view.transform);
            ((RectTransform)content.transform).sizeDelta = new Vector2(400, 100);
            scroll = view.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)content.transform;
            view.AddComponent<PreviewScroller>();
        });
        // After one step the scroller has set the normalized position back to 0.5.
        scroll.horizontalNormalizedPosition = 0f;   // a drag moved it
        Engine.Step();
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);

        es.SetSelectedGameObject(buttons[2].gameObject);
        Engine.Run(13);   // 0.24 s into the 0.5 s slide from the first to the third page
        // Two pages of width 400 make 800 in total; 0.24 / 0.5 = 0.48 of that is -384, checked to
        // one decimal place.
        Assert.Equal(-400f * 2 * (0.24f / 0.5f), ((RectTransform)slider.transform).anchoredPosition.x, 1);
        // The counter holds the selected button's index.
        Assert.Equal(2, slider.counter);
    }

    [Fact]
    public void ChapterSelectorButtonLoadsWhenPlayableElseShowsLocked()
    {
        // The level select is opened here only so that its LockedNotification text exists for the
        // door to fill in.
        Text levelsLeft = OpenLevelSelect().transform.parent.Find("LockedNotification/Panel/LevelsLeft").GetComponent<Text>();
        ChapterSelectorButton door = null;
        Engine.Build(() =>
        {
            var go = new GameObject("Door", typeof(RectTransform), typeof(Image), typeof(Animator));
            new GameObject("Bar", typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Slider)).transform.SetParent(go.transform);
            new GameObject("Glow", typeof(RectTransform), typeof(Image)).transform.SetParent(go.transform);
            door = go.AddComponent<ChapterSelectorButton>();
            // The door gets the fourth level of the first chapter, the level that showed the
            // locked notification in the submit test.
            door.level = ProgressManager.lCollection.chapters[0].levels[3];
        });
        var play = Previews(door);
        play.onClick.Invoke();
        // With the door's progress at its starting value, play shows the same count of "2" and
        // loads nothing.
        Assert.Equal(((int)(4 * 0.75f - 1)).ToString(), levelsLeft.text);
        Assert.Equal(0, Application.loadedLevel);

        // At full progress the door is playable, and play loads scene 5.
        door.progress = 1f;
        play.onClick.Invoke();
        Engine.Run(30);
        Assert.Equal(5, Application.loadedLevel);
    }

    [Fact]
    public void MenuFlickersAndHandTiltsWithUpDown()
    {
        Material m = new Material(Shader.Find("UI/Flicker"));
        Transform hand = null;
        ProceduralAnimationMenu pam = null;
        Engine.Build(() =>
        {
            var img = new GameObject("Flicker", typeof(RectTransform), typeof(Image), typeof(UIMenuFlickering));
            img.GetComponent<Image>().material = m;
            hand = new GameObject("Hand").transform;
            pam = new GameObject("Monty").AddComponent<ProceduralAnimationMenu>();
            pam.frontHandController = hand;
        });
        Engine.Run(100);
        float t = Time.time, growth = Mathf.Sin(t) + Mathf.Sin(t * 0.23f);
        // The noise texture keeps an x scale of 1, while its y scale is 4 * (sin t + sin 0.23t) at
        // the current Time.time.
        Assert.Equal(new Vector2(1f, 4f * growth), m.GetTextureScale("_NoiseTex"));

        // 30 degrees is the hand's rest angle; each key held for two steps moves it 20 degrees
        // away from that angle.
        hand.localEulerAngles = new Vector3(0, 0, 30);
        // The menu mode is switched on before any keys are pressed.
        pam.SwitchToMenu(true);
        Input.SetKey(KeyCode.W, true);
        Engine.Run(2);
        Assert.Equal(10f, hand.localEulerAngles.z, 3);   // held 20 degrees up from its rest
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.S, true);
        Engine.Run(2);
        Assert.Equal(50f, hand.localEulerAngles.z, 3);
        Input.SetKey(KeyCode.S, false);
        // With both keys released, the hand returns to its rest angle of 30 degrees.
        Engine.Run(2);
        Assert.Equal(30f, hand.localEulerAngles.z, 3);
    }
}
