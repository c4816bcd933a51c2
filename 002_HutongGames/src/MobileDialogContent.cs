/*
 * Holds inspector references to two heroes' name and text fields and a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileDialogContent : MonoBehaviour {

    public Text Hero1NameText;
    public Text Hero2NameText;
    public Text Hero1Text;
    public Text Hero2Text;
    public AudioClip ClickSound;
}
