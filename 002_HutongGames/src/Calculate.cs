/*
 * Every frame, mirrors the global HitPoint through HeroPosition on the X–Z plane, writes the
 * result to ThrowTarget, and writes its offset from the hero to Raycast.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class Calculate : MonoBehaviour
{
    public Vector3 Hero;
    public Vector3  HitPoint;
    public Vector3 Throw;
    public Vector3 RayCast;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {   
        Hero = FsmVariables.GlobalVariables.GetFsmVector3("HeroPosition").Value;
        HitPoint = FsmVariables.GlobalVariables.GetFsmVector3("HitPoint").Value;
        // Throw is 2·Hero − HitPoint; for example, hero x 2 and hit x 5 give throw x −1 and
        // Raycast x −3, pointing away from the hit. Y is never written.
        Throw.x = Hero.x- (HitPoint.x-Hero.x);
        Throw.z = Hero.z- (HitPoint.z-Hero.z);
        var throwTargetVariable = FsmVariables.GlobalVariables.FindFsmVector3("ThrowTarget");
        throwTargetVariable.Value = Throw;
        RayCast.x = Throw.x - Hero.x;
        RayCast.z = Throw.z - Hero.z;
        var raycastVariable = FsmVariables.GlobalVariables.FindFsmVector3("Raycast");
        raycastVariable.Value = RayCast;
        
  
    }
}
