/*
 * Makes Escape toggle the in-level menu screen. If the menu is hidden and its button is
 * interactable, Escape opens it and fades it in; if the menu is shown, Escape starts the menu's
 * FadeOut FSMs. Start finds the player's Go or Throw FSM and the menu objects under the scene's
 * Game root, and disables the component when a lookup fails. Opening the menu stops and disables
 * that FSM.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BackButtonOnLevel : MonoBehaviour {
	private static BackButtonOnLevel instance;
    public AudioSource AudioSource;
    public AudioClip AudioClipShow;
    public AudioClip AudioClipHide;

    private PlayMakerFSM goOrThrowFSM;
    private Button menuButton;
    private GameObject menuScreen;

	/// <summary>
	/// Only the first instance survives, and later ones destroy their whole GameObject, not just
	/// this component.
	/// </summary>
	void Awake () {
		if (instance != null) {
			Destroy (gameObject);
		} else {
			instance = this;
		}
	}

	void Start () {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if(player == null) {
            enabled = false;
            return;
        }

        goOrThrowFSM = player.GetComponents<PlayMakerFSM>()
            .ToList()
            .Find(x => x.FsmName == "Go or Throw");

        if(goOrThrowFSM == null) {
            Debug.LogError("There is no Go or Throw FSM on the Player, the script wont function!");
            enabled = false;
        }

		GameObject game = GameObject.Find ("Game");
		if (game == null) {
            enabled = false;
            return;
        }

        Transform menuScreenTransform = game.transform.Find("CanvasMainCamera/Menus/MenuScreen");
        menuScreen = menuScreenTransform != null ? menuScreenTransform.gameObject : null;
        if(menuScreen == null) {
            enabled = false;
            return;
        }

        Transform menuButtonTransform = game.transform.Find("CanvasMainCamera/Menu/MenuButton/TextMenuButton");
        menuButton = menuButtonTransform != null ? menuButtonTransform.GetComponent<Button>() : null;
        if(menuButton == null) {
            enabled = false;
            return;
        }
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
            // While the menu is hidden and the Go or Throw FSM is disabled, Escape does nothing
            // and plays no sound.
            if(!menuScreen.activeSelf && !goOrThrowFSM.enabled) {
                return;
            }

            bool closing = false;
            if (!menuScreen.activeSelf && menuButton.interactable) {
                OpenMenuScreen();
            }
            else if(menuScreen.activeSelf){
                // Enables every FSM named FadeOut on the menu. This code never deactivates the
                // menu itself, so it is still active when the sound is chosen.
                var fsms = menuScreen.gameObject.GetComponents<PlayMakerFSM>();
                foreach(var f in fsms) {
                    if(f.FsmName == "FadeOut") {
                        f.enabled = true;
                        closing = true;
                    }
                }
            }

            // Read after opening, so the show clip plays on open and the hide clip plays on close,
            // though closing has not yet deactivated the menu.
            PlaySound(menuScreen.activeSelf && !closing ? AudioClipShow : AudioClipHide);
		}
	}

    private void OpenMenuScreen() {
        // SendMessage calls Stop on the player's components before the FSM is switched off and the
        // menu is shown. The menu must carry an FSM named FadeIn, or Find returns null and setting
        // enabled throws.
        goOrThrowFSM.gameObject.SendMessage("Stop");
        goOrThrowFSM.enabled = false;
        menuScreen.SetActive(true);
        menuScreen.gameObject.GetComponents<PlayMakerFSM>()
            .ToList()
            .Find(x => x.FsmName == "FadeIn")
            .enabled = true;
    }

    private void PlaySound(AudioClip clip) {
        if (AudioSource != null && clip != null) {
            AudioSource.PlayOneShot(clip);
        }
    }
}
