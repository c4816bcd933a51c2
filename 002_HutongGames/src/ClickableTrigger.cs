/*
 * Marks an object that the hero can be sent to, with an optional "Action" object it can switch on.
 * Start looks up that Action once, first under the parent and then under this object. On mobile,
 * Start also enlarges the sphere and box colliders.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ClickableTrigger : MonoBehaviour, IClickable
{
	public Transform ClickedTransform { get { return  OverrideTargetPoint != null ? OverrideTargetPoint.transform : transform; } } 
	
	#region Serialized fields
		[Tooltip("Point, to which the hero will move. The default (null) value is self."), FormerlySerializedAs("Target")]
		public GameObject OverrideTargetPoint;
	#endregion
	
	#region Protected and Private fields
		private Transform actionObj;
		public float MobileColliderSizeMultiplier = 1.4f;
	#endregion
	
	#region Start
		void Start ()
		{
			// Try to find action object in parent's children, then in self's children
			if (this.transform.parent != null)
				this.actionObj = this.transform.parent.Find("Action");

			if(this.actionObj == null)
			{
				actionObj = this.transform.Find("Action");
			}

			if (Application.isMobilePlatform)
			{
				// Includes inactive children. With the default 1.4, a sphere radius of 0.5 becomes
				// 0.7 and box sizes grow on every axis; other collider types are left unchanged.
				Collider[] colliders = GetComponentsInChildren<Collider>(true);
				foreach (Collider col in colliders) {
					if (col is SphereCollider)
					{
						(col as SphereCollider).radius *= MobileColliderSizeMultiplier;
					}
					else if (col is BoxCollider)
					{
						(col as BoxCollider).size *= MobileColliderSizeMultiplier;
					}
				}
			}
		}
	#endregion
	
	public bool HasAction()
	{
		return this.actionObj != null;
	}

	public void UseAction()
	{
		if (HasAction())
			this.actionObj.gameObject.SetActive(true);
	}
}
