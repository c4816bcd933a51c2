/*
 * Makes a pathfinding agent follow the player only while the global PlayMaker bool HeroMoving is
 * true; otherwise the agent stops and turns to face the player. Update also passes the agent's
 * speed to the Animator each frame.
 */
using UnityEngine;
using Pathfinding;
using HutongGames.PlayMaker;

namespace Assets.Scripts
{
    public class FollowRadarRobot : MonoBehaviour
	{


        public GameObject Hero;

        public bool _HeroMoving;

        public float RobotSpeed;

       /// <summary>
       /// Taken from _AnimatorGameObject in Awake, so that field must be assigned.
       /// </summary>
       private Animator _AnimatorComponent;
		public GameObject _AnimatorGameObject; // Your Animator Object Here (Only used if it is different than the Script Holder Object)

		Vector3 targetPoint;
		Quaternion targetRotation;

        public GameObject _Shock;
        public GameObject _MeshRenderer;


        /// <summary>
        /// Fetched from this GameObject in Awake and used by every Update.
        /// </summary>
        private RichAITarget richAITarget;
		private void OnEnable ()
		{
		
		}
		
		private void OnDisable ()
		{
		
		}

		
		private void Awake()
		{
            richAITarget = GetComponent<RichAITarget>();


            _AnimatorComponent = _AnimatorGameObject.GetComponent<Animator>();
            Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();
            
        }

		private void Start()
		{
            Renderer _renderer = _MeshRenderer.GetComponent<Renderer>();



        }

        // Update is called once per frame
        void Update()
        {

            RobotSpeed = richAITarget.Velocity.magnitude;


            _AnimatorComponent.SetFloat("speed", RobotSpeed);
            _HeroMoving = HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmBool("HeroMoving").Value;

            if (_HeroMoving)
            {
                richAITarget.targetPosition = Hero.transform.position;
                richAITarget.canSearchPath = true;
            }
            else
            {
                // Targeting its own position and forcing a path update halts the agent before
                // searching is switched off. The turn below flattens the player's height, so the
                // robot only yaws.
                richAITarget.targetPosition = transform.position;
                richAITarget.UpdatePath();
                richAITarget.canSearchPath = false;

                targetPoint = new Vector3(Hero.transform.position.x, transform.position.y, Hero.transform.position.z) - transform.position;
                targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
            }
        }

      
    }
}
