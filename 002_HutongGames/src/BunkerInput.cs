/*
 * Turns a pointer release over the world into either triggering an interaction or giving the hero
 * a move target. Each frame it raycasts the pointer against the UI, and only a release with no UI
 * hit now or on the previous frame goes on to a physics raycast. If the hit object's parent has an
 * "Action" child, that child is activated when the player's capsule already overlaps the hit;
 * otherwise the hit's position goes to MoveHero.HitPoint. Hits without an Action sibling do
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;

public class BunkerInput : MonoBehaviour
{
	private static List<RaycastResult> uiRaycasts = new List<RaycastResult>();
	private Camera mainCamera;
	private Collider[] rcResult = new Collider[8];
	private PointerEventData rcPointer;
	private CapsuleCollider playerCollider;
	private MoveHero playerMove;

	private bool wasOverUI = false;


	private void Start()
	{
		rcPointer = new PointerEventData(EventSystem.current);
		this.playerCollider = GameObject.FindGameObjectWithTag("Player").GetComponent<CapsuleCollider>();
		this.playerMove = this.playerCollider.GetComponent<MoveHero>();
		this.mainCamera = Camera.main;
	}

	private void Update()
	{
		rcPointer.position = InputUtils.GetPointerPosition();
		uiRaycasts.Clear();
		EventSystem.current.RaycastAll(rcPointer, uiRaycasts);
		if (!wasOverUI && uiRaycasts.Count == 0 && InputUtils.GetPointerUpEvent())
		{
			Ray ray = this.mainCamera.ScreenPointToRay(new Vector3(InputUtils.GetPointerPosition().x, InputUtils.GetPointerPosition().y, 0f));
			// The mask is Unity's Ignore Raycast layer mask, so only colliders on that layer
			// within 1000 units are hit.
			if (Physics.Raycast(ray, out RaycastHit raycastHit, 1000f, Physics.IgnoreRaycastLayer))
			{
				Transform action = null;
				if (raycastHit.transform.parent != null)
				{
					action = raycastHit.transform.parent.Find("Action");
				}
				if (action != null)
				{
					// For example, height 2, radius 0.5, centre zero and scale 1 put the end
					// points 0.5 above and below the position, with a test radius of 0.6 after the
					// 20% margin.
					Vector3 capsuleTop = this.playerCollider.transform.position + this.playerCollider.transform.localScale.y * (this.playerCollider.center + Vector3.up * (this.playerCollider.height / 2f - this.playerCollider.radius));
					Vector3 capsuleBottom = this.playerCollider.transform.position + this.playerCollider.transform.localScale.y * (this.playerCollider.center + Vector3.up * (-this.playerCollider.height / 2f + this.playerCollider.radius));
					int overlapCount = Physics.OverlapCapsuleNonAlloc(capsuleTop, capsuleBottom, this.playerCollider.radius * this.playerCollider.transform.localScale.x * 1.2f, this.rcResult, Physics.IgnoreRaycastLayer);
					for (int i = 0; i < overlapCount; i++)
					{
						if (this.rcResult[i].transform == raycastHit.transform && raycastHit.transform.parent != null)
						{
							action.gameObject.SetActive(true);
							return;
						}
					}
					this.playerMove.HitPoint = raycastHit.transform.position;
				}
			}
		}

		// Stored so that a release on the frame after the pointer leaves UI is ignored.
		wasOverUI = uiRaycasts.Count > 0;
	}
}
