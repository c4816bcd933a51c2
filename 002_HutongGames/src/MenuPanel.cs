/*
 * Shows and hides a menu panel. When PauseGame is set, it pauses the TimeController on the object
 * tagged Controllers while the panel is enabled and unpauses it when disabled. Showing activates
 * the object directly, while hiding goes through the FadeOut FSM. Init runs once and finds the
 * FSMs by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{
	public bool PauseGame = true;
	
	TimeController tc;
	bool initialized;
	bool isExtrasPanel;
	
	PlayMakerFSM fadeInFSM;
	PlayMakerFSM fadeOutFSM;
	
	public void ShowPanel(bool show)
	{
		Init();
		
		if (show)
		{
			gameObject.SetActive(true);
		}
		else
		{
			// The object stays active here, because hiding is handed to the FadeOut FSM.
			fadeOutFSM.enabled = true;
		}
	}
	
	void Init()
	{
		if (initialized) return;
		initialized = true;
		
		List<PlayMakerFSM> FSMs = GetComponents<PlayMakerFSM>().ToList();
		fadeInFSM = FSMs.Find(x => x.FsmName == "FadeIn");
		fadeOutFSM = FSMs.Find(x => x.FsmName == "FadeOut");
		
		isExtrasPanel = name.Contains("Extra");
	}
	
	void Start()
	{
		// Passing true also collects buttons on inactive children.
		Button[] buttons = GetComponentsInChildren<Button>(true);
		foreach (Button b in buttons)
		{
			// Buttons whose names contain any of these words unpause the game when clicked.
			if (b.name.Contains("Exit") || b.name.Contains("Restart") || b.name.Contains("Next") || b.name.Contains("Menu") || b.name.Contains("Resume"))
			{
				// tc is only set by OnEnable, and only when PauseGame is on and a "Controllers"
				// object exists; without it there is no pause to undo.
				b.onClick.AddListener(()=> { if (tc != null) tc.SetPause(false); });
			}
		}
	}
	
	void OnEnable()
	{
		if (!PauseGame)
			return;
	
		GameObject Ctr = GameObject.FindGameObjectWithTag("Controllers");
		if (Ctr == null)
			return;
	
		// The TimeController is looked up once and then cached.
		if (tc == null)
			tc = Ctr.GetComponent<TimeController>();

		tc.SetPause(true);
	}
	
	void OnDisable()
	{
		if (!PauseGame)
			return;
	
		GameObject Ctr = GameObject.FindGameObjectWithTag("Controllers");
		if (Ctr == null)
			return;
	
		if (tc == null)
			tc = Ctr.GetComponent<TimeController>();

		tc.SetPause(false);
	}
}
