/*
 * On start, sets the Animator's "Current" flag when Level equals the global LevelTotal and, if
 * doStoryCheck is on, Story is below maxStoryValue.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CurrentLevelTint : MonoBehaviour
{
    public int Level = 1;
    public bool doStoryCheck = false;
    public int maxStoryValue;


    private void Start()
    {
        // The float globals are truncated, so a Story of 2.9 counts as 2.
        int current = (int) PlayMakerGlobals.Instance.Variables.GetFsmFloat("LevelTotal").Value;
        int story = (int) PlayMakerGlobals.Instance.Variables.GetFsmFloat("Story").Value;
        if (Level == current && (!doStoryCheck || maxStoryValue > story))
        {
            GetComponent<Animator>().SetBool("Current", true);
        }
    }

}
