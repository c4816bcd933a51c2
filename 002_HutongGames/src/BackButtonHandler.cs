/*
 * Turns back input into one stored action through a single persistent component:
 * SetBackClickedAction creates the hidden handler on first use, and Update runs the action on
 * Escape, or on non-mobile platforms also on Fire2.
 */
using UnityEngine;

public class BackButtonHandler : MonoBehaviour
{
    private static BackButtonHandler instance;

    //Things that need to be done when [back button] is clicked
    private BackButtonEvent onBackClicked;

    private static BackButtonHandler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject handlerObject = new GameObject("BackButtonHandler");
                handlerObject.hideFlags = HideFlags.HideInHierarchy;
                // AddComponent runs Awake at once; instance is still null there, so Awake keeps
                // this component and marks its object to survive scene loads.
                instance = handlerObject.AddComponent<BackButtonHandler>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Replaces any earlier action rather than adding to it; passing null clears it.
    /// </summary>
    public static void SetBackClickedAction(BackButtonEvent onBackClicked)
    {
        Instance.onBackClicked = onBackClicked;
    }

    void Awake()
    {
        if (instance != null)
        {
            // Any later copy destroys its own object so only the first handler stays.
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Application.isMobilePlatform)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackClicked();
            }
        }
        else
        {
            // Call BackClicked() if escape or Fire2 was pressed
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2"))
            {
                BackClicked();
            }
        }
    }


    private void BackClicked()
    {
        if (onBackClicked != null)
        {
            onBackClicked.Invoke();
        }
    }
}
