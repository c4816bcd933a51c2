/*
 * Reads the pointer position once when the state is entered, using the first active touch on
 * mobile platforms and the mouse elsewhere. OnEnter optionally rescales the pixel position to the
 * reference resolution, writes it to storeVector and finishes the action.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

	[ActionCategory(ActionCategory.Input)]
	[Tooltip("Outputs mouse cursor position every frame, in Pixel Screen Resolution.")]
	public class GetPointerPosition : FsmStateAction
	{
        [ActionSection("Result")]

        [Tooltip("Store result in a Vector3 variable. NOTE: Value will be set to Zero if we run into any error.")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmVector3 storeVector;

        [Tooltip("Check this if you want the Output values to be scaled by Reference Resolution\nMouse Position doesn't represent actual screen size in Pixels when working using a Reference Resolution")]
        public FsmBool scaledByReference = new FsmBool  { Value = true };
        /// <summary>
        /// Used only when scaledByReference is true, as the target size for the rescale.
        /// </summary>
        public FsmVector2 referenceResolution = new FsmVector2 {Value = new Vector2(1920f, 1080f) };

        // Code that runs on entering the state.
        public override void OnEnter()
		{
			Vector3 pos = GetPointerPos();

            if (scaledByReference.Value)
            {
                // For example, on a 1280-pixel-wide screen with the default 1920 reference, x =
                // 640 becomes 640 × 1920 / 1280 = 960.
                pos.x *= referenceResolution.Value.x / Screen.width;
                pos.y *= referenceResolution.Value.y / Screen.height;
            }

            //output to FSMVarialbes now !
            storeVector.Value = pos;
        
        // Finishing here ends the action after a single read.
        Finish();
		}

        // Code that gets mouse position
        private Vector3 GetPointerPos()
        {
            if (Application.isMobilePlatform)
            {
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch touch = Input.GetTouch(i);

                    // Touches that have ended or been cancelled are skipped, and the first
                    // remaining touch by index is returned.
                    if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                    {
                        return touch.position;
                    }
                }

                // With no active touch, the zero vector is stored.
                return Vector3.zero;
            }
            else
            {
                return Input.mousePosition;
            }
        }
    }
