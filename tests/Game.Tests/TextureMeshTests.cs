/*
 * Tests the texture and mesh components through the engine harness. Each test builds a scene
 * inside Engine.Build, advances it with Engine.Step or Engine.Run, then reads the results back
 * from materials, transforms, meshes and the harness logs. Offset tests compare against Scroll,
 * the offset expected for a speed at the current Time.time. Tiled-sheet tests decode the shown
 * frame from the texture offset with Frame. Trigger and distance tests move a body made by Body
 * into and out of BoxCollider2D zones between steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TextureMeshTests : EngineTest
{
    static MeshRenderer Rend(GameObject go)
    {
        // Each call makes a new Standard material, so objects built with Rend never share one
        // unless the component under test makes them.
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(Shader.Find("Standard"));
        return r;
    }

    /// <summary>
    /// Expected offset after Time.time seconds. C# % keeps the sign of the dividend, so negative
    /// speeds stay negative: at time 3.7, speed 2 gives 0.74, and speed -3 gives -1.11 % 1 = -0.11.
    /// </summary>
    static float Scroll(float speed) { return Time.time * speed / 10 % 1; }

    [Fact]
    public void EveryOffsetVariantScrollsBySpeedAndTime()
    {
        AnimateTextureOffset plain = null; AnimateTextureOffsetAdvanced adv = null; AnimateTextureOffsetUltra ultra = null;
        GameObject group = null;
        Engine.Build(() =>
        {
            // The plain component keeps its default settings. The check below expects it to scroll
            // _MainTex on y at speed 0.5.
            GameObject a = new GameObject("a"); Rend(a); plain = a.AddComponent<AnimateTextureOffset>();
            GameObject b = new GameObject("b"); Rend(b); adv = b.AddComponent<AnimateTextureOffsetAdvanced>();
            adv.textureType = AnimateTextureOffsetAdvanced.TextureType.Mask; adv.speedX = 2;
            // There is no Rend call here. The line relies on adding AnimateTextureOffsetUltra
            // having already given c a MeshRenderer, or GetComponent would return null.
            GameObject c = new GameObject("c"); ultra = c.AddComponent<AnimateTextureOffsetUltra>(); c.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            ultra.speedX = -3; ultra.speedY = 7;
            group = new GameObject("group"); group.AddComponent<AnimateTextureOffsets>().speed = new Vector2(4, 1);
            // Rend returns the renderer, so its transform is used to parent each child under the
            // group.
            for (int i = 0; i < 2; i++) Rend(new GameObject("child")).transform.SetParent(group.transform);
        });
        Engine.Run(37);

        Assert.Equal(Scroll(0.5f), plain.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex").y, 4);
        Assert.Equal(Scroll(2), adv.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MaskTex").x, 4);
        Vector2 u = ultra.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");
        Assert.Equal(Scroll(-3), u.x, 4);
        Assert.Equal(Scroll(7), u.y, 4);
        Material[] mats = group.GetComponentsInChildren<MeshRenderer>().Select(r => r.sharedMaterial).ToArray();
        // Without useSharedMaterial, both children still end up with the same material instance,
        // which is then animated.
        Assert.Same(mats[0], mats[1]);
        Assert.Equal(Scroll(4), mats[0].GetTextureOffset("_MainTex").x, 4);
    }

    [Fact]
    public void OffsetsFallBackToMainTexAndSharedModeAnimatesTheAsset()
    {
        Material asset = new Material(Shader.Find("Standard"));
        GameObject a = null, group = null;
        Engine.Build(() =>
        {
            a = new GameObject("a"); Rend(a);
            // The texture name is deliberately invalid. The check expects the offset to be written
            // to _MainTex instead.
            AnimateTextureOffset o = a.AddComponent<AnimateTextureOffset>(); o.shaderTexture = "bad name"; o.speed = new Vector2(3, 0);
            group = new GameObject("group");
            AnimateTextureOffsets s = group.AddComponent<AnimateTextureOffsets>(); s.useSharedMaterial = true; s.speed = new Vector2(0, 2);
            GameObject child = new GameObject("child"); child.AddComponent<MeshRenderer>().sharedMaterial = asset;
            child.transform.SetParent(group.transform);
        });
        Engine.Run(10);
        Assert.Equal(Scroll(3), a.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex").x, 4);
        // In shared mode the child keeps the original asset, and the asset itself is animated.
        Assert.Same(asset, group.GetComponentInChildren<MeshRenderer>().sharedMaterial);
        Assert.Equal(Scroll(2), asset.GetTextureOffset("_MainTex").y, 4);
    }

    static AnimateTiledTexture.SpriteAnimation Anim(string name, int start, int end, AnimateTiledTexture.Mode mode = AnimateTiledTexture.Mode.loop)
    {
        return new AnimateTiledTexture.SpriteAnimation { name = name, startFrame = start, endFrame = end, mode = mode };
    }

    // A 4 x 4 sheet at 10 frames per second (one frame every 5 steps).
    static T Sheet<T>(GameObject go, params AnimateTiledTexture.SpriteAnimation[] anims) where T : AnimateTiledTexture
    {
        // Sheet adds the renderer first, so the tiled component finds a material when it starts.
        Rend(go);
        T t = go.AddComponent<T>();
        t.columns = 4; t.rows = 4;
        t.spriteAnimations.AddRange(anims);
        return t;
    }

    // Frame shown, read back from the texture offset: column + 4 * row (rows counted from the top).
    static int Frame(Component c)
    {
        Vector2 o = c.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");
        // Worked example: frame 9 is column 1, row 2, shown as offset (0.25, 0.25). Then 0.25 * 4
        // = 1, and (1 - 0.25) * 4 - 1 = 2, so the result is 1 + 8 = 9.
        return Mathf.RoundToInt(o.x * 4) + 4 * Mathf.RoundToInt((1 - o.y) * 4 - 1);
    }

    static GameObject Body(string name, float x)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        // The small box keeps the body inside a zone only when its position is inside it.
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        // 2D trigger events need a Rigidbody2D on one side. Zero gravity keeps the body where the
        // test puts it between steps.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        return go;
    }

    [Fact]
    public void TriggerZoneSwitchesAnimationsOnEnterStayAndExit()
    {
        GameObject player = null; AnimateTiledTexture sheet = null;
        Engine.Build(() =>
        {
            player = Body("player", 10);
            GameObject zone = new GameObject("zone");
            zone.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            // The frame ranges are 0..3, 4..6, 8..11 and 12..13. These sit on separate rows of the
            // 4 x 4 sheet, so Frame can tell every animation apart.
            sheet = Sheet<AnimateTiledTexture>(zone, Anim("idle", 0, 3), Anim("open", 4, 6, AnimateTiledTexture.Mode.once), Anim("stay", 8, 11), Anim("close", 12, 13, AnimateTiledTexture.Mode.once));
            PlaySpriteAnimationOnTrigger p = zone.AddComponent<PlaySpriteAnimationOnTrigger>();
            p.triggerObject = player.transform; p.onEnter = "open"; p.onStay = "stay"; p.onExit = "close";
        });
        Engine.Run(6);
        // Six steps into the looping idle animation is one frame change, so frame 1 is shown.
        Assert.Equal(1, Frame(sheet));
        player.transform.position = Vector3.zero;
        Engine.Step();
        // A single step inside the zone already shows the first frame of open.
        Assert.Equal(4, Frame(sheet));
        Engine.Run(6);
        Assert.Equal(9, Frame(sheet));   // set again each step, the stay animation runs on
        player.transform.position = new Vector3(10, 0, 0);
        Engine.Step();
        // Leaving the zone starts close at its first frame right away.
        Assert.Equal(12, Frame(sheet));
        Engine.Run(20);
        Assert.Equal(13, Frame(sheet));  // once: stays on its last frame
    }

    [Fact]
    public void DistanceScrubsFramesThroughTheZoneAndRestores()
    {
        GameObject player = null; AnimateTiledTextureAdvanced screen = null;
        Engine.Build(() =>
        {
            player = Body("player", 10);
            // The Player component marks this body as the player. The crate in the next test has
            // none and is ignored.
            player.AddComponent<Player>().enabled = false;
            // walk is listed first, and the final check expects walk at frame 0 after leaving the
            // zone.
            screen = Sheet<AnimateTiledTextureAdvanced>(new GameObject("screen"), Anim("walk", 0, 3), Anim("scrub", 4, 12));
            GameObject zone = new GameObject("zone");
            zone.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
            PlaySpriteAnimationByDistance d = zone.AddComponent<PlaySpriteAnimationByDistance>();
            d.spriteAnimation = screen; d.animationName = "scrub";
        });
        Engine.Run(6);
        foreach (float x in new[] { -1.9f, 1f, 0.5f })
        {
            player.transform.position = new Vector3(x, 0, 0);
            Engine.Run(10);
            // The 4-wide zone spans x from -2 to 2, and scrub covers frames 4..12. For x = -1.9: 4
            // + 8 * 0.1 / 4 = 4.2, truncated to 4. For x = 1: 4 + 6 = 10. For x = 0.5: 9.
            Assert.Equal((int)(4 + 8 * (x + 2) / 4), Frame(screen));
        }
        // While scrubbing, frames come from the position, not from playback.
        Assert.False(screen.Playing());
        player.transform.position = new Vector3(10, 0, 0);
        Engine.Step();
        // Leaving restores the sheet's first animation, playing from frame 0.
        Assert.Equal(new object[] { "walk", true, 0 }, new object[] { screen.GetAnimation(), screen.Playing(), Frame(screen) });
    }

    [Fact]
    public void DistanceModesMirrorTheScrubOnlyForThePlayer()
    {
        GameObject player = null; AnimateTiledTextureAdvanced reverse = null, ping = null;
        Engine.Build(() =>
        {
            player = Body("player", 10);
            player.AddComponent<Player>().enabled = false;
            Body("crate", 0);
            // Zones at y = 0 and y = 10 are far enough apart that the player is in at most one of
            // them.
            reverse = Zone(0, PlaySpriteAnimationByDistance.Mode.reverse, "walk");
            ping = Zone(10, PlaySpriteAnimationByDistance.Mode.pingPong, string.Empty);
        });
        reverse.Stop(); ping.Stop();
        Engine.Run(3);
        Assert.Equal("walk", reverse.GetAnimation());   // the crate is no player

        player.transform.position = new Vector3(1, 0, 0);
        Engine.Run(3);
        // Reverse mode counts down from 12. At x = 1 the fraction is 3 / 4, so 12 - 8 * 3 / 4 = 6.
        Assert.Equal(12 - 8 * 3 / 4, Frame(reverse));
        // Moving to y = 10 leaves the reverse zone and enters the pingPong zone in the same step.
        player.transform.position = new Vector3(0.5f, 10, 0);
        Engine.Run(3);
        Assert.True(reverse.Playing());                 // playAfterName plays even when it was stopped
        // pingPong maps each half of the zone onto the full 4..12 run. At x = 0.5, which is 0.5
        // past the centre, the frame is 12 - 8 * 0.5 / 2 = 10.
        Assert.Equal(12 - 8 * 0.5f / 2, Frame(ping));
        player.transform.position = new Vector3(-1.5f, 10, 0);
        Engine.Run(3);
        // At x = -1.5, which is 0.5 past the left edge, the frame is 4 + 2 = 6.
        Assert.Equal(4 + 8 * 0.5f / 2, Frame(ping));
        player.transform.position = new Vector3(10, 0, 0);
        Engine.Run(3);
        // With an empty playAfterName, leaving the zone falls back to idle, the sheet's first
        // animation, and playback stays stopped as it was left.
        Assert.Equal(new object[] { "idle", false }, new object[] { ping.GetAnimation(), ping.Playing() });
    }

    static AnimateTiledTextureAdvanced Zone(float y, PlaySpriteAnimationByDistance.Mode mode, string playAfter)
    {
        // An empty playAfter gives the sheet an idle first animation instead of walk, so the two
        // exits can be told apart.
        AnimateTiledTextureAdvanced screen = Sheet<AnimateTiledTextureAdvanced>(new GameObject("screen"), Anim(playAfter == "" ? "idle" : "walk", 0, 3), Anim("scrub", 4, 12));
        GameObject zone = new GameObject("zone");
        zone.transform.position = new Vector3(0, y, 0);
        zone.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
        PlaySpriteAnimationByDistance d = zone.AddComponent<PlaySpriteAnimationByDistance>();
        d.spriteAnimation = screen; d.animationName = "scrub"; d.mode = mode; d.playAfterName = playAfter;
        return screen;
    }

    static Transform Charset(params string[] names)
    {
        Transform charset = new GameObject("charset").transform;
        for (int i = 0; i < names.Length; i++)
        {
            GameObject letter = new GameObject(names[i]);
            // Letter i spans x from -w to w, so its half width is 0.1 * (i + 1). This lets the
            // spacing checks compute positions exactly.
            float w = 0.1f * (i + 1);
            // Each letter has two vertices. Three letters therefore combine to six.
            Mesh m = new Mesh { vertices = new[] { new Vector3(-w, 0, 0), new Vector3(w, 0, 1) } };
            m.RecalculateBounds();
            letter.AddComponent<MeshFilter>().sharedMesh = m;
            Rend(letter);
            letter.transform.SetParent(charset);
        }
        return charset;
    }

    [Fact]
    public void MeshTextSpellsTheLocalizedKeyAndFollowsTheLanguage()
    {
        CustomMeshText title = null; Transform charset = null;
        Engine.Build(() =>
        {
            charset = Charset("D", "a", "w", "n", "default");
            title = new GameObject("title").AddComponent<CustomMeshText>();
            title.charset = charset; title.key = "menu.selection.dawn"; title.useLocalizationSystem = true;
            // A spacing of 50 becomes a 0.05 gap between letters.
            title.changeColor = true; title.color = Color.red; title.spacing = 50;
        });
        Engine.Step();
        Transform[] letters = title.transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] { "D", "a", "w", "n" }, letters.Select(l => l.name.Replace("(Clone)", "")));
        float x = 0;
        for (int i = 0; i < 4; i++)
        {
            // Worked example: the second letter sits at 0.1 + 0.05 + 0.2 = 0.35, and the third at
            // 0.35 + 0.2 + 0.05 + 0.3 = 0.9.
            if (i > 0) x += 0.1f * i + 0.05f + 0.1f * (i + 1);   // half widths and the 50 / 1000 gap
            Assert.Equal(x, letters[i].localPosition.x, 4);
            Assert.Same(letters[0].GetComponent<Renderer>().sharedMaterial, letters[i].GetComponent<Renderer>().sharedMaterial);
        }
        Assert.Equal(Color.red, letters[0].GetComponent<Renderer>().sharedMaterial.color);
        // The letters get their own red material. The charset's material stays unchanged.
        Assert.NotEqual(Color.red, charset.GetChild(0).GetComponent<Renderer>().sharedMaterial.color);

        SmartLocalization.LanguageSystem.Instance.ChangeLanguage("de");
        Engine.Step();
        Assert.Equal("Morgengrauen", title.text);
        // In the German text, characters missing from the charset (the comparison is
        // case-sensitive) are expected to use the letter named default.
        Assert.Equal(title.text.Select(c => "Dawn".Contains(c) ? c.ToString() : "default"), title.transform.Cast<Transform>().Select(l => l.name.Replace("(Clone)", "")));
    }

    [Fact]
    public void MeshTextCombinesSortsAndRebuildsOnSpacing()
    {
        CustomMeshText label = null;
        Engine.Build(() =>
        {
            label = new GameObject("label").AddComponent<CustomMeshText>();
            // The ? has no letter in the charset, so it is built from default.
            label.charset = Charset("a", "b", "default"); label.text = "ab?"; label.spacing = 0;
            label.combineInstances = true; label.setSorting = true;
            label.sortingLayer = CustomSortingLayer.SortingLayers.Player; label.sortingOrder = 3;
        });
        Engine.Step();
        Transform[] parts = label.transform.Cast<Transform>().ToArray();
        Assert.Equal("ab?", parts.Single().name);   // the combined mesh replaces the letters
        // Three letters with two vertices each make 6 vertices in the combined mesh.
        Assert.Equal(6, parts[0].GetComponent<MeshFilter>().sharedMesh.vertexCount);
        Assert.All(parts, p => Assert.Equal(new object[] { "Player", 3 }, new object[] { p.GetComponent<Renderer>().sortingLayerName, p.GetComponent<Renderer>().sortingOrder }));
        float before = parts[0].GetComponent<MeshFilter>().sharedMesh.bounds.max.x;

        label.spacing = 1000;
        Engine.Step();
        parts = label.transform.Cast<Transform>().ToArray();
        Assert.Single(parts);
        // A spacing of 1000 adds a gap of 1 at each of the two joins, moving the right edge by 2.
        Assert.Equal(before + 2, parts[0].GetComponent<MeshFilter>().sharedMesh.bounds.max.x, 4);
    }

    [Fact]
    public void MeshToolsFollowTheirSources()
    {
        Application.isEditor = true;   // ScaleBGPlane works in the editor only
        GameObject root = null, plane = null, bas = null, skin = null;
        Engine.Build(() =>
        {
            root = new GameObject("BG");
            // The Background plane starts with an empty MeshFilter. ScaleBGPlane supplies the
            // 44-vertex mesh the checks read.
            plane = new GameObject("Background"); plane.AddComponent<MeshFilter>(); plane.transform.SetParent(root.transform);
            bas = new GameObject("Base"); bas.transform.localScale = new Vector3(4, 2, 1); bas.transform.SetParent(root.transform);
            root.AddComponent<ScaleBGPlane>();

            skin = new GameObject("puppet");
            // The middle vertex is NaN, to check the corrupted-vertex path.
            skin.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { vertices = new[] { new Vector3(1, 2, 0), new Vector3(float.NaN, 0, 0), new Vector3(-3, 5, 0) } };
            // There is one child per vertex. The baked-mesh component positions the children by
            // vertex index.
            for (int i = 0; i < 3; i++) new GameObject("ctrl" + i).transform.SetParent(skin.transform);
            skin.AddComponent<Puppet2D_Bakedmesh>();
        });
        Engine.Step();
        AssertStretched(plane, 4, 2);
        Assert.Equal(new Vector3(2.5f, -1.5f, -1), plane.transform.localPosition);
        bas.transform.localScale = new Vector3(6, 3, 1);
        Engine.Step();
        AssertStretched(plane, 6, 3);     // rebuilt from the original, not piled on

        Assert.Equal(new Vector3(1, 2, 0), skin.transform.GetChild(0).localPosition);
        // The NaN vertex puts its child at zero and logs the warning checked below.
        Assert.Equal(Vector3.zero, skin.transform.GetChild(1).localPosition);
        Assert.Equal(new Vector3(-3, 5, 0), skin.transform.GetChild(2).localPosition);
        Assert.Contains("Warning: vertex 1 is corrupted", Debug.logged);

        GameObject rock = new GameObject("rock");
        rock.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Rock" };
        MeshRenderer rr = Rend(rock);
        rock.transform.localScale = new Vector3(2, 3, 1); rock.transform.localRotation = Quaternion.Euler(0, 0, 90);
        RestoreMesh store = new GameObject("store").AddComponent<RestoreMesh>();
        // StoreValues reads the material, mesh name, scale and rotation from the given object into
        // the store's fields.
        store.StoreValues(rock);
        Assert.Equal(new object[] { rr.sharedMaterial, "Rock", new Vector3(2, 3, 1), Quaternion.Euler(0, 0, 90) },
                     new object[] { store.material, store.meshName, store.localScale, store.localRotation });

        new GameObject("demo").AddComponent<Demo2>();
        Engine.Step();
        // GUI.drawn collects the labels drawn during the step.
        Assert.Equal(new[] { "Hello scene 2" }, GUI.drawn);
    }

    static void AssertStretched(GameObject plane, float sx, float sy)
    {
        Vector3[] v = plane.GetComponent<MeshFilter>().sharedMesh.vertices;
        Assert.Equal(44, v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            // RIGHT and TOP hold 1-based vertex numbers, hence i + 1. Right-side vertices are
            // expected at -sx on x, top vertices at sy on y, and all others at 0.
            Assert.Equal(ScaleBGPlane.RIGHT.Contains(i + 1) ? 1 - (sx + 1) : 0, v[i].x, 4);
            Assert.Equal(ScaleBGPlane.TOP.Contains(i + 1) ? sy + 1 - 1 : 0, v[i].y, 4);
        }
    }
}
