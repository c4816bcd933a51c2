/*
 * Each frame copies the PlayMaker global bool HeroMoving into _HeroMoving and clears _Destination
 * while it is true; nothing here sets _Destination back to true.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace Assets.Scripts
{
    public class MessangerRobot : MonoBehaviour
    {
        public bool _Destination;
        public bool _HeroMoving;

        void OnEnable()
        {

        }

        void OnDisable()
        {

        }

        void Update()
        {
            _HeroMoving = FsmVariables.GlobalVariables.GetFsmBool("HeroMoving").Value;
            if (_HeroMoving)
            {
                _Destination = false;
            }
        }
    }
}
