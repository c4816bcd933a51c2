using System;
using System.Collections;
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

/// <summary>Screens and settings: U1..U10 through the scripts as a scene joins them, then the rules they rest on.</summary>
public class ScreenTests : EngineTest
{
    const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    public ScreenTests()
    {
        // The game's own statics outlive Engine.Reset, as they would outlive a scene; a fresh program starts without them.
        var toasts = typeof(Toast).GetField("pendingToasts", Static).GetValue(null);
        toasts.GetType().GetMethod("Clear").Invoke(toasts, null);
        foreach (var t in new[] { typeof(BackButtonHandler), typeof(BackButtonOnLevel) }) t.GetField("instance", Static).SetValue(null, null);
        InputFocus.Stack.Clear();
        DebugShortcuts.DebugModeEnabled = false;
        PlayerInput.SetControlType(PlayerInput.EControlType.Pointer);
    }

    static GameObject On(GameObject g) { g.SetActive(true); return g; }
    static GameObject Obj(string name, Transform parent = null, params Type[] types) => On(Make(name, parent, types));
    static T C<T>(GameObject g) => g.GetComponent<T>();
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    static void Frames(float seconds) => Engine.RunSeconds(seconds);
    static void Key(KeyCode k) { Input.SetKey(k, true); Engine.RunFrame(); Input.SetKey(k, false); Engine.RunFrame(); }
    static void Button(string b) { Input.SetButton(b, true); Engine.RunFrame(); Input.SetButton(b, false); Engine.RunFrame(); }
    static float Mixer(AudioMixer m, string p) { Assert.True(m.GetFloat(p, out var v)); return v; }

    static AudioMixer NewMixer()
    {
        var m = new AudioMixer();
        m.Expose("MusicVolume", 0); m.Expose("SfxVolume", 0);
        return m;
    }
    static SoundSettings Sound(AudioMixer m, AudioClip highlight = null)
    {
        var g = Make("SoundSettings", null, typeof(SoundSettings));
        var s = C<SoundSettings>(g);
        Engine.SetField(s, "master", m);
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
        rt.sizeDelta = new Vector2(w, h); rt.anchoredPosition = new Vector2(x - 960, y - 540);
        foreach (var t in types) g.AddComponent(t);
        return On(g);
    }
    static PlayMakerFSM Fsm(GameObject g, string name, bool enabled = true, params string[] transitions)
    {
        var f = g.AddComponent<PlayMakerFSM>();
        f.FsmName = name; f.enabled = enabled;
        f.Fsm.AddState("Idle"); f.Fsm.StartState = "Idle";
        foreach (var e in transitions) { f.Fsm.AddState(e); f.Fsm.AddGlobalTransition(e, e); }
        return f;
    }
    /// <summary>The hero as the level holds it (helpers, "Go or Throw" FSM, PlayerInput), and the main camera.</summary>
    static PlayerInput Player()
    {
        var cam = Make("Main Camera", null, typeof(Camera)); cam.tag = "MainCamera"; On(cam);
        var p = Make("Player");
        p.tag = "Player";
        foreach (var n in new[] { "HeroR", "Helpers", "LightRed" }) On(Make(n, p.transform));
        C<Transform>(p).Find("HeroR").gameObject.AddComponent<Animator>();
        foreach (var n in new[] { "Ray", "ThrowEnd", "ThrowDirection" }) On(Make(n, p.transform.Find("Helpers")));
        Fsm(p, "Go or Throw");
        p.AddComponent<Pathfinding.RichAIHitPoint>(); p.AddComponent<Animator>();
        var pi = p.AddComponent<PlayerInput>();
        On(p);
        return pi;
    }
    static GameInput Input0(params (InputAction a, string b)[] map)
    {
        var g = Make("GameInput", null, typeof(GameInput));
        var list = map.Select(m => { var am = new GameInput.ActionMapping { Action = m.a, Buttons = new[] { m.b } }; return am; }).ToArray();
        Engine.SetField(C<GameInput>(g), "ActionMap", list);
        On(g);
        Engine.RunFrames(3);
        return C<GameInput>(g);
    }

    // ---- U1 settings ----

    [Fact]
    public void U1_SettingsMenu_ShowsSavedValues_SavesChangesInDecibels_AndChainsNavigation()
    {
        var mixer = NewMixer();
        PlayerPrefs.SetFloat("MUSIC_VOLUME", SettingsMenu.GetDecibelVolume(0.3f));
        PlayerPrefs.SetInt("QUALITY_INDEX", 1);
        PlayerPrefs.SetInt("PLAYER_INPUT_TYPE", (int)PlayerInput.EInputType.MouseTwoButtons);
        var es = Events();
        var g = Make("Settings", null, typeof(RectTransform), typeof(SettingsMenu), typeof(AudioSource));
        Slider S(string n, float max) { var sl = C<Slider>(Make(n, g.transform, typeof(Slider))); sl.wholeNumbers = true; sl.maxValue = max; On(sl.gameObject); return sl; }
        var sliders = new[] { S("Music", 10), S("Sfx", 10), S("Quality", 2), S("Input", 1), S("Joystick", 1) };
        var menu = C<SettingsMenu>(g);
        (menu.MusicSlider, menu.SfxSlider, menu.QualitySlider, menu.InputSlider, menu.JoystickInputSlider) = (sliders[0], sliders[1], sliders[2], sliders[3], sliders[4]);
        menu.MusicMixer = new AudioMixerGroup(mixer, "Music"); menu.SfxMixer = new AudioMixerGroup(mixer, "Sfx");
        menu.AudioSource = C<AudioSource>(g); menu.SliderSound = Clip("tick", 0.1f);
        On(g);
        Engine.RunFrame();

        // saved 0.3 linear and the 0.6 default on a 0..10 slider, quality 1, right mouse layout, left (default) joystick layout
        Assert.Equal(new[] { 3f, 6f, 1f, 1f, 1f }, sliders.Select(x => x.value));
        Assert.Empty(menu.AudioSource.playedOneShots);

        sliders[1].value = 5;
        Assert.Equal(-6.0206f, Mixer(mixer, "SfxVolume"), 3);
        Assert.Equal(Mixer(mixer, "SfxVolume"), PlayerPrefs.GetFloat("SFX_VOLUME"));
        Assert.Single(menu.AudioSource.playedOneShots);
        sliders[0].value = 0;
        Assert.Equal(-144f, Mixer(mixer, "MusicVolume"));
        sliders[2].value = 0; sliders[3].value = 0; sliders[4].value = 0;
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, PlayerPrefs.GetInt("QUALITY_INDEX"));
        Assert.Equal((int)PlayerInput.EInputType.MouseDrag, PlayerPrefs.GetInt("PLAYER_INPUT_TYPE"));
        Assert.Equal((int)PlayerInput.EInputType.JoystickTwoStick, PlayerPrefs.GetInt("JOYSTICK_INPUT_TYPE"));

        // up/down follow the hierarchy and stop at both ends
        void Nav(float v) { Input.SetAxis("Vertical", v); Engine.RunFrame(); Input.SetAxis("Vertical", 0); Engine.RunFrame(); }
        es.SetSelectedGameObject(sliders[0].gameObject);
        Nav(1);
        Assert.Same(sliders[0].gameObject, es.currentSelectedGameObject);
        for (int i = 0; i < 5; i++) Nav(-1);
        Assert.Same(sliders[4].gameObject, es.currentSelectedGameObject);
        Nav(1);
        Assert.Same(sliders[3].gameObject, es.currentSelectedGameObject);

        // closing the menu writes the prefs; the next start reads them back
        g.SetActive(false);
        PlayerPrefs.SetFloat("SFX_VOLUME", 1f);
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Assert.Equal(-6.0206f, PlayerPrefs.GetFloat("SFX_VOLUME"), 3);
    }

    [Fact]
    public void U1_Loaders_ApplySavedMixerAndPlatformQuality_LowerQualityThickensWires_SoundSettingsStaysSingle()
    {
        Application.SetPlatform(RuntimePlatform.Android, true);
        PlayerPrefs.SetFloat("MUSIC_VOLUME", -10f);
        var mixer = NewMixer();
        var sound = Sound(mixer);
        var g = Make("Loader", null, typeof(LoadAudioMixerSettings), typeof(LoadQualitySettings));
        C<LoadAudioMixerSettings>(g).MusicMixer = sound.MusicMixer; C<LoadAudioMixerSettings>(g).SfxMixer = sound.SfxMixer;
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
        line.width = offLine.width = 0.1f;
        On(wires);
        Engine.RunFrame();
        Assert.Equal(0.3f, line.width, 4);
        Assert.Equal(0.21f, offLine.width, 4);
        Assert.Equal(0.168f, plain.startWidth, 4);

        var copy = Make("SoundSettings2", null, typeof(SoundSettings), typeof(AudioSource));
        On(copy);
        Engine.RunFrame();
        Assert.False(copy);
        Assert.Same(sound, SoundSettings.Instance);
    }

    // ---- U2 localization ----

    [Fact]
    public void U2_SavedLanguage_AndHintsChosenByPlatformAndInputType()
    {
        LocalizationManager.LoadCSV("Key,English,Polish\nDesk,Click,Kliknij\nTouch,Tap,Dotknij\nDrag,Drag,Przeciagnij\nTwo,\"Left, right\",\"Lewy, prawy\"\nOne,One stick,Jedna galka\n");
        PlayerPrefs.SetString("I2 Language", "Polish");
        Obj("Language", null, typeof(Language));
        Engine.RunFrame();
        Assert.Equal("Polish", LocalizationManager.CurrentLanguage);

        Application.SetPlatform(RuntimePlatform.Android, true);
        var byPlatform = Make("Label", null, typeof(Text), typeof(TextMeshProUGUI), typeof(LocalizeByPlatform));
        Engine.SetField(C<LocalizeByPlatform>(byPlatform), "standaloneTerm", "Desk");
        Engine.SetField(C<LocalizeByPlatform>(byPlatform), "touchDeviceTerm", "Touch");
        On(byPlatform);
        Assert.Equal("Dotknij", C<Text>(byPlatform).text);
        Assert.Equal("Dotknij", C<TextMeshProUGUI>(byPlatform).text);

        Application.SetPlatform(RuntimePlatform.WindowsPlayer, false);
        var hint = Make("Hint", null, typeof(Text), typeof(LocalizeBasedOnInputType));
        foreach (var (f, t) in new[] { ("mouseDragTerm", "Drag"), ("mouseTwoButtonsTerm", "Two"), ("joystickOneStickTerm", "One"), ("joystickTwoStickTerm", "Two") })
            Engine.SetField(C<LocalizeBasedOnInputType>(hint), f, t);
        PlayerPrefs.SetInt("PLAYER_INPUT_TYPE", (int)PlayerInput.EInputType.MouseTwoButtons);
        On(hint);
        Assert.Equal("Lewy, prawy", C<Text>(hint).text);
        PlayerInput.SetControlType(PlayerInput.EControlType.Joystick);
        hint.SetActive(false); hint.SetActive(true);
        Assert.Equal("Jedna galka", C<Text>(hint).text);
    }

    // ---- U3 dialog ----

    [Fact]
    public void U3_MobileDialog_AlternatesSlots_ReplacesAndAppends_WaitsForEachContinueClick()
    {
        LocalizationManager.LoadCSV("Key,English\nVin,Vincent\nBot,Robot\nl1,Hello\nl2,Again\nl3,Beep\nl4,Boop\n");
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
        var D = MobileDialogController.DisplayType.Next;
        Engine.SetField(dc, "dialog", new[] { ("l1", D), ("l2", MobileDialogController.DisplayType.AppendToPrevious), ("l3", D), ("l4", MobileDialogController.DisplayType.ReplacePrevious) }
            .Select(p => new MobileDialogController.DialogPoint { Text = p.Item1, VoiceOver = Clip("vo", 0.5f), DisplayAs = p.Item2 }).ToList());
        On(g);
        Assert.False(content.gameObject.activeSelf);

        dc.StartDialog();
        Assert.True(content.gameObject.activeSelf);
        Assert.Equal(("Vincent", "Robot", Color.blue), (content.Hero1NameText.text, content.Hero2NameText.text, content.Hero2NameText.color));
        void Click() { Input.SetMousePosition(new Vector3(960, 100)); Input.SetMouseButton(0, true); Engine.RunFrame(); Input.SetMouseButton(0, false); Engine.RunFrame(); }
        (bool, bool, string, string) Shown() => (content.Hero1Text.gameObject.activeSelf, content.Hero2Text.gameObject.activeSelf, content.Hero1Text.text, content.Hero2Text.text);

        Assert.Equal((true, false, "Hello", ""), Shown());
        Frames(0.5f);
        Assert.Equal("Idle", listener.ActiveStateName);
        Frames(0.7f);
        Assert.Equal("Click2ContinueOn", listener.ActiveStateName);
        Frames(2f);
        Assert.Equal((true, false, "Hello", ""), Shown());
        Click();
        Assert.Equal((true, false, "Hello\nAgain", ""), Shown());
        Click();
        Assert.Equal((true, true, "Hello\nAgain", "Beep"), Shown());
        Click();
        Assert.Equal((true, true, "Hello\nAgain", "Boop"), Shown());
        Assert.Equal(4, C<AudioSource>(g).playedOneShots.Count);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.name == "voiceOver"));
        Click();
        Assert.False(content.gameObject.activeSelf);
        Assert.Equal("After", listener.ActiveStateName);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.name == "voiceOver"));
    }

    // ---- U4 toasts ----

    [Fact]
    public void U4_Toasts_ShowOneAtATime_DrawnInOnGUI_RepeatExtendsTheCurrentOne()
    {
        string[] Drawn() => GUI.drawnThisFrame.Select(d => d.text).ToArray();
        Toast.MakeToast("First");
        Toast.MakeToast("Second");
        Engine.RunFrame();
        Assert.Equal(new[] { "First" }, Drawn());
        Frames(2f);
        Toast.MakeToast("First");
        Frames(1.5f);
        Assert.Equal(new[] { "First" }, Drawn());
        Frames(1.5f);
        Assert.Equal(new[] { "Second" }, Drawn());
        var label = GUI.drawnThisFrame[0];
        Assert.Equal(TextAnchor.MiddleCenter, label.style.alignment);
        Assert.True(label.rect.y + label.rect.height < Screen.height && label.rect.y > Screen.height / 2);
        Frames(3f);
        Assert.Empty(Drawn());
        Assert.Null(GameObject.Find("Toast Message"));
    }

    // ---- U5 pause and back ----

    [Fact]
    public void U5_MenuPanel_PausesGameAndSceneAudio_ResumeButtonRestoresSpeed_HideStartsFadeOut()
    {
        var scene = Obj("Scene");
        var ambience = Make("Ambience", scene.transform, typeof(AudioSource));
        C<AudioSource>(ambience).clip = Clip("wind", 30); C<AudioSource>(ambience).loop = true;
        On(ambience);
        var music = C<AudioSource>(Obj("Music", null, typeof(AudioSource)));
        music.clip = Clip("song", 30); music.Play();
        var ctr = Make("Controllers", null, typeof(TimeController));
        ctr.tag = "Controllers";
        On(ctr);
        var panel = Make("PausePanel", null, typeof(MenuPanel));
        Fsm(panel, "FadeIn", false); var fadeOut = Fsm(panel, "FadeOut", false);
        var resume = C<Button>(Obj("ResumeButton", panel.transform, typeof(Button)));
        Engine.RunFrame();
        Assert.Same(C<TimeController>(ctr), TimeController.Instance);

        On(panel);
        Engine.RunFrame();
        Assert.True(TimeController.Instance.IsPause);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(C<AudioSource>(ambience).isPlaying);
        Assert.True(music.isPlaying);
        TimeController.Instance.SetSpeedMultiplier(2f);
        Assert.Equal(0f, Time.timeScale);

        resume.onClick.Invoke();
        Assert.Equal(2f, Time.timeScale);
        Assert.True(C<AudioSource>(ambience).isPlaying);

        C<MenuPanel>(panel).ShowPanel(false);
        Assert.True(fadeOut.enabled);
        Assert.True(panel.activeSelf);
        TimeController.Instance.SetPause(true);
        panel.SetActive(false);
        Assert.Equal(2f, Time.timeScale);
    }

    [Fact]
    public void U5_BackButton_GoesToTheTopFocus_JoystickSelectionIsRestored_EscapeActivatesObject()
    {
        PlayerInput.SetControlType(PlayerInput.EControlType.Joystick);
        var es = Events();
        var backs = new List<string>();
        (GameObject g, GameObject target) Menu(string n)
        {
            var g = Make(n, null, typeof(InputFocus));
            var target = Obj(n + "Button", g.transform, typeof(Button));
            var f = C<InputFocus>(g);
            f.TargetSelectable = C<Button>(target);
            f.BackPressedActions.BackPressedOnDesktop.AddListener(() => backs.Add(n));
            return (g, target);
        }
        var a = Menu("A"); var b = Menu("B");
        var hidden = Make("Hidden");
        C<BackButtonActivateObject>(Obj("Activator", null, typeof(BackButtonActivateObject))).ActivateObject = hidden;

        On(a.g);
        Assert.Same(a.target, es.currentSelectedGameObject);
        Key(KeyCode.Escape);
        Assert.True(hidden.activeSelf);
        On(b.g);
        Assert.Same(b.target, es.currentSelectedGameObject);
        Button("Fire2");
        b.g.SetActive(false);
        Assert.Same(a.target, es.currentSelectedGameObject);
        Key(KeyCode.Escape);
        Assert.Equal(new[] { "A", "B", "A" }, backs);
        Assert.Single(InputFocus.Stack);
        a.g.SetActive(false);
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
        var menus = Obj("Menus", Obj("CanvasMainCamera", game.transform).transform);
        var screen = Make("MenuScreen", menus.transform);
        var fadeIn = Fsm(screen, "FadeIn", false); var fadeOut = Fsm(screen, "FadeOut", false);
        var menuButton = Obj("TextMenuButton", Obj("MenuButton", Obj("Menu", game.transform.Find("CanvasMainCamera")).transform).transform, typeof(Button));
        var g = Make("Back", null, typeof(BackButtonOnLevel), typeof(AudioSource));
        var back = C<BackButtonOnLevel>(g);
        (back.AudioSource, back.AudioClipShow, back.AudioClipHide) = (C<AudioSource>(g), Clip("show", 0.2f), Clip("hide", 0.2f));
        On(g);
        Engine.RunFrame();

        goOrThrow.enabled = false;
        Key(KeyCode.Escape);
        Assert.False(screen.activeSelf);
        goOrThrow.enabled = true;
        Key(KeyCode.Escape);
        Assert.True(screen.activeSelf);
        Assert.True(fadeIn.enabled);
        Assert.False(goOrThrow.enabled);
        Assert.Equal("show", back.AudioSource.playedOneShots.Single().name);
        Key(KeyCode.Escape);
        Assert.True(fadeOut.enabled);
        Assert.Equal(2, back.AudioSource.playedOneShots.Count);
        Assert.True(C<Button>(menuButton).interactable);
    }

    [Fact]
    public void U5_Bag_OpensFromInventoryButtonOnMainCanvas_ClosesAnExtraPanel()
    {
        PlayerInput.SetControlType(PlayerInput.EControlType.Joystick);
        Sound(NewMixer());
        Events();
        Input0((InputAction.Inventory, "Inventory"));
        Player();
        var root = Make("CanvasRoot"); root.tag = "CanvasRoot";
        var action = Make("Action", Obj("Bag", Obj("Bag", root.transform).transform).transform);
        On(root);
        PlayMakerGlobals.Instance.Variables.GetFsmFloat("Bag").Value = 1f;
        Obj("CanvasMainCamera", null, typeof(InputFocus));
        var bag = C<Bag>(Obj("BagControl", null, typeof(Bag)));
        (bag.OpenBagClip, bag.CloseBagClip) = (Clip("open", 0.5f), Clip("close", 0.5f));
        Engine.RunFrame();

        Button("Inventory");
        Assert.True(action.activeSelf);
        var sound = C<AudioSource>(GameObject.Find("OpenBagClip"));
        Assert.Equal("open", sound.clip.name);
        Assert.Same(SoundSettings.Instance.SfxMixer, sound.outputAudioMixerGroup);
        Frames(0.6f);
        Assert.Null(GameObject.Find("OpenBagClip"));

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
        Sound(mixer);
        Obj("Scene");
        Input0();
        var ctr = Obj("Controllers", null, typeof(TimeController), typeof(DebugShortcuts));
        var start = Fsm(Obj("Game"), "Start", true, "SceneEnd");
        Engine.RunFrame();

        Key(KeyCode.F3);
        Assert.Equal(1f, Time.timeScale);
        foreach (var k in Unlock) Key(k);
        Assert.True(DebugShortcuts.DebugModeEnabled);
        Assert.Contains(GUI.drawnThisFrame, d => d.kind == "TextField" && d.text.StartsWith("CHEAT MODE ENABLED!"));
        Frames(2.1f);
        Assert.Empty(GUI.drawnThisFrame);

        Key(KeyCode.F3);
        Assert.Equal(2f, Time.timeScale);
        Key(KeyCode.M);
        Assert.Equal(-80f, Mixer(mixer, "MusicVolume"));
        Key(KeyCode.M);
        Assert.Equal(0f, Mixer(mixer, "MusicVolume"));
        Key(KeyCode.S);
        Assert.Equal(-80f, Mixer(mixer, "SfxVolume"));
        C<TimeController>(ctr).SetPause(true);
        Key(KeyCode.F5);
        Assert.Equal("SceneEnd", start.ActiveStateName);
        Assert.Equal(2f, Time.timeScale);
    }

    [Fact]
    public void U6_DebugShortcuts_FiveFingersHeldTenSeconds_UnlockWithToast()
    {
        Application.SetPlatform(RuntimePlatform.Android, true);
        Obj("Scene");
        Obj("Cheats", null, typeof(TimeController), typeof(DebugShortcuts));
        Touch[] Fingers(int n) => Enumerable.Range(0, n).Select(i => new Touch(i, new Vector2(100 * i, 100), TouchPhase.Stationary)).ToArray();
        Input.SetTouches(Fingers(5));
        Frames(9f);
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
    public void U7_ScrollPastThresholdTogglesGlobalZoom_StopsHero_ZoomableScalesAndPans()
    {
        var zoom = PlayMakerGlobals.Instance.Variables.GetFsmBool("Zoom");
        Events();
        Input0();
        var player = Player();
        var g = Make("Zoom", null, typeof(AudioSource), typeof(CameraZoomController));
        C<AudioSource>(g).clip = Clip("zoom", 1);
        Engine.SetField(C<CameraZoomController>(g), "zoomSoundSource", C<AudioSource>(g));
        On(g);
        var map = Make("Map", null, typeof(RectTransform), typeof(ZoomableObject));
        C<RectTransform>(map).sizeDelta = new Vector2(1920, 1080);
        C<RectTransform>(map).anchoredPosition = new Vector2(10, 20);
        On(map);
        player.transform.position = new Vector3(3, 1, 4);
        Engine.RunFrames(2);

        void Scroll(float notches) { Input.SetScroll(new Vector2(0, notches)); Engine.RunFrame(); }
        Scroll(3);
        Assert.False(zoom.Value);
        Assert.Equal(1f + 90 * 0.1f / 60, map.transform.localScale.x, 3);
        Scroll(4);
        Assert.True(zoom.Value);
        Assert.True(C<AudioSource>(g).isPlaying);
        Assert.Equal(new Vector3(3, 0, 4), C<Pathfinding.RichAIHitPoint>(player.gameObject).RequestedDestination);
        Scroll(4);
        Assert.True(zoom.Value);
        Scroll(-4);
        Assert.False(zoom.Value);

        Input.SetMousePosition(new Vector3(500, 500)); Engine.RunFrame();
        Input.SetMouseButton(0, true); Engine.RunFrame();
        Input.SetMousePosition(new Vector3(600, 450)); Engine.RunFrame();
        Input.SetMouseButton(0, false); Engine.RunFrame();
        Assert.Equal(new Vector2(110, -30), C<RectTransform>(map).anchoredPosition);
    }

    [Theory]
    [InlineData(false, 2f)]
    [InlineData(true, 3f)]
    public void U7_ZoomableObject_ClampsScaleToPlatformMaximum_AndPanToTheZoomedRect(bool mobile, float maxScale)
    {
        Application.SetPlatform(mobile ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer, mobile);
        Events();
        Input0();
        var map = Make("Map", null, typeof(RectTransform), typeof(ZoomableObject));
        var rt = C<RectTransform>(map);
        rt.sizeDelta = new Vector2(800, 600);
        On(map);
        void Zoom(float amount)
        {
            if (!mobile) { Input.SetScroll(new Vector2(0, amount / 30)); Engine.RunFrame(); return; }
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
        Drag(new Vector2(300, 0));
        Assert.Equal(Vector2.zero, rt.anchoredPosition);
        Zoom(60000);
        Assert.Equal(maxScale, map.transform.localScale.x);
        Drag(new Vector2(-100000, 100000));
        Assert.Equal(new Vector2(-400 * (maxScale - 1), 300 * (maxScale - 1)), rt.anchoredPosition);
        Zoom(-60000);
        Assert.Equal(1f, map.transform.localScale.x);
        Assert.Equal(Vector2.zero, rt.anchoredPosition);
    }
}
