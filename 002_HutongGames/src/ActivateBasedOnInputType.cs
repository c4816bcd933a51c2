using UnityEngine;

/// <summary>
/// MonoBehaviour used to activate target objects only when the object tagged as "Player" is playing with a matching input type.
/// </summary>
public class ActivateBasedOnInputType : MonoBehaviour
{
	#region Types
	[System.Serializable]
	private class CheckPair : ISerializationCallbackReceiver
	{
		[HideInInspector]
		[SerializeField]
		private string name;

		public PlayerInput.EInputType	InputType;
		public GameObject				Target;

		public void OnAfterDeserialize()
		{
			// Update the name after deserializing so the inspector shows the input type. This is purely cosmetic.
			this.name = this.InputType.ToString();
		}

		public void OnBeforeSerialize()
		{
		}
	}
	#endregion

	#region  Inspector Variables
	/// <summary>
	/// Array of check pairs used to inititalize all of the input type <see cref="GameObject"/> toggles.
	/// </summary>
	[SerializeField]
	private CheckPair[] setup = new CheckPair[ 0 ];
	#endregion

	#region Unity Methods
	/// <summary>
	/// Loop through all of the <see cref="CheckPair"/> array values, and set their target <see cref="GameObject"/>'s active state to true if the player's
	/// current input type matches their input type property.
	/// </summary>
	private void OnEnable()
	{
		// Needs an object tagged "Player" that has a PlayerInput; otherwise this line throws.
		PlayerInput playerInput = GameObject.FindGameObjectWithTag( "Player" ).GetComponent<PlayerInput>();

		foreach ( var pair in setup )
		{
			// Checked only on enable, so a later input type change shows only after the next
			// re-enable. Every Target must be assigned. If pairs share a target, the last one
			// wins.
			pair.Target.SetActive( playerInput.InputType == pair.InputType );
		}
	}
	#endregion
}
