/*
 * A trigger that moves whatever enters it to Target. The player is moved, stopped and has its
 * RichAIHitPoint teleported, and then HeroTeleportedEvent is broadcast if one is set. Any other
 * collider with a RichAITarget in its parents is teleported, and its FollowHero FSM's
 * LastHeroPosition is set to the new spot.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Pathfinding;

public class Teleport3Enemies : MonoBehaviour {

	public GameObject Target;
    public GameEvent HeroTeleportedEvent;

    void OnTriggerEnter(Collider other) {
        if( other.CompareTag( "Player" ) )
        {
            RichAIHitPoint hitPoint = other.GetComponent<RichAIHitPoint>();

            // The transform moves first, so hitPoint.Teleport receives Target's position.
            other.transform.position = Target.transform.position;
            other.GetComponent<Hero>().Stop();

            hitPoint.Teleport( other.transform.position );

            if( HeroTeleportedEvent != null )
            {
                GameEventBroadcaster.Broadcast( HeroTeleportedEvent );
            }
        }
        else
        {
            RichAITarget ai = other.GetComponentInParent<RichAITarget>();
            if( ai != null )
            {
                ai.Teleport( Target.transform.position );

                // Move the last position of the player.
                var followHeroFsm = ai.GetComponents<PlayMakerFSM>().Where( x => x.FsmName == "FollowHero" ).FirstOrDefault();
                if( followHeroFsm != null )
                {
                    var lastHeroPosition = followHeroFsm.FsmVariables.FindFsmVector3( "LastHeroPosition" );
                    if( lastHeroPosition != null )
                        lastHeroPosition.Value = ai.transform.position;
                }
            }
        }

        // Runs for every collider that enters, even one that wasn't moved.
        var listeners = other.GetComponentsInChildren<IOnTeleportedListener>();
        foreach( var listener in listeners )
        {
            listener.OnTeleported();
        }
    }
}
