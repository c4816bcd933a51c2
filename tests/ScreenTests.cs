/*
 * Exercises the game's UI and screen-flow components through simulated input and frames: settings
 * and saved prefs, localization, dialog, toasts, pause and back handling, cheats, zoom, small UI
 * helpers, splash and level loading, and platform-dependent layout. Each test builds only the
 * objects a component looks up, often by name or tag, with helpers such as Ui, Fsm, Player and
 * Input0. It then drives input through Key, Button or the Input setters and advances frames. The
 * constructor clears static game state between tests. FSMs made by Fsm turn every listed global
 * event into a state, so a test reads ActiveStateName to learn the last event sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using I2.Loc;
using MP.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using IT = PlayerInput.EInputType;
using DT = MobileDialogController.DisplayType;

public class ScreenTests : EngineTest
{
    /// <summary>
    /// Binding flags that reach both public and private static members of game classes.
    /// </summary>
    const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    public ScreenTests()
    {
        // The game's own statics outlive Engine.Reset; a fresh program starts without them.
        var toasts = typeof(Toast).GetField("pendingToasts", Static).GetValue(null);
        toasts.GetType().GetMethod("Clear").Invoke(toasts, null);
        // Both back-button handlers keep a static instance, and nulling it keeps a previous test's
        // handler out of this one.
        foreach (var t in new[] { typeof(BackButtonHandler), typeof(BackButtonOnLevel) }) t.GetField("instance", Static).SetValue(null, null);
        InputFocus.Stack.Clear();
        DebugShortcuts.DebugModeEnabled = false;
        // Every test starts in pointer mode, and Joystick switches to joystick mode where a test
        // needs it.
        PlayerInput.SetControlType(PlayerInput.EControlType.Pointer);
    }

    static FsmVariables Globals => PlayMakerGlobals.Instance.Variables;
    static void Joystick() => PlayerInput.SetControlType(PlayerInput.EControlType.Joystick);
    /// <summary>
    /// Mobile(true) reports Android and Mobile(false) a Windows player, passing the same flag
    /// along.
    /// </summary>
    static void Mobile(bool m) => Application.SetPlatform(m ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer, m);
    static GameObject On(GameObject g) { g.SetActive(true); return g; }
    static GameObject Obj(string name, Transform parent = null, params Type[] types) => On(Make(name, parent, types));
    static T C<T>(GameObject g) => g.GetComponent<T>();
    /// <summary>
    /// At 1000 samples per second with seconds × 1000 samples, the clip lasts exactly the given
    /// time. Clip("tick", 0.1f) holds 100 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    static void Frames(float seconds) => Engine.RunSeconds(seconds);
    /// <summary>
    /// A press spans one frame held and one released, so components acting on down or up each see
    /// their transition.
    /// </summary>
    static void Key(KeyCode k) { Input.SetKey(k, true); Engine.RunFrame(); Input.SetKey(k, false); Engine.RunFrame(); }
    static void Button(string b) { Input.SetButton(b, true); Engine.RunFrame(); Input.SetButton(b, false); Engine.RunFrame(); }
    /// <summary>
    /// Fails the test if the parameter is not exposed, otherwise returns its value in decibels.
    /// </summary>
    static float Mixer(AudioMixer m, string p) { Assert.True(m.GetFloat(p, out var v)); return v; }

    /// <summary>
    /// Both exposed volumes start at 0 dB.
    /// </summary>
    static AudioMixer NewMixer() { var m = new AudioMixer(); m.Expose("MusicVolume", 0); m.Expose("SfxVolume", 0); return m; }
    static AudioSource[] Sources(string name) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.name == name).ToArray();
    static SoundSettings Sound(AudioMixer m, AudioClip highlight = null)
    {
        var g = Make("SoundSettings", null, typeof(SoundSettings));
        var s = C<SoundSettings>(g);
        Engine.SetField(s, "master", m);
        // All three groups sit on the same mixer. Components that spawn sounds are expected to
        // route them through its SfxMixer.
        foreach (var n in new[] { "music", "sfx", "voice" }) Engine.SetField(s, n, new AudioMixerGroup(m, n));
        s.ButtonHighlightClip = highlight;
        On(g);
        return s;
    }
    static EventSystem Events() => C<EventSystem>(Obj("EventSystem", null, typeof(EventSystem)));
    static Transform Canvas() => Obj("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).transform;
    /// <summary>A UI element centred on screen point (x, y) of a 1920x1080 root canvas.</summary>
    static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, params Type[] types)
    {
        var g = Make(name, parent, typeof(RectTransform));
        var rt = C<RectTransform>(g);
        // Ui(…, 960, 100, …) gives the anchored position (0, −440), the bottom-centre point where
        // the dialog test clicks.
        rt.sizeDelta = new Vector2(w, h); rt.anchoredPosition = new Vector2(x - 960, y - 540);
        foreach (var t in types) g.AddComponent(t);
        return On(g);
    }
    static PlayMakerFSM Fsm(GameObject g, string name, bool enabled = true, params string[] transitions)
    {
        var f = g.AddComponent<PlayMakerFSM>();
        f.FsmName = name; f.enabled = enabled;
        f.Fsm.AddState("Idle"); f.Fsm.StartState = "Idle";
        // Each transition name becomes both a state and a global event leading to it, so Idle
        // means no event has arrived yet.
        foreach (var e in transitions) { f.Fsm.AddState(e); f.Fsm.AddGlobalTransition(e, e); }
        return f;
    }
    /// <summary>The hero as the level holds it (helpers, "Go or Throw" FSM, PlayerInput), and the main camera.</summary>
    static GameObject MainCamera() { var cam = Make("Main Camera", null, typeof(Camera)); cam.tag = "MainCamera"; return On(cam); }
    static PlayerInput Player()
    {
        MainCamera();
        var p = Make("Player");
        p.tag = "Player";
        // These names, the Go or Throw FSM and the hit-point component are what the player and
        // menu code look up. The level back button checks the FSM's enabled flag.
        foreach (var n in new[] { "HeroR", "Helpers", "LightRed" }) On(Make(n, p.transform));
        C<Transform>(p).Find("HeroR").gameObject.AddComponent<Animator>();
        foreach (var n in new[] { "Ray", "ThrowEnd", "ThrowDirection" }) On(Make(n, p.transform.Find("Helpers")));
        Fsm(p, "Go or Throw");
        p.AddComponent<Pathfinding.RichAIHitPoint>(); p.AddComponent<Animator>();
        var pi = p.AddComponent<PlayerInput>();
        On(p);
        return pi;
    }
    static void Input0(params (InputAction a, string b)[] map)
    {
        var g = Make("GameInput", null, typeof(GameInput));
        // Each action maps to a single button name. With no arguments, the map is empty.
        Engine.SetField(C<GameInput>(g), "ActionMap", map.Select(m => new GameInput.ActionMapping { Action = m.a, Buttons = new[] { m.b } }).ToArray());
        On(g);
        Engine.RunFrames(3);
    }

    // ---- U1 settings ----

    [Fact]
    public void U1_SettingsMenu_ShowsSavedValues_SavesChangesInDecibels_AndChainsNavigation()
    {
        AudioMixer mixer = NewMixer(), musicMixer = NewMixer();
        // Music is saved already in decibels, and the menu is expected to show it again as the
        // fraction 0.3. SFX_VOLUME is left unsaved so that its default shows.
        PlayerPrefs.SetFloat("MUSIC_VOLUME", SettingsMenu.GetDecibelVolume(0.3f));
        PlayerPrefs.SetInt("QUALITY_INDEX", 1);
        PlayerPrefs.SetInt("PLAYER_INPUT_TYPE", (int)IT.MouseTwoButtons);
        var es = Events();
        var g = Make("Settings", null, typeof(RectTransform), typeof(SettingsMenu), typeof(AudioSource));
        Slider S(string n, float max) { var sl = C<Slider>(Make(n, g.transform, typeof(Slider))); sl.wholeNumbers = true; sl.maxValue = max; On(sl.gameObject); return sl; }
        // Ranges are music 0..10, sfx 0..20, quality 0..2, plus two binary input sliders.
        var sliders = new[] { S("Music", 10), S("Sfx", 20), S("Quality", 2), S("Input", 1), S("Joystick", 1) };
        var menu = C<SettingsMenu>(g);
        (menu.MusicSlider, menu.SfxSlider, menu.QualitySlider, menu.InputSlider, menu.JoystickInputSlider) = (sliders[0], sliders[1], sliders[2], sliders[3], sliders[4]);
        menu.MusicMixer = new AudioMixerGroup(musicMixer, "Music"); menu.SfxMixer = new AudioMixerGroup(mixer, "Sfx");
        menu.AudioSource = C<AudioSource>(g); menu.SliderSound = Clip("tick", 0.1f);
        On(g);
        Engine.RunFrame();

        // saved 0.3 on 0..10 and default 0.6 on 0..20, quality 1, right mouse, default (left) joystick
        Assert.Equal(new[] { 3f, 12f, 1f, 1f, 1f }, sliders.Select(x => x.value));
        // Loading saved values onto the sliders plays no tick.
        Assert.Empty(menu.AudioSource.playedOneShots);

        // Sfx 10 of 20 is 0.5, which the mixer gets as 20·log10(0.5) ≈ −6.0206 dB. The same
        // decibel value is saved under SFX_VOLUME, and the change plays exactly one tick.
        sliders[1].value = 10;
        Assert.Equal(-6.0206f, Mixer(mixer, "SfxVolume"), 3);
        Assert.Equal(Mixer(mixer, "SfxVolume"), PlayerPrefs.GetFloat("SFX_VOLUME"));
        Assert.Single(menu.AudioSource.playedOneShots);
        sliders[0].value = 0;
        // Music at 0 hits the −144 dB floor instead of taking a logarithm of zero.
        Assert.Equal(-144f, Mixer(musicMixer, "MusicVolume"));
        // Slider value 0 selects MouseDrag for the input type and JoystickTwoStick for the
        // joystick type.
        sliders[2].value = 0; sliders[3].value = 0; sliders[4].value = 0;
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, PlayerPrefs.GetInt("QUALITY_INDEX"));
        Assert.Equal((int)IT.MouseDrag, PlayerPrefs.GetInt("PLAYER_INPUT_TYPE"));
        Assert.Equal((int)IT.JoystickTwoStick, PlayerPrefs.GetInt("JOYSTICK_INPUT_TYPE"));

        // up/down follow the hierarchy and stop at both ends
        void Nav(float v) { Input.SetAxis("Vertical", v); Engine.RunFrame(); Input.SetAxis("Vertical", 0); Engine.RunFrame(); }
        es.SetSelectedGameObject(sliders[0].gameObject);
        // Up from the first slider keeps it selected. Five downs end on the fifth, and one up
        // returns to the fourth.
        Nav(1);
        Assert.Same(sliders[0].gameObject, es.currentSelectedGameObject);
        for (int i = 0; i < 5; i++) Nav(-1);
        Assert.Same(sliders[4].gameObject, es.currentSelectedGameObject);
        Nav(1);
        Assert.Same(sliders[3].gameObject, es.currentSelectedGameObject);

        // closing the menu writes the prefs; the next start reads them back
        g.SetActive(false);
        // This 1f is never saved. Reassigning FilePath is expected to reload the stored prefs,
        // bringing back −6.0206.
        PlayerPrefs.SetFloat("SFX_VOLUME", 1f);
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Assert.Equal(-6.0206f, PlayerPrefs.GetFloat("SFX_VOLUME"), 3);
    }

    [Fact]
    public void U1_Loaders_ApplySavedMixerAndPlatformQuality_LowerQualityThickensWires_SoundSettingsStaysSingle()
    {
        // The loader is expected to pick quality level 1 (Medium) for the mobile platform and save
        // it.
        Mobile(true);
        // A saved music value reaches the mixer unchanged. Sfx, never saved, gets the decibel
        // value of the 0.6 default.
        PlayerPrefs.SetFloat("MUSIC_VOLUME", -10f);
        var mixer = NewMixer();
        var sound = Sound(mixer);
        var g = Make("Loader", null, typeof(LoadAudioMixerSettings), typeof(LoadQualitySettings));
        (C<LoadAudioMixerSettings>(g).MusicMixer, C<LoadAudioMixerSettings>(g).SfxMixer) = (sound.MusicMixer, sound.SfxMixer);
        On(g);
        Engine.RunFrame();
        Assert.Equal(-10f, Mixer(mixer, "MusicVolume"));
        Assert.Equal(SettingsMenu.GetDecibelVolume(0.6f), Mixer(mixer, "SfxVolume"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(1, PlayerPrefs.GetInt("QUALITY_INDEX"));
        Assert.Equal(QualityType.Medium, Quality.GetCurrentQuality());

        var wires = Make("Wires", null, typeof(WireQualityAdjustment));
        var line = C<ElectricityLine3D>(Obj("Line", wires.transform, typeof(ElectricityLine3D)));
        var offLine = C<ElectricityLine3DInDarkness>(Obj("LineOff", wires.transform, typeof(ElectricityLine3DInDarkness)));
        var plain = C<LineRenderer>(Obj("PlainOff", wires.transform, typeof(LineRenderer)));
        // Both electric lines start at width 0.1. At this quality the test expects 0.3 for the lit
        // line, 0.21 for the one in darkness, and a 0.168 start width for a plain LineRenderer
        // under the same parent.
        line.width = offLine.width = 0.1f;
        On(wires);
        Engine.RunFrame();
        Assert.Equal(0.3f, line.width, 4);
        Assert.Equal(0.21f, offLine.width, 4);
        Assert.Equal(0.168f, plain.startWidth, 4);

        var copy = Obj("SoundSettings2", null, typeof(SoundSettings), typeof(AudioSource));
        Engine.RunFrame();
        // Unity's bool conversion is false for a destroyed object, so the second SoundSettings
        // removed itself within a frame and the first stays Instance.
        Assert.False(copy);
        Assert.Same(sound, SoundSettings.Instance);
    }

    // ---- U2 localization ----

    [Fact]
    public void U2_SavedLanguage_AndHintsChosenByPlatformAndInputType()
    {
        // The header row names the languages. The quoted "Left, right" cell checks that a comma
        // inside quotes stays part of the text.
        LocalizationManager.LoadCSV("Key,English,Polish\nDesk,Click,Kliknij\nTouch,Tap,Dotknij\nDrag,Drag,Przeciagnij\nTwo,\"Left, right\",\"Lewy, prawy\"\nOne,One stick,Jedna galka\n");
        // The Language component is expected to apply this saved choice on its first frame.
        PlayerPrefs.SetString("I2 Language", "Polish");
        Obj("Language", null, typeof(Language));
        Engine.RunFrame();
        Assert.Equal("Polish", LocalizationManager.CurrentLanguage);

        Mobile(true);
        var byPlatform = Make("Label", null, typeof(Text), typeof(TextMeshProUGUI), typeof(LocalizeByPlatform));
        // On mobile the touch term wins, and both the legacy Text and the TextMeshPro label on the
        // object receive it once enabled.
        foreach (var (f, t) in new[] { ("standaloneTerm", "Desk"), ("touchDeviceTerm", "Touch") }) Engine.SetField(C<LocalizeByPlatform>(byPlatform), f, t);
        On(byPlatform);
        Assert.Equal("Dotknij", C<Text>(byPlatform).text);
        Assert.Equal("Dotknij", C<TextMeshProUGUI>(byPlatform).text);

        Mobile(false);
        var hint = Make("Hint", null, typeof(Text), typeof(LocalizeBasedOnInputType));
        foreach (var (f, t) in new[] { ("mouseDragTerm", "Drag"), ("mouseTwoButtonsTerm", "Two"), ("joystickOneStickTerm", "One"), ("joystickTwoStickTerm", "Two") })
            Engine.SetField(C<LocalizeBasedOnInputType>(hint), f, t);
        // MouseTwoButtons selects the Two term. After switching to joystick, toggling the object
        // re-enables the component, and the default joystick type yields the one-stick term.
        PlayerPrefs.SetInt("PLAYER_INPUT_TYPE", (int)IT.MouseTwoButtons);
        On(hint);
        Assert.Equal("Lewy, prawy", C<Text>(hint).text);
        Joystick();
        hint.SetActive(false); hint.SetActive(true);
        Assert.Equal("Jedna galka", C<Text>(hint).text);
    }

    // ---- U3 dialog ----

    [Fact]
    public void U3_MobileDialog_AlternatesSlots_ReplacesAndAppends_WaitsForEachContinueClick()
    {
        LocalizationManager.LoadCSV("Key,English\nVin,Vincent\nBot,Robot\nl1,Hello\nl2,Again\nl3,Beep\nl4,Boop\n");
        // The listener's state records which dialog event arrived last: Click2ContinueOn,
        // Click2ContinueOff or After.
        var listener = Fsm(Obj("Listener"), "Dialog", true, "Click2ContinueOn", "Click2ContinueOff", "After");
        Events();
        var canvas = Canvas();
        var cont = C<Button>(Ui("Continue", canvas, 960, 100, 300, 100, typeof(Image), typeof(Button)));
        var g = Make("Dialog", canvas, typeof(AudioSource), typeof(MobileDialogController));
        var content = C<MobileDialogContent>(Obj("Content", g.transform, typeof(MobileDialogContent)));
        Text T(string n) => C<Text>(Ui(n, content.transform, 960, 900, 400, 100, typeof(Text)));
        (content.Hero1NameText, content.Hero2NameText, content.Hero1Text, content.Hero2Text) = (T("N1"), T("N2"), T("T1"), T("T2"));
        content.ClickSound = Clip("click", 0.1f);
        var dc = C<MobileDialogController>(g);
        Engine.SetField(dc, "parameters", new MobileDialogController.Parameters { Hero1Name = "Vin", Hero1Color = Color.red, Hero2Name = "Bot", Hero2Color = Color.blue, ClickToContinueButton = cont });
        // In order, l1 starts slot one, l2 appends to it on a new line, l3 moves to slot two, and
        // l4 replaces slot two's text. Every point has a half-second voice clip.
        Engine.SetField(dc, "dialog", new[] { ("l1", DT.Next), ("l2", DT.AppendToPrevious), ("l3", DT.Next), ("l4", DT.ReplacePrevious) }
            .Select(p => new MobileDialogController.DialogPoint { Text = p.Item1, VoiceOver = Clip("vo", 0.5f), DisplayAs = p.Item2 }).ToList());
        On(g);
        // Content stays hidden until StartDialog.
        Assert.False(content.gameObject.activeSelf);

        dc.StartDialog();
        Assert.True(content.gameObject.activeSelf);
        // Both names are localized from their keys, and the second speaker's name takes
        // Hero2Color.
        Assert.Equal(("Vincent", "Robot", Color.blue), (content.Hero1NameText.text, content.Hero2NameText.text, content.Hero2NameText.color));
        void Click() { Input.SetMousePosition(new Vector3(960, 100)); Input.SetMouseButton(0, true); Engine.RunFrame(); Input.SetMouseButton(0, false); Engine.RunFrame(); }
        (bool, bool, string, string) Shown() => (content.Hero1Text.gameObject.activeSelf, content.Hero2Text.gameObject.activeSelf, content.Hero1Text.text, content.Hero2Text.text);

        Assert.Equal((true, false, "Hello", ""), Shown());
        // Continue is not offered 0.5 s in but is by 1.2 s. Two more seconds without a click leave
        // the text as it was, so the dialog waits for input.
        Frames(0.5f);
        Assert.Equal("Idle", listener.ActiveStateName);
        Frames(0.7f);
        Assert.Equal("Click2ContinueOn", listener.ActiveStateName);
        Frames(2f);
        Assert.Equal((true, false, "Hello", ""), Shown());
        // Each click turns continue off and advances one point: append, move to slot two, replace.
        Click();
        Assert.Equal("Click2ContinueOff", listener.ActiveStateName);
        Assert.Equal((true, false, "Hello\nAgain", ""), Shown());
        Click();
        Assert.Equal((true, true, "Hello\nAgain", "Beep"), Shown());
        Click();
        Assert.Equal((true, true, "Hello\nAgain", "Boop"), Shown());
        // Four one-shots have played by now, and only one voiceOver source exists.
        Assert.Equal(4, C<AudioSource>(g).playedOneShots.Count);
        Assert.Single(Sources("voiceOver"));
        // The last click hides the content, sends After and removes the voice-over source.
        Click();
        Assert.False(content.gameObject.activeSelf);
        Assert.Equal("After", listener.ActiveStateName);
        Assert.Empty(Sources("voiceOver"));
    }

    // ---- U4 toasts ----

    [Fact]
    public void U4_Toasts_ShowOneAtATime_DrawnInOnGUI_RepeatExtendsTheCurrentOne()
    {
        // GUI.drawnThisFrame lists what OnGUI drew in the last frame.
        string[] Drawn() => GUI.drawnThisFrame.Select(d => d.text).ToArray();
        Toast.MakeToast("First");
        // The anchor changes only around the second call, yet the second toast later shows in the
        // top half, so each toast keeps the anchor set when it was made.
        Toast.Anchor = Toast.ToastAnchor.MiddleTop;
        try { Toast.MakeToast("Second"); }
        finally { Toast.Anchor = Toast.ToastAnchor.MiddleBottom; }
        Engine.RunFrame();
        Assert.Equal(new[] { "First" }, Drawn());
        // GUI y grows downward, so a y between half and full height puts the first toast in the
        // bottom half.
        Assert.InRange(GUI.drawnThisFrame[0].rect.y, Screen.height / 2, Screen.height);
        Frames(2f);
        // Repeating the toast now on screen extends it instead of queueing another. At 3.5 s First
        // still shows, by 5 s Second has replaced it, and 3 s later nothing is drawn and the Toast
        // Message object is gone.
        Toast.MakeToast("First");
        Frames(1.5f);
        Assert.Equal(new[] { "First" }, Drawn());
        Frames(1.5f);
        Assert.Equal(new[] { "Second" }, Drawn());
        Assert.InRange(GUI.drawnThisFrame[0].rect.y, 0, Screen.height / 2);
        Frames(3f);
        Assert.Empty(Drawn());
        Assert.Null(GameObject.Find("Toast Message"));
    }

    // ---- U5 pause and back ----

    [Fact]
    public void U5_MenuPanel_PausesGameAndSceneAudio_ResumeButtonRestoresSpeed_HideStartsFadeOut()
    {
        // Only audio under the Scene object is expected to pause, while the music source outside
        // it keeps playing.
        var scene = Obj("Scene");
        var ambience = Make("Ambience", scene.transform, typeof(AudioSource));
        C<AudioSource>(ambience).clip = Clip("wind", 30); C<AudioSource>(ambience).loop = true;
        On(ambience);
        var music = C<AudioSource>(Obj("Music", null, typeof(AudioSource)));
        music.clip = Clip("song", 30); music.Play();
        var ctr = Make("Controllers", null, typeof(TimeController));
        ctr.tag = "Controllers"; On(ctr);
        var panel = Make("PausePanel", null, typeof(MenuPanel));
        // Both fade FSMs start disabled for MenuPanel to enable.
        Fsm(panel, "FadeIn", false); var fadeOut = Fsm(panel, "FadeOut", false);
        var resume = C<Button>(Obj("ResumeButton", panel.transform, typeof(Button)));
        Engine.RunFrame();

        On(panel);
        Engine.RunFrame();
        Assert.True(TimeController.Instance.IsPause);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(C<AudioSource>(ambience).isPlaying);
        Assert.True(music.isPlaying);
        // A speed set while paused is kept, but time stays stopped until Resume applies the 2×.
        TimeController.Instance.SetSpeedMultiplier(2f);
        Assert.Equal(0f, Time.timeScale);

        resume.onClick.Invoke();
        Assert.Equal(2f, Time.timeScale);
        Assert.True(C<AudioSource>(ambience).isPlaying);

        // Hiding only enables FadeOut and leaves the panel active for the fade.
        C<MenuPanel>(panel).ShowPanel(false);
        Assert.True(fadeOut.enabled);
        Assert.True(panel.activeSelf);
        // Deactivating the panel after pausing again restores the kept 2× speed, so disabling it
        // ends the pause.
        TimeController.Instance.SetPause(true);
        panel.SetActive(false);
        Assert.Equal(2f, Time.timeScale);

        var free = Make("FreePanel", null, typeof(MenuPanel));
        // With PauseGame off, neither the panel nor its Menu button changes the time scale.
        C<MenuPanel>(free).PauseGame = false;
        var menu = C<Button>(Obj("MenuButton", free.transform, typeof(Button)));
        On(free);
        Engine.RunFrame();
        menu.onClick.Invoke();
        Assert.Equal(2f, Time.timeScale);
    }

    [Fact]
    public void U5_BackButton_GoesToTheTopFocus_JoystickSelectionIsRestored_EscapeActivatesObject()
    {
        Joystick();
        var es = Events();
        var backs = new List<string>();
        (GameObject g, GameObject target) Menu(string n)
        {
            var g = Make(n, null, typeof(InputFocus));
            var target = Obj(n + "Button", g.transform, typeof(Button));
            var f = C<InputFocus>(g);
            f.TargetSelectable = C<Button>(target);
            // Each menu is an InputFocus whose target is its button and whose desktop back action
            // records its name.
            f.BackPressedActions.BackPressedOnDesktop.AddListener(() => backs.Add(n));
            return (g, target);
        }
        var a = Menu("A"); var b = Menu("B");
        var hidden = Make("Hidden");
        // A separate BackButtonActivateObject also reacts to Escape.
        C<BackButtonActivateObject>(Obj("Activator", null, typeof(BackButtonActivateObject))).ActivateObject = hidden;

        On(a.g);
        // Enabling a focus in joystick mode selects its target.
        Assert.Same(a.target, es.currentSelectedGameObject);
        // Escape goes to A, the top focus, and also activates Hidden.
        Key(KeyCode.Escape);
        Assert.True(hidden.activeSelf);
        On(b.g);
        Assert.Same(b.target, es.currentSelectedGameObject);
        // Fire2 works as back for B. Deactivating B pops it and restores A's selection.
        Button("Fire2");
        b.g.SetActive(false);
        Assert.Same(a.target, es.currentSelectedGameObject);
        Key(KeyCode.Escape);
        Assert.Equal(new[] { "A", "B", "A" }, backs);
        // Only A is left on the focus stack after B closed.
        Assert.Single(InputFocus.Stack);
        a.g.SetActive(false);
        // With no focus left, Escape records nothing and no selection remains.
        Key(KeyCode.Escape);
        Assert.Equal(3, backs.Count);
        Assert.Null(es.currentSelectedGameObject);
    }

    [Fact]
    public void U5_BackButtonOnLevel_OpensMenuWithSound_ThenFadesItOut()
    {
        var player = Player();
        var goOrThrow = C<PlayMakerFSM>(player.gameObject);
        var game = Obj("Game");
        // The level back button is expected to find Game/CanvasMainCamera/Menus/MenuScreen and the
        // Menu/MenuButton/TextMenuButton path built next.
        var menus = Obj("Menus", Obj("CanvasMainCamera", game.transform).transform);
        var screen = Make("MenuScreen", menus.transform);
        var fadeIn = Fsm(screen, "FadeIn", false); var fadeOut = Fsm(screen, "FadeOut", false);
        Obj("TextMenuButton", Obj("MenuButton", Obj("Menu", game.transform.Find("CanvasMainCamera")).transform).transform, typeof(Button));
        var g = Make("Back", null, typeof(BackButtonOnLevel), typeof(AudioSource));
        var back = C<BackButtonOnLevel>(g);
        (back.AudioSource, back.AudioClipShow, back.AudioClipHide) = (C<AudioSource>(g), Clip("show", 0.2f), Clip("hide", 0.2f));
        On(g);
        Engine.RunFrame();

        // Escape is ignored while the Go or Throw FSM is disabled.
        goOrThrow.enabled = false;
        Key(KeyCode.Escape);
        Assert.False(screen.activeSelf);
        goOrThrow.enabled = true;
        // With it enabled, Escape activates MenuScreen, enables FadeIn, disables Go or Throw and
        // plays show once. A second Escape enables FadeOut and plays hide.
        Key(KeyCode.Escape);
        Assert.True(screen.activeSelf);
        Assert.True(fadeIn.enabled);
        Assert.False(goOrThrow.enabled);
        Assert.Equal("show", back.AudioSource.playedOneShots.Single().name);
        Key(KeyCode.Escape);
        Assert.True(fadeOut.enabled);
        Assert.Equal(new[] { "show", "hide" }, back.AudioSource.playedOneShots.Select(c => c.name));
    }

    [Fact]
    public void U5_Bag_OpensFromInventoryButtonOnMainCanvas_ClosesAnExtraPanel()
    {
        Joystick();
        Sound(NewMixer());
        Events();
        Input0((InputAction.Inventory, "Inventory"));
        Player();
        // CanvasRoot/Bag/Bag/Action is the object the bag opens, and the global Bag float is set
        // to 1 before the bag wakes.
        var root = Make("CanvasRoot"); root.tag = "CanvasRoot";
        var action = Make("Action", Obj("Bag", Obj("Bag", root.transform).transform).transform);
        On(root);
        Globals.GetFsmFloat("Bag").Value = 1f;
        // CanvasMainCamera carries an InputFocus for the main canvas, where Inventory is accepted.
        Obj("CanvasMainCamera", null, typeof(InputFocus));
        var bag = C<Bag>(Obj("BagControl", null, typeof(Bag)));
        (bag.OpenBagClip, bag.CloseBagClip) = (Clip("open", 0.5f), Clip("close", 0.5f));
        Engine.RunFrame();

        Button("Inventory");
        Assert.True(action.activeSelf);
        // Opening spawns a temporary OpenBagClip object that plays the open clip through the sfx
        // group. It is gone after 0.6 s, just past the 0.5 s clip.
        var sound = C<AudioSource>(GameObject.Find("OpenBagClip"));
        Assert.Equal("open", sound.clip.name);
        Assert.Same(SoundSettings.Instance.SfxMixer, sound.outputAudioMixerGroup);
        Frames(0.6f);
        Assert.Null(GameObject.Find("OpenBagClip"));

        // With another InputFocus panel on top, Inventory fades that panel out and plays the close
        // clip in a new OpenBagClip object.
        var extra = Make("ExtraPanel", null, typeof(InputFocus), typeof(MenuPanel));
        C<MenuPanel>(extra).PauseGame = false;
        var fadeOut = Fsm(extra, "FadeOut", false);
        On(extra);
        Button("Inventory");
        Assert.True(fadeOut.enabled);
        Assert.Equal("close", C<AudioSource>(GameObject.Find("OpenBagClip")).clip.name);
    }

    // ---- U6 cheats ----

    static readonly KeyCode[] Unlock = { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.B, KeyCode.A };

    [Fact]
    public void U6_DebugShortcuts_UnlockBySequence_ThenSpeedKeysMuteKeysAndFinishLevel()
    {
        var mixer = NewMixer();
        Sound(mixer); Obj("Scene");
        Input0();
        var ctr = Obj("Controllers", null, typeof(TimeController), typeof(DebugShortcuts));
        var start = Fsm(Obj("Game"), "Start", true, "SceneEnd");
        Engine.RunFrame();

        // F3 does nothing while locked.
        Key(KeyCode.F3);
        Assert.Equal(1f, Time.timeScale);
        foreach (var k in Unlock) Key(k);
        Assert.True(DebugShortcuts.DebugModeEnabled);
        // The notice is drawn as an OnGUI text field and is gone by 2.1 s.
        Assert.Contains(GUI.drawnThisFrame, d => d.kind == "TextField" && d.text.StartsWith("CHEAT MODE ENABLED!"));
        Frames(2.1f);
        Assert.Empty(GUI.drawnThisFrame);

        // Once unlocked, F3 doubles speed, M toggles music between −80 and 0 dB, and S mutes sfx.
        Key(KeyCode.F3);
        Assert.Equal(2f, Time.timeScale);
        Key(KeyCode.M);
        Assert.Equal(-80f, Mixer(mixer, "MusicVolume"));
        Key(KeyCode.M);
        Assert.Equal(0f, Mixer(mixer, "MusicVolume"));
        Key(KeyCode.S);
        Assert.Equal(-80f, Mixer(mixer, "SfxVolume"));
        C<TimeController>(ctr).SetPause(true);
        // F5 sends SceneEnd to the Game object's Start FSM and also lifts the pause, leaving the
        // 2× speed.
        Key(KeyCode.F5);
        Assert.Equal("SceneEnd", start.ActiveStateName);
        Assert.Equal(2f, Time.timeScale);
    }

    [Fact]
    public void U6_DebugShortcuts_FiveFingersHeldTenSeconds_UnlockWithToast()
    {
        Mobile(true);
        Obj("Scene");
        Obj("Cheats", null, typeof(TimeController), typeof(DebugShortcuts));
        // n stationary touches spaced 100 px apart.
        Touch[] Fingers(int n) => Enumerable.Range(0, n).Select(i => new Touch(i, new Vector2(100 * i, 100), TouchPhase.Stationary)).ToArray();
        Input.SetTouches(Fingers(5));
        Frames(9f);
        // Dropping to four fingers for one frame restarts the timer. Nine seconds after going back
        // to five it is still locked, and at 10.2 s it unlocks and draws a notice.
        Input.SetTouches(Fingers(4));
        Engine.RunFrame();
        Input.SetTouches(Fingers(5));
        Frames(9f);
        Assert.False(DebugShortcuts.DebugModeEnabled);
        Frames(1.2f);
        Assert.True(DebugShortcuts.DebugModeEnabled);
        Assert.Contains(GUI.drawnThisFrame, d => d.text.StartsWith("DEBUG MODE ENABLED"));
    }

    // ---- U7 zoom ----

    [Fact]
    public void U7_ScrollPastThresholdInOneGestureTogglesGlobalZoom_WithSound_StopsHero()
    {
        // Zoom is a global FsmBool that the controller writes.
        var zoom = Globals.GetFsmBool("Zoom");
        Events();
        Input0();
        var player = Player();
        var g = Make("Zoom", null, typeof(AudioSource), typeof(CameraZoomController));
        C<AudioSource>(g).clip = Clip("zoom", 1);
        Engine.SetField(C<CameraZoomController>(g), "zoomSoundSource", C<AudioSource>(g));
        On(g);
        player.transform.position = new Vector3(3, 1, 4);
        Engine.RunFrames(2);

        void Scroll(float notches) { Input.SetScroll(new Vector2(0, notches)); Engine.RunFrame(); }
        // Two 3-notch frames, 6 in all, do not toggle, while a single 4-notch frame does, so the
        // threshold is judged on one frame's scroll.
        Scroll(3);
        Scroll(3);
        Assert.False(zoom.Value);
        Scroll(4);
        Assert.True(zoom.Value);
        Assert.True(C<AudioSource>(g).isPlaying);
        // The hero is stopped by sending it to its own position on the ground: (3, 1, 4) becomes
        // (3, 0, 4).
        Assert.Equal(new Vector3(3, 0, 4), C<Pathfinding.RichAIHitPoint>(player.gameObject).RequestedDestination);
        // Scrolling up again keeps zoom on, and scrolling down turns it off, so direction sets the
        // state rather than flipping it.
        Scroll(4);
        Assert.True(zoom.Value);
        Scroll(-4);
        Assert.False(zoom.Value);
    }

    [Theory]
    [InlineData(false, 2f)]
    [InlineData(true, 3f)]
    public void U7_ZoomableObject_ClampsScaleToPlatformMaximum_AndPanToTheZoomedRect(bool mobile, float maxScale)
    {
        Mobile(mobile);
        Events();
        Input0();
        var map = Make("Map", null, typeof(RectTransform), typeof(ZoomableObject));
        var rt = C<RectTransform>(map);
        rt.sizeDelta = new Vector2(800, 600);
        On(map);
        void Zoom(float amount)
        {
            // On desktop the amount becomes 30ths of a notch, so 60000 gives 2000 notches.
            if (!mobile) { Input.SetScroll(new Vector2(0, amount / 30)); Engine.RunFrame(); return; }
            // For a positive amount d0 is 100 and the fingers spread to 100 + amount. For −60000,
            // d0 is 60100 and the fingers close back to 100.
            float d0 = Mathf.Max(100, 100 - amount);
            Input.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Began), new Touch(1, new Vector2(d0, 0), TouchPhase.Began)); Engine.RunFrame();
            Input.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Stationary), new Touch(1, new Vector2(d0 + amount, 0), TouchPhase.Moved)); Engine.RunFrame();
            Input.SetTouches(); Engine.RunFrame();
        }
        void Drag(Vector2 by)
        {
            var from = new Vector2(960, 540);
            if (!mobile) { Input.SetMousePosition(from); Engine.RunFrame(); Input.SetMouseButton(0, true); Engine.RunFrame(); Input.SetMousePosition(from + by); Engine.RunFrame(); Input.SetMouseButton(0, false); Engine.RunFrame(); return; }
            Input.SetTouches(new Touch(0, from, TouchPhase.Began)); Engine.RunFrame();
            Input.SetTouches(new Touch(0, from + by, TouchPhase.Moved)); Engine.RunFrame();
            Input.SetTouches(); Engine.RunFrame();
        }
        // At scale 1 there is no room to pan, so a drag leaves the map at zero.
        Drag(new Vector2(300, 0));
        Assert.Equal(Vector2.zero, rt.anchoredPosition);
        Zoom(60000);
        // Scale is clamped to the platform maximum: 2 on desktop, 3 on mobile.
        Assert.Equal(maxScale, map.transform.localScale.x);
        Drag(new Vector2(-100000, 100000));
        // Panning is clamped to half the rect times the extra scale. On desktop that is 800/2 × (2
        // − 1) = 400 and 600/2 × 1 = 300, giving (−400, 300).
        Assert.Equal(new Vector2(-400 * (maxScale - 1), 300 * (maxScale - 1)), rt.anchoredPosition);
        Zoom(-60000);
        // Zooming back to 1 also re-centres the map.
        Assert.Equal(1f, map.transform.localScale.x);
        Assert.Equal(Vector2.zero, rt.anchoredPosition);
    }

    // ---- U8 UI helpers ----

    [Fact]
    public void U8_HoverSelectsWithSound_ExitDeselects_CursorFollowsTagUnderPointer_JoystickSelectionPlaysSound()
    {
        Sound(NewMixer(), Clip("hl", 0.3f));
        var es = Events();
        MainCamera();
        // The door stands 10 units in front of the main camera at the origin.
        var door = Make("Door", null, typeof(BoxCollider)); door.tag = "Door"; door.layer = 2; door.transform.position = new Vector3(0, 0, 10); On(door);
        var canvas = Canvas();
        var glow = Make("Glow");
        var play = Make("Play", canvas, typeof(Image), typeof(Button), typeof(SelectableBehaviour), typeof(ButtonHighlightSound));
        // Anchored at (0, 300), Play sits over screen point (960, 840).
        play.tag = "Clickable"; C<RectTransform>(play).anchoredPosition = new Vector2(0, 300);
        C<SelectableBehaviour>(play).SelectionObject = glow;
        On(play);
        var locked = Ui("Locked", canvas, 960, 100, 100, 100, typeof(Image), typeof(Button), typeof(SelectableBehaviour), typeof(ButtonHighlightSound));
        C<Button>(locked).interactable = false;
        Texture2D hand = new Texture2D(8, 8), peek = new Texture2D(8, 8);
        var cc = Make("Cursor", null, typeof(CursorController));
        // The Clickable tag gets the hand cursor with hotspot (4, 4), and Door gets peek with the
        // default hotspot.
        Engine.SetField(C<CursorController>(cc), "specialCursors", new List<CursorController.CursorSetup> {
            new CursorController.CursorSetup { Tag = "Clickable", Texture = hand, Hotspot = new Vector2(4, 4) },
            new CursorController.CursorSetup { Tag = "Door", Texture = peek } });
        On(cc);
        void Point(float x, float y) { Input.SetMousePosition(new Vector3(x, y)); Engine.RunFrames(2); }

        // Hovering Play selects it, shows its glow, spawns a HighlightSound routed to sfx, and
        // sets the hand cursor. The sound object goes once its 0.3 s clip ends.
        Point(960, 840);
        Assert.Same(play, es.currentSelectedGameObject);
        Assert.True(glow.activeSelf);
        Assert.Same(SoundSettings.Instance.SfxMixer, Sources("HighlightSound").Single().outputAudioMixerGroup);
        Assert.Equal((hand, new Vector2(4, 4)), (Cursor.texture, Cursor.hotspot));
        Frames(0.4f);
        Assert.Empty(Sources("HighlightSound"));
        // Over the door Play is deselected, its glow is off, and the cursor comes from the Door
        // tag under the pointer.
        Point(960, 540);
        Assert.Null(es.currentSelectedGameObject);
        Assert.False(glow.activeSelf);
        Assert.Same(peek, Cursor.texture);
        // Over the non-interactable button nothing is selected or played, and the cursor texture
        // is null.
        Point(960, 100);
        Assert.Null(es.currentSelectedGameObject);
        Assert.Empty(Sources("HighlightSound"));
        Assert.Null(Cursor.texture);

        // In joystick mode SelectGameObject selects Play with one highlight sound, and later
        // pointer movement does not clear it.
        Joystick();
        var selector = Make("Selector", null, typeof(SelectGameObject));
        C<SelectGameObject>(selector).Target = play;
        On(selector);
        Engine.RunFrame();
        Assert.Same(play, es.currentSelectedGameObject);
        Assert.Single(Sources("HighlightSound"));
        Point(960, 540);
        Assert.Same(play, es.currentSelectedGameObject);
    }

    [Fact]
    public void U8_PageFlipperWraps_SiblingGlowAndClipPlayer()
    {
        Sound(NewMixer());
        var book = Make("Book", null, typeof(AudioSource), typeof(PageFlipper));
        var pages = Enumerable.Range(0, 3).Select(i => C<Image>(Obj("Page" + i, book.transform, typeof(Image)))).ToArray();
        var buttons = Enumerable.Range(0, 3).Select(i => C<Button>(Obj("Next" + i, book.transform, typeof(Button)))).ToArray();
        var pf = C<PageFlipper>(book);
        foreach (var (f, v) in new (string, object)[] { ("audioSource", C<AudioSource>(book)), ("pageFlipClip", Clip("flip", 0.2f)), ("pages", pages), ("buttons", buttons) }) Engine.SetField(pf, f, v);
        // Shown checks that each button matches its page's visibility and returns the first shown
        // page's index, or −1 when none shows.
        int Shown() { Assert.Equal(pages.Select(p => p.gameObject.activeSelf), buttons.Select(b => b.gameObject.activeSelf)); return Array.FindIndex(pages, p => p.gameObject.activeSelf); }
        On(book);
        Assert.Equal(0, Shown());
        // Three steps from page 0 wrap round to 0.
        pf.ShowNextPage(); pf.ShowNextPage(); pf.ShowNextPage();
        Assert.Equal(0, Shown());
        // Index 7 is out of range and hides every page, and the next step starts again at page 0.
        // Six flip one-shots have played in all.
        pf.SetActivePage(7);
        Assert.Equal(-1, Shown());
        pf.ShowNextPage();
        Assert.Equal(0, Shown());
        Assert.Equal(6, C<AudioSource>(book).playedOneShots.Count(c => c.name == "flip"));

        var parent = Obj("Panels");
        var front = Obj("Front", parent.transform, typeof(SetAsLastSibling));
        Obj("Other", parent.transform);
        // Re-enabling moves Front after Other.
        front.SetActive(false); front.SetActive(true);
        Assert.Equal(1, front.transform.GetSiblingIndex());

        var glow = Obj("Glow", null, typeof(Image), typeof(SelectionGlowAppearance));
        // The glow image is expected to take this fixed colour as soon as it is enabled.
        Assert.Equal((Color)new Color32(255, 0, 237, 255), C<Image>(glow).color);

        MainCamera().transform.position = new Vector3(1, 2, 3);
        var player = C<AudioClipPlayer>(Obj("Clicker", null, typeof(AudioClipPlayer)));
        player.clip = Clip("ding", 0.5f);
        // PlaySound spawns an AudioClip object at the camera's position, routed to sfx and
        // destroyed after its 0.5 s clip.
        player.PlaySound();
        var src = C<AudioSource>(GameObject.Find("AudioClip"));
        Assert.Equal((true, new Vector3(1, 2, 3), "ding"), (src.isPlaying, src.transform.position, src.clip.name));
        Assert.Same(SoundSettings.Instance.SfxMixer, src.outputAudioMixerGroup);
        Frames(0.6f);
        Assert.False(src);
    }

    // ---- U9 scene flow ----

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void U9_Splash_IgnoresEarlyPress_SkipsOnLaterPress_OrFadesOutAtClipEnd_ThenLoadsNextScene(bool press)
    {
        // Registration order puts Splash before Menu, so BuildIndexPlusOne from Splash loads Menu,
        // whose factory creates MenuRoot.
        SceneManager.RegisterScene("Splash", null);
        SceneManager.RegisterScene("Menu", () => new GameObject("MenuRoot"));
        SceneManager.SetActiveScene("Splash");
        var g = Make("Splash", null, typeof(VideoPlayer), typeof(AudioSource), typeof(MovieSplashScreen));
        var video = C<VideoPlayer>(g); video.clip = new VideoClip("intro", 6); video.playOnAwake = false;
        var audio = C<AudioSource>(g); audio.clip = Clip("music", 6);
        var fade = C<Image>(Obj("Fade", null, typeof(Image))); fade.color = Color.clear;
        var settings = new MovieSplashScreen.SceneLoadSettings { LoadType = MovieSplashScreen.SceneLoadType.BuildIndexPlusOne };
        // The music and video fade out only in the run without a press.
        foreach (var (f, v) in new (string, object)[] { ("video", video), ("audio", audio), ("fadeOutMusicAndVideo", !press), ("fadeImage", fade),
            ("fadeOutCurve", AnimationCurve.Linear(0, 0, 1, 1)), ("loadSceneStandalone", settings) })
            Engine.SetField(C<MovieSplashScreen>(g), f, v);
        On(g);
        void Click() { Input.SetMouseButton(0, true); Engine.RunFrame(); Input.SetMouseButton(0, false); Engine.RunFrame(); }
        Frames(1f);
        // A click 1 s in is ignored, and the video keeps playing.
        Click();
        Assert.True(video.isPlaying);
        if (press)
        {
            // A click at 2.5 s skips straight to Menu.
            Frames(1.5f);
            Click();
        }
        else
        {
            // Without a press, at 5.5 s the linear fade is mid-way, with overlay alpha and volume
            // between 0.3 and 0.7, and the splash still exists. By 6.2 s, past the 6 s clip, Menu
            // is loaded and the splash is destroyed.
            Frames(4.5f);
            Assert.InRange(fade.color.a, 0.3f, 0.7f);
            Assert.InRange(audio.volume, 0.3f, 0.7f);
            Assert.True(g);
            Frames(0.7f);
        }
        Assert.NotNull(GameObject.Find("MenuRoot"));
        Assert.False(g);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void U9_LevelReloading_FadesOverlayInUnscaledTime_ThenLoadsTheGlobalLevel()
    {
        SceneManager.RegisterScene("Level2", () => new GameObject("Level2Root"));
        // The global LoadLevel names the scene to load.
        Globals.GetFsmString("LoadLevel").Value = "Level2";
        var overlay = C<Image>(Make("Overlay", null, typeof(Image)));
        var g = Make("Reload", null, typeof(LevelReloading));
        (C<LevelReloading>(g).BlackOverlay, C<LevelReloading>(g).fadeTime) = (overlay, 2f);
        On(g);
        // A zero time scale would freeze a scaled fade, so the progress below shows unscaled time:
        // alpha near 0.5 after 1 of 2 s, no load at 1.5 s, and the scene loaded by 2.1 s with the
        // reloader destroyed.
        Time.timeScale = 0;
        Engine.RunFrame();
        Assert.True(overlay.gameObject.activeSelf);
        Frames(1f);
        Assert.InRange(overlay.color.a, 0.4f, 0.6f);
        Frames(0.5f);
        Assert.Null(GameObject.Find("Level2Root"));
        Frames(0.6f);
        Assert.NotNull(GameObject.Find("Level2Root"));
        Assert.False(g);
    }

    // ---- U10 platform and screen ----

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void U10_ObjectsFollowPlatformScreenAndInputType(bool mobile)
    {
        Mobile(mobile);
        // From 2400×1080 at 400 dpi the adjuster is expected to set 1920×1080, full screen only on
        // mobile.
        Screen.SetResolution(2400, 1080, false);
        Screen.dpi = 400;
        Screen.orientation = mobile ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeRight;
        PlayerPrefs.SetInt("PLAYER_INPUT_TYPE", (int)(mobile ? IT.TouchDrag : IT.MouseDrag));
        Player();
        Globals.GetFsmFloat("LevelTotal").Value = 2.9f; Globals.GetFsmFloat("Story").Value = 1;
        // With adds T first, lets the caller configure it while inactive, then activates the
        // object.
        GameObject With<T>(string n, Action<T> set, params Type[] more) where T : Component
        {
            var g = Make(n, null, more.Prepend(typeof(T)).ToArray());
            set(C<T>(g));
            return On(g);
        }

        var adjust = Obj("Adjust", null, typeof(AdjustResolutionToAspectRatio));
        // The default frame is destroyed, while the one shown above a 1.5 ratio stays.
        var frame = With<WideScreenFrame>("Frame", f => { });
        var frameOver3To2 = With<WideScreenFrame>("FrameOver3To2", f => f.DisplayWhenAboveRatio = 1.5f);
        var onMobile = Make("OnMobile");
        With<ActivateOnPlatform>("ByPlatform", a => { a.TargetGameobject = onMobile; a.Mobile = true; });
        GameObject small = Make("Small"), big = Make("Big");
        With<ActivateOnScreenSize>("Small?", a => { a.Target = small; a.ScreenType = ActivateOnScreenSize.ScreenSize.SmallScreen; });
        With<ActivateOnScreenSize>("Big?", a => { a.Target = big; a.ScreenType = ActivateOnScreenSize.ScreenSize.BigScreen; });
        GameObject dragHint = Make("DragHint"), touchHint = Make("TouchHint");
        // CheckPair is a private nested type, so the pairs are created and filled through
        // reflection.
        var pairType = typeof(ActivateBasedOnInputType).GetNestedType("CheckPair", BindingFlags.NonPublic);
        var pairs = Array.CreateInstance(pairType, 2);
        foreach (var (i, type, t) in new[] { (0, IT.MouseDrag, dragHint), (1, IT.TouchDrag, touchHint) })
        {
            pairs.SetValue(Activator.CreateInstance(pairType, true), i);
            Engine.SetField(pairs.GetValue(i), "InputType", type); Engine.SetField(pairs.GetValue(i), "Target", t);
        }
        With<ActivateBasedOnInputType>("ByInput", a => Engine.SetField(a, "setup", pairs));
        // PcOnly is expected active only on desktop, and NotOnPc only on mobile.
        var pcObject = Make("PcOnly");
        With<EnableOnPC>("EnablePc", e => e._Object = pcObject);
        var notOnPc = Obj("NotOnPc", null, typeof(DisableOnPC));
        // On desktop the scaler shrinks to 0.7, moving (100, 50) to (70, 35), and on mobile it
        // leaves both alone. The object named Bag is moved to (70, 35) on both platforms.
        var scaled = With<RectTransform>("Panel", r => r.anchoredPosition = new Vector2(100, 50), typeof(UIElementScaler));
        var bag = With<RectTransform>("Bag", r => r.anchoredPosition = new Vector2(100, 50), typeof(UIElementScaler));
        // These options apply on mobile, and on desktop the test expects font 18, minimum 14 and
        // no best fit.
        var options = new PlatformDependantTextSize.TextOptions { FontSize = 17.5f, BestFit = true, BestFitMin = 11.4f, BestFitMax = 20 };
        var text = With<Text>("Label", t => Engine.SetField(t.GetComponent<PlatformDependantTextSize>(), "mobile", options), typeof(PlatformDependantTextSize));
        var tmp = With<TextMeshProUGUI>("TmpLabel", t => Engine.SetField(t.GetComponent<PlatformDependantTextSize>(), "mobile", options), typeof(PlatformDependantTextSize));
        Obj("Orientation", null, typeof(ScreenOrientationAction));
        // With LevelTotal 2.9 and Story 1, the tint for level 2 is expected to set Current and the
        // one for level 3 not to.
        var current = With<CurrentLevelTint>("Level2", l => { l.Level = 2; l.doStoryCheck = true; l.maxStoryValue = 2; });
        var other = With<CurrentLevelTint>("Level3", l => l.Level = 3);
        Engine.RunFrame();

        Assert.Equal((1920, 1080, mobile), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.False(frame);
        Assert.True(frameOver3To2);
        Assert.Equal(mobile, onMobile.activeSelf);
        Assert.Equal((true, false), (small.activeSelf, big.activeSelf));
        Assert.Equal((!mobile, mobile), (dragHint.activeSelf, touchHint.activeSelf));
        Assert.Equal(!mobile, pcObject.activeSelf);
        Assert.Equal(mobile, notOnPc.activeSelf);
        float k = mobile ? 1f : 0.7f;
        Assert.Equal((k, new Vector2(100 * k, 50 * k)), (scaled.transform.localScale.x, C<RectTransform>(scaled).anchoredPosition));
        Assert.Equal(new Vector2(70, 35), C<RectTransform>(bag).anchoredPosition);
        Assert.Equal(mobile ? (18, 11, true) : (18, 14, false), (C<Text>(text).fontSize, C<Text>(text).resizeTextMinSize, C<Text>(text).resizeTextForBestFit));
        Assert.Equal(mobile ? (17.5f, 11.4f, true) : (18f, 14f, false), (C<TextMeshProUGUI>(tmp).fontSize, C<TextMeshProUGUI>(tmp).fontSizeMin, C<TextMeshProUGUI>(tmp).enableAutoSizing));
        Assert.Equal(mobile, Globals.GetFsmBool("Portrait").Value);
        Assert.Equal((true, false), (C<Animator>(current).GetBool("Current"), C<Animator>(other).GetBool("Current")));

        // After another scene loads, the 3:2 frame survives and the resolution adjuster is gone.
        SceneManager.RegisterScene("Next", null);
        SceneManager.LoadScene("Next");
        Engine.RunFrame();
        Assert.True(frameOver3To2);
        Assert.False(adjust);
    }

    // ---- rules the jobs rest on ----

    [Theory]
    [InlineData(1f, 0f)]
    [InlineData(0.1f, -20f)]
    [InlineData(0.5f, -6.0206f)]
    [InlineData(0f, -144f)]
    public void Rule_DecibelConversion_BothWays_NoLogarithmAtZero(float linear, float db)
    {
        // Both converters agree and invert each other. 0.1 gives −20 dB and 0.5 gives −6.0206 dB
        // by 20·log10, and 0 is floored at −144 dB instead of negative infinity and converts back
        // to 0.
        Assert.Equal(db, AudioMetrics.LinearToDecibel(linear), 3);
        Assert.Equal(db, SettingsMenu.GetDecibelVolume(linear), 3);
        Assert.Equal(linear, AudioMetrics.DecibelToLinear(db), 4);
        Assert.Equal(linear, SettingsMenu.GetNormalizedVolume(db), 4);
    }

    /// <summary>
    /// Junk before the sequence still unlocks, because only the last ten keys count, and a broken
    /// start followed by the full sequence unlocks too. A wrong last key, a missing first key or an
    /// extra key inside does not.
    /// </summary>
    public static IEnumerable<object[]> Sequences => new[]
    {
        new object[] { Unlock.Prepend(KeyCode.X), true },
        new object[] { Unlock.Take(5).Concat(Unlock), true },
        new object[] { Unlock.Take(9).Append(KeyCode.B), false },
        new object[] { Unlock.Skip(1), false },
        new object[] { Unlock.Take(9).Append(KeyCode.X).Append(KeyCode.A), false },
    };

    [Theory]
    [MemberData(nameof(Sequences))]
    public void Rule_DebugSequence_MatchesTheLastTenKeysOnly_AndLockedKeysDoNothing(IEnumerable<KeyCode> keys, bool unlocked)
    {
        Obj("Scene");
        Input0();
        Obj("Cheats", null, typeof(TimeController), typeof(DebugShortcuts));
        foreach (var k in keys) Key(k);
        Assert.Equal(unlocked, DebugShortcuts.DebugModeEnabled);
        // F4 gives 4× speed only when unlocked and leaves 1× otherwise, so locked keys do nothing.
        Key(KeyCode.F4);
        Assert.Equal(unlocked ? 4f : 1f, Time.timeScale);
    }
}
