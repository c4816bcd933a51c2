/*
 * Swaps the mouse cursor to a per-tag texture when the pointer is over a tagged UI element or
 * world object, and shows the default cursor otherwise. It runs only on non-mobile platforms and
 * while joystick control is not active. UI takes priority: when any UI element is under the
 * pointer, the world is not raycast.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;

public class CursorController : MonoBehaviour
{
	[Serializable]
	public class CursorSetup
	{
		public string Tag;
		public Texture2D Texture;
		public Vector2 Hotspot;
	}

	private static List<RaycastResult> uiRaycasts = new List<RaycastResult>();
	private Camera mainCamera;
	private PointerEventData rcPointer;
	[SerializeField] private List<CursorSetup> specialCursors = new List<CursorSetup>();
	private Collider[] rcResult = new Collider[8];


	private void Start()
	{
		this.mainCamera = Camera.main;
		rcPointer = new PointerEventData(EventSystem.current);

		if (Application.isMobilePlatform)
		{
			enabled = false;
		}
	}

	private void Update()
	{
		if (!mainCamera)
		{
			return;
		}

		if (PlayerInput.ControlType == PlayerInput.EControlType.Joystick)
		{
			return;
		}

		this.rcPointer.position = Input.mousePosition;
		uiRaycasts.Clear();
		EventSystem.current.RaycastAll(this.rcPointer, uiRaycasts);
		// Resetting first makes the default cursor return whenever no rule below matches.
		ResetCursor();

		if (uiRaycasts.Count > 0)
		{
			for (int i = 0; i < this.specialCursors.Count; i++)
			{
				// Only the topmost UI hit is compared, and the first matching entry in
				// specialCursors wins.
				if (uiRaycasts[0].gameObject.CompareTag(this.specialCursors[i].Tag))
				{
					SetCursor(this.specialCursors[i].Texture, this.specialCursors[i].Hotspot);
					return;
				}
			}	
		}
		else
		{
			Ray ray = this.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			// Hits only colliders on the Ignore Raycast layer within 1000 units.
			if(!Physics.Raycast(ray, out RaycastHit raycastHit, 1000f, Physics.IgnoreRaycastLayer))
			{
				return;
			}
			for (int j = 0; j < this.specialCursors.Count; j++)
			{
				if (raycastHit.transform.gameObject.CompareTag(this.specialCursors[j].Tag))
				{
					SetCursor(this.specialCursors[j].Texture, this.specialCursors[j].Hotspot);
					return;
				}
			}
		}
	}

	private void SetCursor(Texture2D tex, Vector2 hotspot)
	{
		Cursor.SetCursor(tex, hotspot, CursorMode.Auto);
	}

	private void ResetCursor()
	{
		SetCursor(null, Vector2.zero);
	}
}
