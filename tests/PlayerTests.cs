/*
 * Drives the player-facing scripts through the stub engine. Each test starts from New(), which
 * loads an empty scene with timeScale 1, and builds its objects with Add. Trigger and hit events
 * are sent by name with SendMessage, because the stub has no physics step. Frames advances time,
 * 0.1 s per frame unless told otherwise. Key and mouse presses are queued and followed by a frame
 * so the scripts' per-frame code sees them. Only objects tagged "Player" should set the scripts
 * off, so many tests first send an untagged or "Stone"-tagged object and check that it changes
 * nothing.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static Scene;

public class PlayerTests
{
    /// <summary>
    /// The tag is the only thing that marks the player; Add gives every other object the tag
    /// "Untagged".
    /// </summary>
    static CharacterController Player() => Add<CharacterController>("Player", "Player");

    /// <summary>
    /// Enter and Exit stand in for the physics engine: they call the trigger's handler with the
    /// other object's component as the collider.
    /// </summary>
    static void Enter(Component trigger, Component other) => trigger.gameObject.SendMessage("OnTriggerEnter", other);
    static void Exit(Component trigger, Component other) => trigger.gameObject.SendMessage("OnTriggerExit", other);

    [Fact]
    public void TeleportMovesOnlyThePlayer()
    {
        New();
        var teleport = Add<Script_Teleport>("Portal");
        teleport.teleportTarget = new GameObject("Target").transform;
        teleport.teleportTarget.position = new Vector3(5, 6, 7);
        // Euler(0, 90, 0) turns +z onto +x, so the player's forward after the teleport should be
        // (1,0,0), as asserted below.
        teleport.teleportTarget.rotation = Quaternion.Euler(0, 90, 0);
        // Enters first and is untagged, so it must stay at the origin.
        var bunny = Add<CharacterController>("Bunny");
        Enter(teleport, bunny);
        var player = Player();
        Enter(teleport, player);

        Assert.Equal(new Vector3(5, 6, 7), player.transform.position);
        Assert.Equal(new Vector3(1, 0, 0), player.transform.forward);
        // The player's CharacterController is expected to be enabled again after the move.
        Assert.True(player.enabled);
        Assert.Equal(Vector3.zero, bunny.transform.position);
    }

    [Fact]
    public void PlayerRevealsTheHiddenObjectOnce()
    {
        New();
        var trigger = Add<Script_collideractivate>("Trigger");
        var collider = trigger.gameObject.AddComponent<BoxCollider>();
        trigger.hiddenObject = Switched("Hidden", false);
        // A "Stone"-tagged collider must neither reveal the object nor use up the trigger.
        Enter(trigger, Add<BoxCollider>("Stone", "Stone"));
        Assert.False(trigger.hiddenObject.activeSelf);
        Assert.True(collider.enabled);

        Enter(trigger, Player());
        Assert.True(trigger.hiddenObject.activeSelf);
        // The trigger's own collider ends disabled, so the reveal happens only once.
        Assert.False(collider.enabled);
    }

    [Fact]
    public void FogIsOffWhileThePlayerIsInside()
    {
        New();
        RenderSettings.fog = true;
        var zone = Add<Script_fogoff>("Zone");
        zone.gameObject.AddComponent<BoxCollider>();
        var player = Player();
        Enter(zone, player);
        Frames(1);
        Assert.False(RenderSettings.fog);
        Exit(zone, player);
        Assert.True(RenderSettings.fog);

        Enter(zone, player);
        // The zone's unit BoxCollider spans -0.5 to 0.5 on each axis, so z = 3 is outside it. No
        // Exit is sent; fog is expected back only after the next frame, so the zone's per-frame
        // update, not an Exit message, has to notice the player left.
        player.transform.position = new Vector3(0, 0, 3);
        Assert.False(RenderSettings.fog);
        Frames(1);
        Assert.True(RenderSettings.fog);
    }

    [Fact]
    public void EndZoneQuitsForThePlayerOnly()
    {
        New();
        int quits = 0;
        System.Action quit = () => quits++;
        // Application state is static, so the handler is removed before the assert and does not
        // leak into later tests even if the assert fails.
        Application.quitting += quit;
        var zone = Add<Script_koneczaviramekram>("End");
        Enter(zone, Add<BoxCollider>("Stone", "Stone"));
        Assert.Equal(0, quits);
        Enter(zone, Player());
        Application.quitting -= quit;
        Assert.Equal(1, quits);
    }

    [Fact]
    public void PauseMenuPausesResumesRestartsAndQuits()
    {
        Script_Pause_menu menu = null;
        // The scene is built by a setup callback rather than with New(). Restart reloads the
        // scene, which runs the callback again and points menu at a fresh instance; the checks
        // after Restart rely on this.
        int scene = SceneManager.AddScene(() =>
        {
            menu = Add<Script_Pause_menu>("Menu");
            menu.pausePanel = new GameObject("Panel");
        });
        SceneManager.LoadScene(scene);
        // After the first frame the menu is expected to start paused: panel shown, time stopped,
        // cursor free and visible.
        Frames(1);
        Assert.True(menu.pausePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);

        // Escape toggles: this press resumes and locks the cursor, and the second press pauses
        // again.
        Input.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.False(menu.pausePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Input.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.Equal(0f, Time.timeScale);
        menu.Resume();
        Assert.False(menu.pausePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        var old = menu;
        old.Pause();
        old.Restart();
        Frames(1);
        // The old menu should be destroyed by the reload, so it compares equal to null while menu
        // now names the new one.
        Assert.True(old == null);
        Assert.False(menu.pausePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        bool quit = false;
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        menu.Quit();
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    /// <summary>
    /// The press only counts once a frame runs, so every click ends with one frame.
    /// </summary>
    static void Click()
    {
        Input.PressMouseButton(0);
        Frames(1);
    }

    [Fact]
    public void DialogsShowLineByLineAndTheTriggerEnds()
    {
        New();
        var ui = Add<Script_DialogUIController>("Dialog UI");
        var panel = new GameObject("Panel");
        var text = Add<Text>("Text");
        // The fields are private serialized fields, so Scene.Set writes them by reflection, as the
        // Inspector would.
        Set(ui, "dialogPanel", panel);
        Set(ui, "textComponent", text);
        var trigger = Add<Script_Text_trigger>("Trigger");
        // The first entry plays dialog one line by line and the second plays dialog two. Nothing
        // further follows the last dialog, so the trigger is expected to deactivate after it.
        Set(trigger, "dialogs", new[]
        {
            new Script_Text_trigger.Dialog { textToDisplay = new[] { "Ahoj", "Kameny" } },
            new Script_Text_trigger.Dialog { textToDisplay = new[] { "Hvězdy" } },
        });
        // One frame has to run before the test expects the panel hidden.
        Frames(1);
        Assert.False(panel.activeSelf);

        var player = Player();
        Enter(trigger, player);
        Assert.True(panel.activeSelf);
        Assert.Equal("Ahoj", text.text);
        Click();
        Assert.Equal("Kameny", text.text);
        Click();
        // Clicking past the last line hides the panel.
        Assert.False(panel.activeSelf);

        Enter(trigger, player);
        Assert.Equal("Hvězdy", text.text);
        Assert.False(trigger.gameObject.activeSelf);

        bool finished = false;
        // ShowDialog can also be called directly; the callback runs once the last line is clicked
        // away.
        ui.ShowDialog(new[] { "Konec" }, () => finished = true);
        Assert.Equal("Konec", text.text);
        Click();
        Assert.True(finished);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void CameraDrawsIntoItsFrame()
    {
        New();
        var frame = Add<Camera>("Camera").gameObject.AddComponent<Script_kamera_scale>();
        Frames(1);
        Rect rect = frame.GetComponent<Camera>().rect;
        // The viewport leaves 0.12 on the left and right (0.12 + 0.76 = 0.88), 0.18 below and 0.14
        // above (0.18 + 0.68 = 0.86).
        Assert.Equal((0.12f, 0.18f, 0.76f, 0.68f), (rect.x, rect.y, rect.width, rect.height));
    }

    [Fact]
    public void AudioZoneFadesTheMixer()
    {
        New();
        var zone = Add<AudioZone>("Zone");
        var mixer = new AudioMixer("Mixer");
        mixer.SetFloat("Music", 0f);
        Set(zone, "mixer", mixer);
        Set(zone, "parameterName", "Music");
        Set(zone, "fadeTime", 1f);
        Frames(1);
        float Volume() { mixer.GetFloat("Music", out float v); return v; }

        var player = Player();
        Enter(zone, player);
        // The inside level is -15 and fadeTime is 1 s. After 4 frames (0.4 s) the volume is -7.5,
        // which is 0.5 s of a linear 1 s fade. So the test expects the entry to count as one 0.1 s
        // step more than the frames run. Ten steps in all reach -15 exactly.
        Frames(4);
        Assert.Equal(-7.5f, Volume(), 3);
        Frames(6);
        Assert.Equal(-15f, Volume());

        Exit(zone, player);
        Frames(2);
        // Fading back toward 0 from -15 over 1 s, 2 frames plus the entry step give 0.3 s: -15 +
        // 0.3 × 15 = -10.5.
        Assert.Equal(-10.5f, Volume(), 3);

        // A fade of no time sets its target at once, and the running fade is gone.
        Enter(zone, player);
        Set(zone, "fadeTime", 0f);
        // With fadeTime 0 the exit sets the target at once, and the ten frames below show the fade
        // begun on entry no longer moves the volume.
        Exit(zone, player);
        Assert.Equal(0f, Volume());
        Frames(10);
        Assert.Equal(0f, Volume());
    }

    /// <summary>
    /// Builds a VideoPlayer with a clip of the given length and an AudioSource with its own clip on
    /// the same object; the scripts find the sound through GetComponent.
    /// </summary>
    static VideoPlayer Screen(double length)
    {
        var video = Add<VideoPlayer>("Screen");
        video.clip = new VideoClip("clip", length);
        video.gameObject.AddComponent<AudioSource>().clip = new AudioClip("sound");
        return video;
    }

    [Fact]
    public void PlayerEntryStartsTheMediaFromTheStart()
    {
        New();
        var media = Add<Script_Collider_video_audio>("Trigger");
        var collider = media.gameObject.AddComponent<BoxCollider>();
        media.videoPlayer = Screen(10);
        media.audioSource = media.videoPlayer.GetComponent<AudioSource>();
        var player = Player();
        Enter(media, Add<BoxCollider>("Stone", "Stone"));
        Assert.False(media.videoPlayer.isPlaying);

        Enter(media, player);
        // Three 0.1 s frames of playback put the video time at 0.3.
        Frames(3);
        Assert.True(media.videoPlayer.isPlaying && media.audioSource.isPlaying);
        Assert.Equal(0.3, media.videoPlayer.time, 3);
        Assert.False(collider.enabled);
        // The collider is off and playOnlyOnce holds, so a second entry must not restart playback;
        // the time stays at 0.3.
        Enter(media, player);
        Assert.Equal(0.3, media.videoPlayer.time, 3);

        media.playOnlyOnce = false;
        // With playOnlyOnce off, each entry restarts the video and sound from time 0.
        Enter(media, player);
        Assert.Equal(0.0, media.videoPlayer.time);
        Assert.True(media.videoPlayer.isPlaying && media.audioSource.isPlaying);
    }

    [Fact]
    public void CutscenePlaysOnceAllRequiredObjectsAreActive()
    {
        New();
        var player = Add<Script_PlayerInventory>("Player", "Player");
        var throwing = player.gameObject.AddComponent<Script_Throwing>();
        var cutscene = Add<Script_Video_Player_condition>("Cutscene");
        cutscene.transform.position = new Vector3(1, 2, 3);
        cutscene.playerRoot = player.gameObject;
        cutscene.videoPlayer = Screen(100);
        cutscene.videoUI = new GameObject("Video UI");
        cutscene.cutscene.video = new VideoClip("cutscene", 1);
        cutscene.cutscene.audio = new AudioClip("cutscene sound");
        var key = Switched("Key", false);
        cutscene.requiredObjects.Add(key);
        cutscene.objectsToDisableAfterVideo.Add(Switched("Old", true));
        cutscene.objectsToEnableAfterVideo.Add(Switched("New", false));
        cutscene.objectToSpawnAfterCutscene = Prefab("Spawned");
        // Key is in requiredObjects and still inactive, so three frames must start nothing.
        Frames(3);
        Assert.False(cutscene.videoUI.activeSelf);
        Assert.False(cutscene.videoPlayer.isPlaying);

        key.SetActive(true);
        // One frame after the last required object turns active, the player's scripts are
        // disabled. The cutscene clip and sound also replace those already on the screen.
        Frames(1);
        Assert.False(player.enabled || throwing.enabled);
        Assert.True(cutscene.videoUI.activeSelf);
        Assert.Equal("cutscene", cutscene.videoPlayer.clip.name);
        Assert.True(cutscene.videoPlayer.isPlaying);
        var audio = cutscene.videoPlayer.GetComponent<AudioSource>();
        Assert.Equal("cutscene sound", audio.clip.name);
        Assert.True(audio.isPlaying);

        // The cutscene clip has length 1 and ten frames take 1 s, so it has ended. The lists are
        // applied, and the prefab is spawned at the cutscene's own position (1,2,3). The trigger
        // deactivates and the player's scripts are enabled again.
        Frames(10);
        Assert.False(cutscene.videoUI.activeSelf);
        Assert.False(audio.isPlaying);
        Assert.False(cutscene.objectsToDisableAfterVideo[0].activeSelf);
        Assert.True(cutscene.objectsToEnableAfterVideo[0].activeSelf);
        Assert.Equal(new Vector3(1, 2, 3), GameObject.FindGameObjectWithTag("Spawned").transform.position);
        Assert.False(cutscene.gameObject.activeSelf);
        Assert.True(player.enabled && throwing.enabled);

        // Without a player root it plays all the same.
        cutscene = Add<Script_Video_Player_condition>("Cutscene 2");
        cutscene.videoPlayer = Screen(100);
        Frames(1);
        Assert.True(cutscene.videoPlayer.isPlaying);
    }

    [Fact]
    public void MonologueAdvancesWithEAndFreesThePlayer()
    {
        New();
        var player = Add<Script_PlayerInventory>("Player", "Player");
        var talk = Add<Script_monolog_video_talk>("Monologue");
        talk.playerRoot = player.gameObject;
        talk.videoPlayer = Screen(100);
        talk.cutscene.video = new VideoClip("talk", 1);
        talk.cutscene.audio = new AudioClip("voice");
        talk.dialogueText = Add<Text>("Text");
        talk.dialogueLines = new[] { "Jedna", "Dvě" };
        talk.requiredObjects.Add(Switched("Key", true));
        talk.objectsToDisableAfterVideo.Add(Switched("Old", true));
        talk.objectsToEnableAfterVideo.Add(Switched("New", false));
        talk.objectToSpawnAfterCutscene = Prefab("Spawned");
        var audio = talk.videoPlayer.GetComponent<AudioSource>();
        // Twenty frames are 2 s, longer than the 1-length clip. The talk is still playing because
        // it loops until the lines run out.
        Frames(20);
        Assert.False(player.enabled);
        Assert.True(talk.videoPlayer.isLooping && talk.videoPlayer.isPlaying && audio.isPlaying);
        Assert.Equal("Jedna", talk.dialogueText.text);

        Input.PressKey(KeyCode.E);
        Frames(1);
        Assert.Equal("Dvě", talk.dialogueText.text);
        // E on the last line ends the talk: playback stops, the lists are applied, the prefab
        // spawns, the player is freed and the text is hidden.
        Input.PressKey(KeyCode.E);
        Frames(1);
        Assert.False(talk.videoPlayer.isPlaying || audio.isPlaying);
        Assert.False(talk.objectsToDisableAfterVideo[0].activeSelf);
        Assert.True(talk.objectsToEnableAfterVideo[0].activeSelf);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Spawned"));
        Assert.True(player.enabled);
        Assert.False(talk.dialogueText.gameObject.activeSelf);

        // Without a player root it plays all the same.
        talk = Add<Script_monolog_video_talk>("Monologue 2");
        talk.videoPlayer = Screen(100);
        talk.dialogueText = Add<Text>("Text 2");
        talk.dialogueLines = new[] { "Tři" };
        Frames(1);
        Assert.True(talk.videoPlayer.isPlaying);
        Assert.Equal("Tři", talk.dialogueText.text);
    }

    [Fact]
    public void MusicFollowsTheActiveObjectsOnceAFadeEnds()
    {
        New();
        var music = Add<Script_bunny_music>("Music");
        music.sourceA = music.gameObject.AddComponent<AudioSource>();
        music.sourceB = music.gameObject.AddComponent<AudioSource>();
        music.fadeDuration = 1f;
        // Four tracked objects but three clips. The test only pins the cases of one and two active
        // objects.
        music.musicLevels = new[] { new AudioClip("one"), new AudioClip("two"), new AudioClip("three") };
        music.trackedObjects = new[] { Switched("1", true), Switched("2", false), Switched("3", false), Switched("4", false) };
        // Half a second into a 1 s fade, "one" is on sourceB and both sources sit near half
        // volume, so the fade is a crossfade between the two sources.
        Frames(5);
        Assert.Equal("one", music.sourceB.clip.name);
        Assert.InRange(music.sourceB.volume, 0.4f, 0.6f);
        Assert.InRange(music.sourceA.volume, 0.4f, 0.6f);

        // The second bunny comes while the first fade runs.
        music.trackedObjects[1].SetActive(true);
        // The change comes while the first fade runs, yet 3 s later "two" plays at full volume on
        // the other source, sourceA, and sourceB is stopped. So the change is taken up once the
        // running fade ends, not dropped.
        Frames(30);
        Assert.Equal("two", music.sourceA.clip.name);
        Assert.True(music.sourceA.isPlaying);
        Assert.Equal(1f, music.sourceA.volume);
        Assert.False(music.sourceB.isPlaying);

        // Turning every object off for 1 s and back on for 1 s must leave "two" on sourceA with
        // sourceB silent.
        foreach (var o in music.trackedObjects) o.SetActive(false);
        Frames(10);
        foreach (var o in music.trackedObjects) o.SetActive(true);
        Frames(10);
        Assert.Equal("two", music.sourceA.clip.name);
        Assert.False(music.sourceB.isPlaying);
    }
}
