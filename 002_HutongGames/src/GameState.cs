using UnityEngine;

/// <summary>
/// Keeps track of global game state flags.
/// </summary>
public class GameState : MonoBehaviour
{
    #region Member Variables
    /// <summary>
    /// Whether or not a tutorial is active in game.
    /// </summary>
    public static bool TutorialOrDialogueActive;

    #endregion

    private void Awake()
    {
        // Static fields outlive scene loads, so each GameState clears the flag when it wakes.
        TutorialOrDialogueActive = false;
    }
}
