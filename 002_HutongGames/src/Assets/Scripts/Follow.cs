/*
 * Drives a pathfinding agent that chases the player and up to eight bomb objects, choosing between
 * them by line of sight. Each frame Update copies every bomb's Down flag from its ThrowBomb
 * PlayMaker FSM and feeds the agent's speed to the Animator. While no bomb is chosen (SeeBomb is
 * 0), Update also raycasts toward all bombs and the player through Ray. A nonzero SeeBomb sends
 * control to the matching GoFollowBomb method. That method paths to the bomb, turns to face it
 * once the target-reached event sets _Destination, and resets SeeBomb to 0 when the bomb is no
 * longer down. Update depends on Start having filled the FSM references.
 */
using UnityEngine;
using Pathfinding;
using HutongGames.PlayMaker;

namespace Assets.Scripts
{
    /// <summary>
    /// Needs a RichAITarget on the same GameObject: Awake subscribes to its targetReached event,
    /// and every path request below goes through it.
    /// </summary>
    public class Follow : MonoBehaviour
	{
		/// <summary>
		/// Public, but Awake overwrites it with the component on this object, so an inspector
		/// assignment has no effect.
		/// </summary>
		public RichAITarget richAITarget;

        /// <summary>
        /// Player object; its position is the path target in GoFollowHero and the direction of the
        /// last raycast in Ray.
        /// </summary>
        public GameObject Hero;
		/// <summary>
		/// Bombs are numbered 1 to 8 to match the SeeBomb values, the tags Bomb1 to Bomb8 that Ray
		/// checks, and the FSM bools read in Update. All eight must be assigned, since Start, Ray
		/// and Update dereference each one.
		/// </summary>
		public GameObject Bomb1;
        public GameObject Bomb2;
        public GameObject Bomb3;
        public GameObject Bomb4;
        public GameObject Bomb5;
        public GameObject Bomb6;
        public GameObject Bomb7;
        public GameObject Bomb8;

        /// <summary>
        /// Per-bomb copies of the FSM bool of the same name, refreshed at the top of every Update;
        /// after arrival a GoFollowBomb method ends its chase as soon as its flag reads false.
        /// </summary>
        public bool Bomb1Down;
        public bool Bomb2Down;
        public bool Bomb3Down;
        public bool Bomb4Down;
        public bool Bomb5Down;
        public bool Bomb6Down;
        public bool Bomb7Down;
        public bool Bomb8Down;

        /// <summary>
        /// Set true when the last raycast in Ray hits the Player tag and false when it hits
        /// something else; left unchanged when that ray hits nothing within 100 units.
        /// </summary>
        public bool SeePlayer;
        /// <summary>
        /// Index of the bomb being chased: 0 means none, and 1 to 8 select GoFollowBomb1 to
        /// GoFollowBomb8 in Update. Ray only runs while it is 0, and only the GoFollowBomb methods
        /// set it back to 0.
        /// </summary>
        public int SeeBomb;

        /// <summary>
        /// Index 0 is the normal material and index 1 the one shown within 10 units of a chased
        /// bomb, so at least two entries are needed.
        /// </summary>
        public Material[] _mat;

        /// <summary>
        /// Set true by the targetReached listener; cleared when a bomb chase starts or ends and
        /// when a moving player is seen. While true, the follow methods turn in place instead of
        /// setting a new path target.
        /// </summary>
        public bool _Destination;
        /// <summary>
        /// Copy of the global PlayMaker bool HeroMoving; Ray uses it to decide whether an earlier
        /// arrival at the player is discarded.
        /// </summary>
        public bool _HeroMoving;

        /// <summary>
        /// Marks that the current bomb chase has started, so the first GoFollowBomb call clears
        /// _Destination once and later calls leave it alone.
        /// </summary>
        public bool _seeandgo;
        public bool _seeandgoHero;

        /// <summary>
        /// Magnitude of the agent's velocity, sent to the Animator as "speed" each frame.
        /// </summary>
        public float RobotSpeed;
		/// <summary>
		/// The FSM named ThrowBomb on each bomb object, found in Start. A bomb without one leaves
		/// its field null, and Update reads all eight without a null check.
		/// </summary>
		private PlayMakerFSM Bomb1fsmInterface;
        private PlayMakerFSM Bomb2fsmInterface;
        private PlayMakerFSM Bomb3fsmInterface;
        private PlayMakerFSM Bomb4fsmInterface;
        private PlayMakerFSM Bomb5fsmInterface;
        private PlayMakerFSM Bomb6fsmInterface;
        private PlayMakerFSM Bomb7fsmInterface;
        private PlayMakerFSM Bomb8fsmInterface;


        private Animator _AnimatorComponent;
		/// <summary>
		/// Awake reads the Animator from this object unconditionally, so it must be set even when
		/// the Animator sits on this same GameObject.
		/// </summary>
		public GameObject _AnimatorGameObject; // Your Animator Object Here (Only used if it is different than the Script Holder Object)

		/// <summary>
		/// Scratch values reused by the follow methods: the flattened direction to the current
		/// target and the rotation that faces it.
		/// </summary>
		Vector3 targetPoint;
		Quaternion targetRotation;

        /// <summary>
        /// Effect object that stays switched on only while the robot is within 10 units of a chased
        /// bomb whose Down flag is still true.
        /// </summary>
        public GameObject _Shock;
        /// <summary>
        /// Object whose Renderer is tinted red in Start and gets its material swapped from _mat
        /// near bombs.
        /// </summary>
        public GameObject _MeshRenderer;


		 
		private void OnEnable ()
		{
		
		}
		
		private void OnDisable ()
		{
		
		}

		/// <summary>
		/// Listener for RichAITarget.targetReached, registered in Awake. It only raises
		/// _Destination, which the follow methods check to switch from pathing to turning.
		/// </summary>
		public void OnTargetReached () {
			_Destination = true;
		}
		
		
		private void Awake()
		{
			richAITarget = GetComponent<RichAITarget>();
            // Registered in Awake, so the listener is in place before Update sets any path target.
            richAITarget.targetReached.AddListener(() => this.OnTargetReached());


            _AnimatorComponent = _AnimatorGameObject.GetComponent<Animator>();
            Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
        }

		private void Start()
		{
            Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
            // Reading material gives this renderer its own copy, so the red tint leaves the shared
            // asset unchanged.
            _renderer.material.color = Color.red;

            // Each of the eight loops keeps the first PlayMakerFSM on the bomb whose FsmName is
            // ThrowBomb and stops there; other FSMs on the same object are ignored.
            PlayMakerFSM[] runningFSMs = Bomb1.GetComponents<PlayMakerFSM>();
			foreach (PlayMakerFSM fsm in runningFSMs)
			{
				if (fsm.FsmName == "ThrowBomb")
				{
					Bomb1fsmInterface = fsm;
					break;
				}	
			}

            PlayMakerFSM[] runningFSMs2 = Bomb2.GetComponents<PlayMakerFSM>();
			foreach (PlayMakerFSM fsm in runningFSMs2)
			{
				if (fsm.FsmName == "ThrowBomb")
				{
					Bomb2fsmInterface = fsm;
					break;
				}	
			}

			PlayMakerFSM[] runningFSMs3 = Bomb3.GetComponents<PlayMakerFSM>();
			foreach (PlayMakerFSM fsm in runningFSMs3)
			{
				if (fsm.FsmName == "ThrowBomb")
				{
					Bomb3fsmInterface = fsm;
					break;
				}	
			}

			PlayMakerFSM[] runningFSMs4 = Bomb4.GetComponents<PlayMakerFSM>();
			foreach (PlayMakerFSM fsm in runningFSMs4)
			{
				if (fsm.FsmName == "ThrowBomb")
				{
					Bomb4fsmInterface = fsm;
					break;
				}	
			}

			PlayMakerFSM[] runningFSMs5 = Bomb5.GetComponents<PlayMakerFSM>();
			foreach (PlayMakerFSM fsm in runningFSMs5)
			{
				if (fsm.FsmName == "ThrowBomb")
				{
					Bomb5fsmInterface = fsm;
					break;
				}	
			}

			PlayMakerFSM[] runningFSMs6 = Bomb6.GetComponents<PlayMakerFSM>();
			foreach (PlayMakerFSM fsm in runningFSMs6)
			{
				if (fsm.FsmName == "ThrowBomb")
				{
					Bomb6fsmInterface = fsm;
					break;
				}	
			}

			PlayMakerFSM[] runningFSMs7 = Bomb7.GetComponents<PlayMakerFSM>();
			foreach (PlayMakerFSM fsm in runningFSMs7)
			{
				if (fsm.FsmName == "ThrowBomb")
				{
					Bomb7fsmInterface = fsm;
					break;
				}	
			}

			// Last lookup. Every BombNfsmInterface has to be filled by now, because Update reads
			// them from its first frame.
			PlayMakerFSM[] runningFSMs8 = Bomb8.GetComponents<PlayMakerFSM>();
			foreach (PlayMakerFSM fsm in runningFSMs8)
			{
				if (fsm.FsmName == "ThrowBomb")
				{
					Bomb8fsmInterface = fsm;
					break;
				}	
			}
		}

		/// <summary>
		/// Called only from Ray, when the player is visible and no bomb is chosen. Until
		/// targetReached fires, it keeps pointing the agent at the player's current position; after
		/// that it only rotates toward the player.
		/// </summary>
		void GoFollowHero ()
		{

            if (!_Destination){
                richAITarget.targetPosition = Hero.transform.position;
            }
            else
            {
                // Replacing the player's y with the robot's own keeps the direction horizontal, so
                // the robot yaws without tilting; for example, robot at (0,0,0) and player at
                // (3,2,4) gives (3,0,4).
                targetPoint = new Vector3(Hero.transform.position.x, transform.position.y, Hero.transform.position.z) - transform.position;
		        targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                // Slerp factor deltaTime * 10: at 60 fps that is about 0.017 * 10 ≈ 0.17, so each
                // frame covers roughly a sixth of the remaining angle. The bomb methods use 5 and
                // turn half as fast.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
            }
            
        	
		}

        /// <summary>
        /// Runs each frame while SeeBomb is 1. It paths to Bomb1 until targetReached sets
        /// _Destination, then faces it. On the first frame after arrival that Bomb1Down is false,
        /// it deactivates Bomb1 and returns SeeBomb to 0, so Update resumes scanning with Ray.
        /// </summary>
        void GoFollowBomb1()
        {
            // On the first call of a chase, clear any arrival left over from following the player,
            // so the agent paths to the bomb rather than turning in place.
            if (!_seeandgo)
            {
                _seeandgo = true;
                _Destination = false;
            }
            if (!_Destination)
            {
                // Re-read every frame before arrival, so a moving bomb keeps redirecting the
                // agent.
                richAITarget.targetPosition = Bomb1.transform.position;
            }
            else
            {
                targetPoint = new Vector3(Bomb1.transform.position.x, transform.position.y, Bomb1.transform.position.z) - transform.position;
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

                float dist = Vector3.Distance(transform.position, Bomb1.transform.position);
                // Within 10 units, show the near material and the shock effect. Both stay on only
                // while Bomb1Down is true, because the reset just below undoes them in the same
                // frame when it is false.
                if (dist < 10f)
                {
                    Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
                    _renderer.sharedMaterial = _mat[1];
                    _Shock.SetActive(true);
                    // The bomb is no longer down: undo the effect, clear the chase state and hide
                    // the bomb. An inactive bomb's collider cannot be hit, so the next scan cannot
                    // pick it again while it stays inactive.
                    if (!Bomb1Down)
                    {
                        _Shock.SetActive(false);
                        _renderer.sharedMaterial = _mat[0];
                        _seeandgo = false;
                        SeeBomb = 0;

                        _Destination = false;
                        Bomb1.SetActive(false);
                    }
                    
                }
                else if (!Bomb1Down)
                {
                    // The robot arrived but is 10 units or more away. End the chase the same way
                    // without touching the material or effect. While the bomb is still down and
                    // far off, the robot only keeps turning.
                    Bomb1.SetActive(false);
                    _seeandgo = false;
                    SeeBomb = 0;
                    _Destination = false;
                }
                  
                    
            }
                
        }
        /// <summary>
        /// Same steps as GoFollowBomb1 for Bomb2 and Bomb2Down, selected when SeeBomb is 2. For
        /// example, after arriving 6 units away with Bomb2Down true, the robot keeps turning with
        /// _mat[1] and the shock shown. On the frame Bomb2Down turns false, it restores _mat[0],
        /// hides Bomb2 and sets SeeBomb to 0.
        /// </summary>
        void GoFollowBomb2()
        {
            if (!_seeandgo)
            {
                _seeandgo = true;
                _Destination = false;
            }
            if (!_Destination)
            {
                richAITarget.targetPosition = Bomb2.transform.position;
            }
            else
            {
                targetPoint = new Vector3(Bomb2.transform.position.x, transform.position.y, Bomb2.transform.position.z) - transform.position;
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

                float dist = Vector3.Distance(transform.position, Bomb2.transform.position);
                if (dist < 10f)
                {
                    Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
                    _renderer.sharedMaterial = _mat[1];
                    _Shock.SetActive(true);
                    if (!Bomb2Down)
                    {
                        _Shock.SetActive(false);
                        _renderer.sharedMaterial = _mat[0];
                        _seeandgo = false;
                        SeeBomb = 0;

                        _Destination = false;
                        Bomb2.SetActive(false);
                    }
                    
                }
                else if (!Bomb2Down)
                {
                    Bomb2.SetActive(false);
                    _seeandgo = false;
                    SeeBomb = 0;
                    _Destination = false;
                }
                  
                    
            }
                
        }
        /// <summary>
        /// Bomb3 counterpart, run while SeeBomb is 3. Arrival comes from the pathfinding event, not
        /// from the 10-unit check, so a robot stopped 12 units away with Bomb3Down false skips the
        /// material swap and goes straight to the reset branch.
        /// </summary>
        void GoFollowBomb3()
        {
            if (!_seeandgo)
            {
                _seeandgo = true;
                _Destination = false;
            }
            if (!_Destination)
            {
                richAITarget.targetPosition = Bomb3.transform.position;
            }
            else
            {
                targetPoint = new Vector3(Bomb3.transform.position.x, transform.position.y, Bomb3.transform.position.z) - transform.position;
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

                float dist = Vector3.Distance(transform.position, Bomb3.transform.position);
                if (dist < 10f)
                {
                    Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
                    _renderer.sharedMaterial = _mat[1];
                    _Shock.SetActive(true);
                    if (!Bomb3Down)
                    {
                        _Shock.SetActive(false);
                        _renderer.sharedMaterial = _mat[0];
                        _seeandgo = false;
                        SeeBomb = 0;

                        _Destination = false;
                        Bomb3.SetActive(false);
                    }
                    
                }
                else if (!Bomb3Down)
                {
                    Bomb3.SetActive(false);
                    _seeandgo = false;
                    SeeBomb = 0;
                    _Destination = false;
                }
                  
                    
            }
                
        }
        /// <summary>
        /// Bomb4 counterpart, run while SeeBomb is 4. If Bomb4Down is false on the arrival frame,
        /// the chase ends at once and the robot barely turns toward the bomb.
        /// </summary>
        void GoFollowBomb4()
        {
            if (!_seeandgo)
            {
                _seeandgo = true;
                _Destination = false;
            }
            if (!_Destination)
            {
                richAITarget.targetPosition = Bomb4.transform.position;
            }
            else
            {
                targetPoint = new Vector3(Bomb4.transform.position.x, transform.position.y, Bomb4.transform.position.z) - transform.position;
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

                float dist = Vector3.Distance(transform.position, Bomb4.transform.position);
                if (dist < 10f)
                {
                    Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
                    _renderer.sharedMaterial = _mat[1];
                    _Shock.SetActive(true);
                    if (!Bomb4Down)
                    {
                        _Shock.SetActive(false);
                        _renderer.sharedMaterial = _mat[0];
                        _seeandgo = false;
                        SeeBomb = 0;

                        _Destination = false;
                        Bomb4.SetActive(false);
                    }
                    
                }
                else if (!Bomb4Down)
                {
                    Bomb4.SetActive(false);
                    _seeandgo = false;
                    SeeBomb = 0;
                    _Destination = false;
                }
                  
                    
            }
                
        }
        /// <summary>
        /// Bomb5 counterpart, run while SeeBomb is 5. Turning uses factor 5, so at 30 fps
        /// (deltaTime about 0.033) each frame closes about a sixth of the remaining angle.
        /// </summary>
        void GoFollowBomb5()
        {
            if (!_seeandgo)
            {
                _seeandgo = true;
                _Destination = false;
            }
            if (!_Destination)
            {
                richAITarget.targetPosition = Bomb5.transform.position;
            }
            else
            {
                targetPoint = new Vector3(Bomb5.transform.position.x, transform.position.y, Bomb5.transform.position.z) - transform.position;
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

                float dist = Vector3.Distance(transform.position, Bomb5.transform.position);
                if (dist < 10f)
                {
                    Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
                    _renderer.sharedMaterial = _mat[1];
                    _Shock.SetActive(true);
                    if (!Bomb5Down)
                    {
                        _Shock.SetActive(false);
                        _renderer.sharedMaterial = _mat[0];
                        _seeandgo = false;
                        SeeBomb = 0;

                        _Destination = false;
                        Bomb5.SetActive(false);
                    }
                    
                }
                else if (!Bomb5Down)
                {
                    Bomb5.SetActive(false);
                    _seeandgo = false;
                    SeeBomb = 0;
                    _Destination = false;
                }
                  
                    
            }
                
        }
        /// <summary>
        /// Bomb6 counterpart, run while SeeBomb is 6. Assigning sharedMaterial replaces the
        /// renderer's tinted copy from Start, so after the first close chase the robot shows
        /// _mat[0] instead of red.
        /// </summary>
        void GoFollowBomb6()
        {
            if (!_seeandgo)
            {
                _seeandgo = true;
                _Destination = false;
            }
            if (!_Destination)
            {
                richAITarget.targetPosition = Bomb6.transform.position;
            }
            else
            {
                targetPoint = new Vector3(Bomb6.transform.position.x, transform.position.y, Bomb6.transform.position.z) - transform.position;
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

                float dist = Vector3.Distance(transform.position, Bomb6.transform.position);
                if (dist < 10f)
                {
                    Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
                    _renderer.sharedMaterial = _mat[1];
                    _Shock.SetActive(true);
                    if (!Bomb6Down)
                    {
                        _Shock.SetActive(false);
                        _renderer.sharedMaterial = _mat[0];
                        _seeandgo = false;
                        SeeBomb = 0;

                        _Destination = false;
                        Bomb6.SetActive(false);
                    }
                    
                }
                else if (!Bomb6Down)
                {
                    Bomb6.SetActive(false);
                    _seeandgo = false;
                    SeeBomb = 0;
                    _Destination = false;
                }
                  
                    
            }
                
        }
        /// <summary>
        /// Bomb7 counterpart, run while SeeBomb is 7. While any bomb chase runs, Update skips Ray,
        /// so the player is not tracked and SeePlayer is not updated until the chase ends.
        /// </summary>
        void GoFollowBomb7()
        {
            if (!_seeandgo)
            {
                _seeandgo = true;
                _Destination = false;
            }
            if (!_Destination)
            {
                richAITarget.targetPosition = Bomb7.transform.position;
            }
            else
            {
                targetPoint = new Vector3(Bomb7.transform.position.x, transform.position.y, Bomb7.transform.position.z) - transform.position;
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

                float dist = Vector3.Distance(transform.position, Bomb7.transform.position);
                if (dist < 10f)
                {
                    Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
                    _renderer.sharedMaterial = _mat[1];
                    _Shock.SetActive(true);
                    if (!Bomb7Down)
                    {
                        _Shock.SetActive(false);
                        _renderer.sharedMaterial = _mat[0];
                        _seeandgo = false;
                        SeeBomb = 0;

                        _Destination = false;
                        Bomb7.SetActive(false);
                    }
                    
                }
                else if (!Bomb7Down)
                {
                    Bomb7.SetActive(false);
                    _seeandgo = false;
                    SeeBomb = 0;
                    _Destination = false;
                }
                  
                    
            }
                
        }
        /// <summary>
        /// Bomb8 counterpart, run while SeeBomb is 8. Ray scans this bomb first, so it is chosen
        /// only when no lower-numbered bomb is visible in the same scan.
        /// </summary>
        void GoFollowBomb8()
        {
            if (!_seeandgo)
            {
                _seeandgo = true;
                _Destination = false;
            }
            if (!_Destination)
            {
                richAITarget.targetPosition = Bomb8.transform.position;
            }
            else
            {
                targetPoint = new Vector3(Bomb8.transform.position.x, transform.position.y, Bomb8.transform.position.z) - transform.position;
                
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

                float dist = Vector3.Distance(transform.position, Bomb8.transform.position);
                if (dist < 10f)
                {
                    Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
                    _renderer.sharedMaterial = _mat[1];
                    _Shock.SetActive(true);
                    if (!Bomb8Down)
                    {
                        _Shock.SetActive(false);
                        _renderer.sharedMaterial = _mat[0];
                        _seeandgo = false;
                        SeeBomb = 0;

                        _Destination = false;
                        Bomb8.SetActive(false);
                    }
                    
                }
                else if (!Bomb8Down)
                {
                    Bomb8.SetActive(false);
                    _seeandgo = false;
                    SeeBomb = 0;
                    _Destination = false;
                }
                  
                    
            }
                
        }
        


        /// <summary>
        /// Scans line of sight from one unit above the robot's pivot. Bombs are tested from 8 down
        /// to 1, and each hit overwrites SeeBomb, so the lowest-numbered visible bomb wins: if
        /// bombs 3 and 6 are both visible, SeeBomb ends as 3. The player ray then acts only if no
        /// bomb was seen.
        /// </summary>
        void Ray()
        {
            //Ray Bomb8

            RaycastHit hit0;
            // The bomb rays have no length limit, so a bomb counts as seen at any distance as long
            // as the first collider along the ray carries its tag.
            Vector3 forward0 = Bomb8.transform.position - transform.position;

            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward0, out hit0))
            {
                // Only the first collider hit is checked, so any object in between blocks the
                // sight.
                if (hit0.transform.tag == "Bomb8")
                {
                    Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit0.point, Color.green, 1f);
                    SeeBomb = 8;
                    // Turns path searching back on, since the player branch below may have
                    // switched it off on an earlier scan.
                    richAITarget.canSearchPath = true;
                }
            }
            //Ray Bomb7

            RaycastHit hit1;
            Vector3 forward1 = Bomb7.transform.position - transform.position;

            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward1, out hit1))
            {
                if (hit1.transform.tag == "Bomb7")
                {
                    Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit1.point, Color.green, 1f);
                    SeeBomb = 7;
                    richAITarget.canSearchPath = true;
                }
            }
            //Ray Bomb6

            RaycastHit hit2;
            Vector3 forward2 = Bomb6.transform.position - transform.position;

            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward2, out hit2))
            {
                if (hit2.transform.tag == "Bomb6")
                {
                    Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit2.point, Color.green, 1f);
                    SeeBomb = 6;
                    richAITarget.canSearchPath = true;
                }
            }
            //Ray Bomb5

            RaycastHit hit3;
            Vector3 forward3 = Bomb5.transform.position - transform.position;

            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward3, out hit3))
            {
                if (hit3.transform.tag == "Bomb5")
                {
                    Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit3.point, Color.green, 1f);
                    SeeBomb = 5;
                    richAITarget.canSearchPath = true;
                }
            }
            //Ray Bomb4

            RaycastHit hit4;
            Vector3 forward4 = Bomb4.transform.position - transform.position;

            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward4, out hit4))
            {
                if (hit4.transform.tag == "Bomb4")
                {
                    Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit4.point, Color.green, 1f);
                    SeeBomb = 4;
                    richAITarget.canSearchPath = true;
                }
            }
            //Ray Bomb3

            RaycastHit hit5;
            Vector3 forward5 = Bomb3.transform.position - transform.position;

            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward5, out hit5))
            {
                if (hit5.transform.tag == "Bomb3")
                {
                    Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit5.point, Color.green, 1f);
                    SeeBomb = 3;
                    richAITarget.canSearchPath = true;
                }
            }
            //Ray Bomb2

            RaycastHit hit6;
            Vector3 forward6 = Bomb2.transform.position - transform.position;

            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward6, out hit6))
            {
                if (hit6.transform.tag == "Bomb2")
                {
                    Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit6.point, Color.green, 1f);
                    SeeBomb = 2;
                    richAITarget.canSearchPath = true;
                }
            }
            //Ray Bomb1

            RaycastHit hit7;
            Vector3 forward7 = Bomb1.transform.position - transform.position;

            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward7, out hit7))
            {
                if (hit7.transform.tag == "Bomb1")
                {
                    Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit7.point, Color.green, 1f);
                    SeeBomb = 1;
                    richAITarget.canSearchPath = true;
                }
            }


            RaycastHit hit;
            Vector3 forward = Hero.transform.position - transform.position;
            Debug.Log(SeeBomb);

            // Unlike the bomb rays, this one stops at 100 units. When it hits nothing, neither
            // branch runs, so SeePlayer and canSearchPath keep their previous values.
            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward, out hit, 100))
            {
                Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit.point, Color.green, 1f);
                if (hit.transform.tag == "Player")
                {
                    SeePlayer = true;
                    richAITarget.canSearchPath = true;
                    // SeeBomb can still be 0 here only if none of the bomb rays above hit.
                    if (SeeBomb == 0)
                    {
                        // A moving player clears _Destination, so GoFollowHero sets a fresh path
                        // target at the new position. A standing player keeps any earlier arrival,
                        // so the robot only turns to face them.
                        if (_HeroMoving)
                        {
                            Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit.point, Color.red, 1f);
                            _Destination = false;
                            GoFollowHero();

                        }
                        else
                        {
                            Debug.DrawLine(transform.position + new Vector3(0, 1, 0), hit.point, Color.red, 1f);

                            GoFollowHero();
                        }
                    }
                }
                else
                {

                    // Something other than the player blocks the view: stop path searching, unless
                    // a bomb was just spotted and needs the search kept on.
                    if (SeeBomb == 0)
                    {
                        richAITarget.canSearchPath = false;
                    }
                    SeePlayer = false;
                }


            }

        }
       
        /// <summary>
        /// Disables this component, which stops Update and all chasing, and switches off both path
        /// searching and the RichAITarget component itself. Nothing in this class turns them back
        /// on.
        /// </summary>
        public void Stop()
        {
            enabled = false;
            richAITarget.canSearchPath = false;
			richAITarget.enabled = false;

        }
        // Update is called once per frame
        void Update()
        {

			// Copy each bomb's FSM flag first, so this frame's chase decisions use current values.
			// Each ThrowBomb FSM must expose a bool named after its own bomb, such as Bomb3Down
			// for Bomb3.
			Bomb1Down = Bomb1fsmInterface.FsmVariables.GetFsmBool("Bomb1Down").Value;
            Bomb2Down = Bomb2fsmInterface.FsmVariables.GetFsmBool("Bomb2Down").Value;
			Bomb3Down = Bomb3fsmInterface.FsmVariables.GetFsmBool("Bomb3Down").Value;
            Bomb4Down = Bomb4fsmInterface.FsmVariables.GetFsmBool("Bomb4Down").Value;
			Bomb5Down = Bomb5fsmInterface.FsmVariables.GetFsmBool("Bomb5Down").Value;
            Bomb6Down = Bomb6fsmInterface.FsmVariables.GetFsmBool("Bomb6Down").Value;
			Bomb7Down = Bomb7fsmInterface.FsmVariables.GetFsmBool("Bomb7Down").Value;
            Bomb8Down = Bomb8fsmInterface.FsmVariables.GetFsmBool("Bomb8Down").Value;

            // Measured before any target change this frame, so the Animator reflects the movement
            // from the previous path step.
            RobotSpeed = richAITarget.Velocity.magnitude;


            _AnimatorComponent.SetFloat("speed", RobotSpeed);

            // Scanning happens only while no bomb is chosen; once a chase begins, it continues
            // until the GoFollowBomb method resets SeeBomb.
            if (SeeBomb == 0)
            {
                Ray();
            }
            // Read after Ray has already run, so Ray's decision about the player used last frame's
            // value.
            _HeroMoving = HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmBool("HeroMoving").Value;
          
            // Runs right after Ray, so a bomb spotted this frame gets its first GoFollowBomb call
            // in the same Update. Values outside 1 to 8 do nothing.
            switch (SeeBomb)
            {
                case 1:
                    GoFollowBomb1();
                    break;
                case 2:
                    GoFollowBomb2();
                    break;
                case 3:
                    GoFollowBomb3();
                    break;
                case 4:
                    GoFollowBomb4();
                    break;
                case 5:
                    GoFollowBomb5();
                    break;
                case 6:
                    GoFollowBomb6();
                    break;
                case 7:
                    GoFollowBomb7();
                    break;
                case 8:
                    GoFollowBomb8();
                    break;
            }
        }

       
        
    }
}
