/*
 * Exercises the AudioManager and the sound components placed in levels. The manager holds pools of
 * 2D and 3D sources, music fades and saved state, user volumes that are cubed, and voice lines
 * that duck the music. Level components start sounds from physics, particles, timers, enabling,
 * trigger zones, animation events, the player's position and footsteps. The engine steps at 50
 * frames a second, as the music fades show: a 1 s fade reaches half after 25 frames. LevelScene's
 * Story helper places the player, and the Zone helper builds trigger boxes for the zone
 * components.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelScene;

public class SoundTests : EngineTest
{
    /// <summary>
    /// The 2D pool sits on the manager's own object. The 3D pool is the child sources with a full
    /// spatial blend.
    /// </summary>
    static AudioSource[] Sources() { return AudioManager.Instance().GetComponents<AudioSource>(); }
    static AudioSource[] Sources3D() { return AudioManager.Instance().GetComponentsInChildren<AudioSource>().Where(s => s.spatialBlend == 1f).ToArray(); }
    /// <summary>
    /// Clip names of all sources playing in either pool.
    /// </summary>
    static string[] Playing() { return Sources().Concat(Sources3D()).Where(s => s.isPlaying).Select(s => s.clip.name).ToArray(); }
    /// <summary>
    /// Single fails if the clip is on no source or on more than one, so each music clip must sit on
    /// its own source.
    /// </summary>
    static AudioSource MusicOf(AudioClip c) { return Sources().Single(s => s.clip == c); }
    static AudioClip Clip(string path) { return Resources.Load<AudioClip>(path); }

    [Fact]
    public void EffectsByNamePlayFromPoolsAtUserVolume()
    {
        AudioManager am = AudioManager.Instance();
        // Effect volumes are cubed, so 0.5 gives 0.125, and a 0.8 request plays at 0.8 × 0.125 =
        // 0.1.
        am.userSoundVolume = 0.5f;
        am.Play2D("checkpointSet", 0.8f, 1.2f);
        AudioSource first = Sources()[0];
        Assert.Equal(new object[] { "checkpointSet", 0.1f, 1.2f, true }, new object[] { first.clip.name, first.volume, first.pitch, first.isPlaying });
        // Sixteen more plays wrap the round robin of sixteen sources back to the first.
        for (int i = 0; i < 16; i++) am.Play2D("level-complete");
        Assert.Equal("level-complete", first.clip.name);   // round robin came back to the first source

        // Each source gets 0.4 × 0.125 = 0.05, and all sixteen 3D sources are now busy.
        for (int i = 1; i <= 16; i++) am.Play3D("mindimage", new Vector3(i, 0, 0), 0.4f);
        am.Play3D("shatterBass", new Vector3(0, 20.5f, 0));  // beyond audible range
        am.Play3D("gravity-changed", new Vector3(0, 2, 0));   // evicts the furthest (16)
        AudioSource[] s3 = Sources3D();
        Assert.Equal(0.05f, s3[0].volume, 5);
        Assert.Equal("gravity-changed", s3[15].clip.name);
        Assert.Equal(16, s3.Count(s => s.isPlaying));
        Assert.DoesNotContain("shatterBass", Playing());

        am.Play2D("no-such-sound");
        Assert.Contains("Warning: AudioManager could not find a named clip called 'no-such-sound'.", Debug.logged);
    }

    [Fact]
    public void MusicFadesCrossesSavesAndCountsDown()
    {
        AudioManager am = AudioManager.Instance();
        AudioClip dawn = Clip("Audio/Music/Dawn"), drift = Clip("Audio/Music/Drift");
        // Fading in over 1 s, dawn reaches 0.5 after 25 frames.
        am.PlayMusic(dawn, 1f, true);
        Engine.Run(25);
        Assert.Equal(0.5f, MusicOf(dawn).volume, 3);
        am.StopMusic(1f);
        am.PlayMusic(drift, 1f);
        Engine.Run(25);
        // Dawn fades down from its 0.5 and drift fades up at the same time; after another 25
        // frames they stand at 0.25 and 0.5.
        Assert.Equal(new[] { 0.25f, 0.5f }, new[] { MusicOf(dawn).volume, MusicOf(drift).volume }.Select(v => (float)System.Math.Round(v, 3)));
        Engine.Run(50);
        Assert.False(am.IsMusicPlaying(dawn));
        Assert.Equal(1f, MusicOf(drift).volume, 3);
        // Drift has played 1.5 s (75 frames) of its 120 s.
        Assert.Equal(120f - 1.5f, am.GetMusicTimeLeft(), 2);

        // The saved clip and time are restored after another clip has been started.
        am.SaveMusic();
        float t = am.GetMusicTime();
        am.PlayMusic(dawn);
        am.PlayMusic(am.GetSavedMusic());
        am.SetMusicTime(t);
        Assert.Equal(drift, am.GetMusicClip());
        Assert.Equal(1.5f, am.GetMusicTime(), 2);

        am.StopMusic(0.5f);
        // The time left drops to zero as soon as a stop begins, even though the 0.5 s fade is
        // still running.
        Assert.Equal(0f, am.GetMusicTimeLeft());
        Engine.Run(30);
        Assert.Empty(Playing());
    }

    [Fact]
    public void VolumesAreSavedReadBackCubedAndKeptOnPlacedSources()
    {
        AudioManager am = AudioManager.Instance();
        am.userSoundVolume = 0.5f;
        am.userMusicVolume = 0.2f;
        am.userVoiceVolume = 0.4f;
        // The user volumes are stored, so a new start reads the same three values back.
        Engine.Reset();   // next start

        am = AudioManager.Instance();
        Assert.Equal(new[] { 0.5f, 0.2f, 0.4f }, new[] { am.userSoundVolume, am.userMusicVolume, am.userVoiceVolume });
        // Sound 0.5³ = 0.125 and music 0.2³ = 0.008; the voice line below plays at 0.4³ = 0.064.
        Assert.Equal(0.125f, am.AdjustSoundVolume(1f), 5);
        Assert.Equal(0.008f, am.AdjustMusicVolume(1f), 5);
        am.PlayVoice(Clip("Audio/mindimage"));
        Assert.Equal(0.064f, Sources().Single(s => s.isPlaying).volume, 5);

        AudioSource placed = null;
        Engine.Build(() =>
        {
            placed = new GameObject("waterfall").AddComponent<AudioSource>();
            placed.volume = 0.8f;
            placed.gameObject.AddComponent<SFXVolumeControl>();
        });
        // The control component scales a placed source's own volume, 0.8 × 0.125 = 0.1, and keeps
        // following the user volume, so it returns to 0.8 at 1.
        Assert.Equal(0.1f, placed.volume, 5);
        am.userSoundVolume = 1f;
        Engine.Step();
        Assert.Equal(0.8f, placed.volume, 5);
    }

    [Fact]
    public void VoiceLineDucksMusicPausesAndResumes()
    {
        AudioManager am = AudioManager.Instance();
        AudioClip music = Clip("Audio/Music/Dusk");
        am.PlayMusic(music);
        AudioClip line = VoiceOverCore.LoadVoiceFile("L_dawn_01_exit", false);
        VoiceOverCore.Play("L_dawn_01_exit", line);
        AudioSource voice = Sources().Single(s => s.clip == line);
        Assert.Equal(3f, VoiceOverCore.GetCurrentClipLength());
        Engine.Run(50);
        // While the voice line plays, the music is ducked to 0.4 after one second.
        Assert.Equal(0.4f, MusicOf(music).volume, 3);

        am.PauseVoice();
        Engine.Run(50);
        Assert.False(voice.isPlaying);
        // Pausing the voice brings the music back to full within a second.
        Assert.Equal(1f, MusicOf(music).volume, 3);
        am.ResumeVoice();
        // Resuming continues from the 1 s the line had played before the pause.
        Assert.Equal(1f, voice.time, 2);
        Engine.Run(110);
        Assert.False(voice.isPlaying);   // the 3 s line has ended

        // A scene with no voice line gives null.
        Assert.Null(VoiceOverCore.LoadVoiceFile("L_dawn_02_exit", false));
    }

    [Fact]
    public void ChapterMusicIsFoundForEveryChapterOfTheLevelCollection()
    {
        MusicContainer mc = MusicContainer.Instance();
        var chapters = Resources.Load<LevelCollectionContainer>(LevelCollectionContainer.LEVELPREFABPATH).chapters;
        // The chapter music must be found for every chapter of the collection prefab and for the
        // tutorial, and it must not match an unrelated clip.
        foreach (string name in chapters.Select(c => c.displayName).Concat(new[] { "Tutorial" }))
        {
            AudioClip clip = mc.GetMusicForChapter(name);
            Assert.True(mc.IsChapterMusic(name, clip));
            Assert.False(mc.IsChapterMusic(name, Clip("Audio/level-complete")));
        }
        Assert.Null(mc.GetMusicForChapter("Nowhere"));
        Assert.Contains("Error: Nowhere not found in MusicContainer!", Debug.logged);
    }

    [Fact]
    public void WorldSoundsPlayOnTheirEvents()
    {
        AudioManager am = AudioManager.Instance();
        GameObject box = null, sparks = null, drip = null, lamp = null;
        Engine.Build(() =>
        {
            box = new GameObject("box", typeof(AudioSource), typeof(BoxCollider2D), typeof(Rigidbody2D));
            // The box sits on the ground's top face at y 0, so at load it touches down without
            // falling.
            box.transform.position = new Vector3(3, 0.5f, 0);   // resting on the ground
            ObjectAudio oa = box.AddComponent<ObjectAudio>();
            oa.soundName = "blackwall-death";
            GameObject ground = new GameObject("EdgeColliders", typeof(BoxCollider2D));
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.transform.localScale = new Vector3(20, 1, 1);
            sparks = new GameObject("sparks", typeof(ParticleSystem));
            sparks.GetComponent<ParticleSystem>().startLifetime = 0.3f;
            sparks.AddComponent<ParticleSound>().sound2D = "shatter-level";
            drip = new GameObject("drip");
            PlayAudioFrequenced f = drip.AddComponent<PlayAudioFrequenced>();
            f.audioName = "hidden-patform-spawning";
            f.frequenceInSecs = 1;
            lamp = new GameObject("lamp");
            lamp.SetActive(false);
            lamp.AddComponent<PlayAudioOnEnable>().soundname = "introHeartbeat";
        });
        // Only the particle burst sounds during the first 10 frames; touching down at load is
        // silent.
        Engine.Run(10);   // landing at load: silent
        Assert.Equal(new[] { "shatter-level" }, Playing());
        sparks.GetComponent<ParticleSystem>().Stop();
        // The particles live 0.3 s, so after 20 frames (0.4 s) they have all died and the burst
        // sound is armed again.
        Engine.Run(20);                                                    // the burst has died out
        sparks.GetComponent<ParticleSystem>().Play();
        // Raised 0.3 above its resting height, the box falls and lands, and the thud plays from a
        // 3D source at the landing point.
        box.transform.position = new Vector3(3, 0.8f, 0);   // lifted: it falls and lands again
        lamp.SetActive(true);
        Engine.Run(30);
        // the burst re-armed after its particles died; the timer fired after 1 s
        Assert.Equal(new[] { "shatter-level", "introHeartbeat", "shatter-level", "hidden-patform-spawning" }, Sources().Take(4).Select(s => s.clip.name));
        AudioSource thud = Sources3D().Single(s => s.isPlaying);
        Assert.Equal(("blackwall-death", new Vector3(3, 0.5f, 0)), (thud.clip.name, thud.transform.position));
    }

    [Fact]
    public void TriggerZoneSoundsFollowEnterStayAndExitOfItsObject()
    {
        AudioManager.Instance();
        GameObject walker = null, crate = null;
        AudioSource[] src = new AudioSource[3];
        Engine.Build(() =>
        {
            walker = new GameObject("walker", typeof(BoxCollider2D), typeof(Rigidbody2D));
            crate = new GameObject("crate", typeof(BoxCollider2D), typeof(Rigidbody2D));
            walker.transform.position = crate.transform.position = new Vector3(-5, 0, 0);
            GameObject zone = new GameObject("zone", typeof(BoxCollider2D));
            zone.GetComponent<BoxCollider2D>().isTrigger = true;
            for (int i = 0; i < 3; i++)
            {
                src[i] = new GameObject("s" + i).AddComponent<AudioSource>();
                src[i].clip = Clip("Audio/mindimage");
                src[i].playOnAwake = false;
            }
            PlayAudioOnTrigger t = zone.AddComponent<PlayAudioOnTrigger>();
            t.triggerObject = walker.transform;
            t.onEnter = src[0]; t.onStay = src[1]; t.onExit = src[2];
            // The exit source plays at start, and each source is given a volume control component.
            t.playOnExitAtStart = true;
        });
        System.Func<bool[]> playing = () => src.Select(s => s.isPlaying).ToArray();
        Assert.Equal(new[] { false, false, true }, playing());
        Assert.All(src, s => Assert.NotNull(s.GetComponent<SFXVolumeControl>()));
        walker.transform.position = Vector3.zero;
        Engine.Step();
        // Entering the zone plays the enter source and stops the exit source; the stay source
        // starts on the following step.
        Assert.Equal(new[] { true, false, false }, playing());
        Engine.Step();
        Assert.Equal(new[] { true, true, false }, playing());
        Engine.Run(5);
        // Six frames of 0.02 s put the stay clip at 0.12 s.
        Assert.Equal(0.12f, src[1].time, 3);      // the stay clip plays on while the walker stays
        walker.transform.position = new Vector3(5, 0, 0);
        Engine.Step();
        Assert.Equal(new[] { false, false, true }, playing());
        // The crate is not the trigger object, so its entering the zone changes nothing.
        crate.transform.position = Vector3.zero;   // not the trigger object
        Engine.Run(2);
        Assert.Equal(new[] { false, false, true }, playing());
    }

    [Fact]
    public void AnimationEventsPlaySounds()
    {
        AudioManager am = AudioManager.Instance();
        AudioClip a = Clip("Audio/player_step_snow1"), b = Clip("Audio/player_step_snow2");
        GameObject door = null;
        AudioSource creak = null;
        Engine.Build(() =>
        {
            door = new GameObject("door", typeof(AudioSource));
            door.AddComponent<PlayAudioShot>().audioClips = new[] { a, b };
            creak = new GameObject("creak").AddComponent<AudioSource>();
            creak.clip = a;
            creak.playOnAwake = false;
            door.AddComponent<PlayAudioFromAnimation>().sound3D = creak;
        });
        door.SendMessage("PlaySound", "unshatter-level");
        door.SendMessage("PlayAudio");
        // Between them, the two messages play the named clip through the manager, start the 3D
        // source, and play one of the door's two clips as a one-shot.
        Assert.Equal(new[] { "unshatter-level" }, Playing());
        Assert.True(creak.isPlaying);
        Assert.Contains(door.GetComponent<AudioSource>().oneShots.Single(), new[] { a, b });
    }

    /// <summary>
    /// Builds a trigger box 4 high, centred at height 1, with the component to test attached.
    /// </summary>
    static T Zone<T>(float x, float width) where T : Component
    {
        GameObject z = new GameObject(typeof(T).Name, typeof(BoxCollider2D));
        z.transform.position = new Vector3(x, 1, 0);
        z.GetComponent<BoxCollider2D>().size = new Vector2(width, 4);
        z.GetComponent<BoxCollider2D>().isTrigger = true;
        return z.AddComponent<T>();
    }

    [Fact]
    public void MusicZonesChangeTheMusicAndLeavingAZoneRestoresIt()
    {
        AudioManager am = AudioManager.Instance();
        AudioClip dawn = Clip("Audio/Music/Dawn"), drift = Clip("Audio/Music/Drift"), dusk = Clip("Audio/Music/Dusk");
        StoryPlayer p = null;
        ChangeMusic change = null;
        Engine.Build(() =>
        {
            p = Story(0, typeof(PlayerSoundEvents));
            Zone<MusicZone>(10, 2).musicClip = drift;
            change = Zone<ChangeMusic>(20, 2);
            change.musicClip = dusk;
            change.killAfterUse = true;
        });
        am.PlayMusic(dawn, 0f, true);
        Engine.Step();
        // The zones cover x 9–11 and 19–21. Standing at 15 is outside both, so the music returns
        // to the one playing before the zone. Each step waits 60 frames (1.2 s) for the old music
        // to fade out.
        foreach (var step in new[] { (10f, drift), (15f, dawn), (20f, dusk) })
        {
            p.transform.position = new Vector3(step.Item1, 1, 0);
            Engine.Run(60);
            Assert.True(am.IsMusicPlaying(step.Item2));
            Assert.Equal(new[] { step.Item2.name }, Playing());   // the old music has faded out
        }
        // killAfterUse destroys the change zone once it has been used.
        Assert.False(change);
    }

    [Fact]
    public void AnotherBodyLeavingAMusicZoneLeavesItsMusicWhileThePlayerStays()
    {
        AudioManager am = AudioManager.Instance();
        AudioClip drift = Clip("Audio/Music/Drift");
        GameObject crate = null;
        Engine.Build(() =>
        {
            Story(10);
            Zone<MusicZone>(10, 2).musicClip = drift;
            crate = new GameObject("crate", typeof(BoxCollider2D), typeof(Rigidbody2D));
            crate.GetComponent<Rigidbody2D>().isKinematic = true;
            crate.transform.position = new Vector3(10, 1, 0);
        });
        am.PlayMusic(Clip("Audio/Music/Dawn"), 0f, true);
        Engine.Run(60);
        // The crate leaving the zone does not restore the old music while the player is still
        // inside.
        crate.transform.position = new Vector3(30, 1, 0);
        Engine.Run(60);
        Assert.Equal(new[] { "Drift" }, Playing());
    }

    [Fact]
    public void SoundByPositionPlaysWhileThePlayerRunsForwardThroughIt()
    {
        InputManager.Enable();
        InputManager.ResetSmoothing();
        AudioSource creak = null;
        Engine.Build(() =>
        {
            Story(0, typeof(PlayerSoundEvents));
            PlaySoundByPosition s = Zone<PlaySoundByPosition>(4, 4);
            creak = s.gameObject.AddComponent<AudioSource>();
            creak.clip = Clip("Audio/Music/Dawn");
            creak.playOnAwake = false;
            s.maxPos = new GameObject("max").transform;
            s.maxPos.position = new Vector3(6, 0, 0);
        });
        // Holding D runs the player right, towards the zone centred at x 4.
        Input.SetKey(KeyCode.D, true);
        Engine.Run(15);
        Assert.False(creak.isPlaying);            // not there yet
        Engine.Run(20);
        Assert.True(creak.isPlaying);
        Input.SetKey(KeyCode.D, false);
        Engine.Run(10);
        // Stopping pauses the clip; running on resumes it from the same time.
        float paused = creak.time;
        Assert.False(creak.isPlaying);
        Input.SetKey(KeyCode.D, true);
        Engine.Run(5);
        Assert.True(creak.isPlaying && creak.time > paused);
        Engine.Run(40);
        // Past maxPos at x 6 the clip stops and rewinds to zero.
        Assert.Equal((false, 0f), (creak.isPlaying, creak.time));   // beyond maxPos: stopped
    }

    [Fact]
    public void FootstepsPlayTheSurfaceClipChangeAtTheBorderAndStopOnStateEnter()
    {
        AudioManager.Instance();
        StoryPlayer p = null;
        Engine.Build(() =>
        {
            p = Story(0, typeof(PlayerSoundEvents));
            ChangePlayerSound c = Zone<ChangePlayerSound>(10, 4);
            c.newSound = PlayerSoundEvents.Stepsound.player_step_snow;
            c.newClipCount = 3;
        });
        PlayerSoundEvents ev = p.GetComponentInChildren<PlayerSoundEvents>();
        // Steps a frame, sends the step message, and returns the clip the player's source was
        // given.
        System.Func<string> step = () => { Engine.Step(); ev.SendMessage("PlayerStep"); return ev.GetComponent<AudioSource>().clip.name; };
        Assert.Equal("player_step_default1", step());
        p.transform.position = new Vector3(11, 1, 0);
        Engine.Step();
        // With newClipCount 3, any of the three snow clips can be chosen.
        Assert.Contains(step(), new[] { "player_step_snow1", "player_step_snow2", "player_step_snow3" });
        // Both 9 and 11 lie inside the zone's 8–12 width, so the clip changes where the player
        // crosses x 10, not at the box edge.
        p.transform.position = new Vector3(9, 1, 0);
        Assert.Equal("player_step_default1", step());
        Assert.True(ev.GetComponent<AudioSource>().isPlaying);
        // Entering the state stops the step sound that is playing.
        ScriptableObject.CreateInstance<StopPlayerStep>().OnStateEnter(ev.GetComponent<Animator>(), default(AnimatorStateInfo), 0);
        Assert.False(ev.GetComponent<AudioSource>().isPlaying);
    }
}
