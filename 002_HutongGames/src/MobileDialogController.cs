/*
 * Plays a two-speaker dialog from an inspector list of localized lines. StartDialog shows the
 * dialog panel, fills in the speaker names and colors, and runs a coroutine. For each line, that
 * coroutine plays a click sound and the line's voice-over on a temporary AudioSource, writes the
 * text into one of two speaker slots, and waits until the continue button is pressed. Awake must
 * run first, because it finds the content panel and AudioSource that everything else uses. When
 * the list runs out, the panel is hidden and the PlayMaker event "After" is broadcast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MobileDialogController : MonoBehaviour
{
    private const string DIALOG_FINISHED_EVENT = "After";
    private const string CLICK_ON_EVENT = "Click2ContinueOn";
    private const string CLICK_OFF_EVENT = "Click2ContinueOff";

    public enum DisplayType
    {
        Next,
        ReplacePrevious,
        AppendToPrevious
    };

    [System.Serializable]
    public class Parameters
    {
        [TermsPopup]
        public string Hero1Name;
        public Color Hero1Color;

        [TermsPopup]
        public string Hero2Name;
        public Color Hero2Color;

        public Button ClickToContinueButton;
    }

    [System.Serializable]
    public class DialogPoint
    {
        [TermsPopup]
        public string Text;
        public AudioClip VoiceOver;
        public DisplayType DisplayAs;
    }

    //Inspector Parameters
    [SerializeField] private Parameters parameters;
    [SerializeField] private List<DialogPoint> dialog;

    //Private members
    private MobileDialogContent content;
    private AudioSource audio;
    private bool continueClicked;
    /// <summary>
    /// Seconds after a line starts before the continue prompt is shown through the Click2ContinueOn
    /// event.
    /// </summary>
    private const float TIME_TO_CLICK = 1f;

    public void StartDialog()
    {
        parameters.ClickToContinueButton.onClick.AddListener(ClickToContinueClicked);
        content.gameObject.SetActive(true);
        content.Hero1NameText.text = LocalizationManager.GetTermTranslation(parameters.Hero1Name);
        content.Hero2NameText.text = LocalizationManager.GetTermTranslation(parameters.Hero2Name);
        content.Hero1NameText.color = parameters.Hero1Color;
        content.Hero2NameText.color = parameters.Hero2Color;
        SetHeroActive(false, 0);
        SetHeroActive(false, 1);
        StartCoroutine(DialogRoutine());
    }

    private void SetHeroActive(bool active, int heroIndex)
    {
        if (heroIndex == 0)
        {
            content.Hero1NameText.gameObject.SetActive(active);
            content.Hero1Text.gameObject.SetActive(active);
        }
        else
        {
            content.Hero2NameText.gameObject.SetActive(active);
            content.Hero2Text.gameObject.SetActive(active);
        }
    }

    private void SetHeroText(string textTerm, int heroIndex)
    {
        if (heroIndex == 0)
        {
            content.Hero1Text.text = LocalizationManager.GetTermTranslation(textTerm);
        }
        else
        {
            content.Hero2Text.text = LocalizationManager.GetTermTranslation(textTerm);
        }
    }

    private void AppendHeroText(string textTerm, int heroIndex)
    {
        if (heroIndex == 0)
        {
            content.Hero1Text.text = content.Hero1Text.text + "\n" + LocalizationManager.GetTermTranslation(textTerm);
        }
        else
        {
            content.Hero2Text.text = content.Hero2Text.text + "\n" + LocalizationManager.GetTermTranslation(textTerm);
        }
    }

    private void Awake()
    {
        content = GetComponentInChildren<MobileDialogContent>(true);
        content.gameObject.SetActive(false);
        audio = GetComponent<AudioSource>();
    }

    private IEnumerator DialogRoutine()
    {
        // heroIndex is the slot the next Next line goes to: 0 for the first speaker and 1 for the
        // second, advancing and wrapping after each line.
        int heroIndex = 0;
        for(int i=0; i < dialog.Count; i++)
        {
            DialogPoint currentPoint = dialog[i];

            audio.PlayOneShot(content.ClickSound);

            // Each line gets its own AudioSource object, which WaitForClipOrClick destroys once
            // the line is dismissed.
            AudioSource vo = new GameObject("voiceOver").AddComponent<AudioSource>();
            if(SoundSettings.Instance != null)
            {
                vo.outputAudioMixerGroup = SoundSettings.Instance.VoiceMixer;
            }
            vo.clip = currentPoint.VoiceOver;
            vo.loop = false;
            vo.Play();

            if (currentPoint.DisplayAs == DisplayType.AppendToPrevious ||
                currentPoint.DisplayAs == DisplayType.ReplacePrevious)
            {
                // Replace and append lines step back to the slot that spoke last. For example,
                // after the second speaker's line heroIndex is 0, so it drops to -1 and wraps to
                // 1. The increment after the wait then restores it, so these lines do not use up a
                // turn.
                heroIndex--;
                if (heroIndex == -1)
                {
                    heroIndex = 1;
                }
                if (currentPoint.DisplayAs == DisplayType.ReplacePrevious)
                {
                    SetHeroText(currentPoint.Text, heroIndex);
                }
                else
                {
                    AppendHeroText(currentPoint.Text, heroIndex);
                }
            }
            else if (heroIndex == 0)
            {
                // When the first speaker starts a new exchange, the second speaker's slot is
                // hidden; the second speaker's turn leaves the first slot visible.
                SetHeroActive(true, 0);
                SetHeroText(currentPoint.Text, 0);
                SetHeroActive(false, 1);
            }
            else if (heroIndex == 1)
            {
                SetHeroActive(true, 1);
                SetHeroText(currentPoint.Text, 1);
            }

            yield return WaitForClipOrClick(vo);
            heroIndex++;
            if (heroIndex == 2)
            {
                heroIndex = 0;
            }
        }

        content.gameObject.SetActive(false);

        PlayMakerFSM.BroadcastEvent(DIALOG_FINISHED_EVENT);
    }

    private IEnumerator WaitForClipOrClick(AudioSource src)
    {
        // The loop ends only when the continue button sets continueClicked, and the voice-over
        // finishing does not end the wait. Resetting the flag here drops any click made before
        // this line began.
        continueClicked = false;
        float timer = 0;
        bool continueVisible = false;
        while(true)
        {
            if(timer > TIME_TO_CLICK && ! continueVisible)
            {
                // Raised once per line, on the first frame after more than TIME_TO_CLICK seconds
                // have accumulated.
                PlayMakerFSM.BroadcastEvent(CLICK_ON_EVENT);
                continueVisible = true;
            }
            if (continueClicked)
            {
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        Destroy(src.gameObject);
        // Hides the continue prompt before the next line starts.
        PlayMakerFSM.BroadcastEvent(CLICK_OFF_EVENT);
        continueClicked = false;
    }

    private void ClickToContinueClicked()
    {
        continueClicked = true;
    }
}
