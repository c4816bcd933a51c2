/*
 * At start, switches localization to the language saved in player prefs; a name the manager does
 * not know leaves the language unchanged.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Language : MonoBehaviour
{
    public string LanguageName;
    void Start ()
    {
        LanguageName = PlayerPrefs.GetString ("I2 Language");
        if(LocalizationManager.HasLanguage(LanguageName)) LocalizationManager.CurrentLanguage = LanguageName;
    }
}
