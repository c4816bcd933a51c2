/*
 * Kills the first robot tagged "EnemyF" that enters this trigger. It disables the robot's Follow
 * component and PlayMakerFSM, swaps the mesh to _mat[1], sets the dead animator flag and stops its
 * audio. It then shows shock, spark and detached death effects. After three seconds Wait3s calls
 * EnemyDying, which undoes the effects, adds one to the global EnemiesKilled, and deactivates the
 * robot and this trap's sphere and collider objects.
 */
using System.Collections;
using UnityEngine;

public class TeslaCoil_EnemyFDead_4 : MonoBehaviour
{

    private GameObject Enemy;
    private GameObject _MeshRenderer;
    private Animator _AnimatorComponent;

    public GameObject _SparkRobot1;
    public GameObject _SparkRobot2;
    public GameObject _SparkRobot3;
    public GameObject _SparkRobot4;

    public GameObject _Enemy1;
    public GameObject _Enemy2;
    public GameObject _Enemy3;
    public GameObject _Enemy4;

    public GameObject _FX;
    public GameObject _Sphere;
    public GameObject _SphereX;

    public GameObject _EnemyCollider;

    public Material[] _mat;

    /// <summary>
    /// Makes the trap single use: it is set before any other step and not reset in this class.
    /// </summary>
    public bool _used = false;

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "EnemyF" && !_used)
        {
            _used = true;

            Enemy = other.gameObject;
            (Enemy.GetComponent("Follow") as MonoBehaviour).enabled = false;

            var playMakerFSM = Enemy.GetComponent<PlayMakerFSM>();
            playMakerFSM.enabled = false;



            // SendMessage invokes a method named Stop on the robot's components and logs an error
            // if none has one.
            Enemy.SendMessage("Stop");

            GameObject Enemygo = Enemy.transform.Find("P_SlicerDicer").gameObject;

            _MeshRenderer = Enemygo.transform.Find("LowPolySlicerDicer").gameObject;

            Renderer rend = _MeshRenderer.GetComponent<Renderer>();
            rend.sharedMaterial = _mat[1];


            _AnimatorComponent = Enemygo.GetComponent<Animator>();
            _AnimatorComponent.SetBool("dead", true);

            AudioSource audioSource = Enemy.GetComponent<AudioSource>();
            audioSource.Stop();

            GameObject EnemyShockEffectgo = Enemy.transform.Find("ShockDead").gameObject;
            EnemyShockEffectgo.SetActive(true);

            // There are up to four inspector pairs. The spark robot is chosen by reference
            // equality of the victim with _Enemy1 to _Enemy4.
            if (Enemy == _Enemy1)
            {
                _SparkRobot1.SetActive(true);
            }

            if (Enemy == _Enemy2)
            {
                _SparkRobot2.SetActive(true);
            }

            if (Enemy == _Enemy3)
            {
                _SparkRobot3.SetActive(true);
            }

            if (Enemy == _Enemy4)
            {
                _SparkRobot4.SetActive(true);
            }

            GameObject EnemyGamego = Enemy.transform.Find("Dead").gameObject;
            Debug.Log(EnemyGamego);
            // Unparented before showing so that deactivating Enemy in EnemyDying does not hide it.
            EnemyGamego.transform.parent = null;
            EnemyGamego.SetActive(true);
            StartCoroutine(Wait3s());
        }

    }

    void EnemyDying()
    {

        GameObject EnemyShockEffectgo = Enemy.transform.Find("ShockDead").gameObject;
        EnemyShockEffectgo.SetActive(false);

        if (Enemy == _Enemy1)
        {
            _SparkRobot1.SetActive(false);
        }

        if (Enemy == _Enemy2)
        {
            _SparkRobot2.SetActive(false);
        }

        if (Enemy == _Enemy3)
        {
            _SparkRobot3.SetActive(false);
        }

        if (Enemy == _Enemy4)
        {
            _SparkRobot4.SetActive(false);
        }

        //Karma Bot killed +1
        int EnemiesKilled = HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled").Value;
        EnemiesKilled += 1;
        HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled").Value = EnemiesKilled;

        // Turns off the trap's effects, shows _SphereX in place of _Sphere and deactivates
        // _EnemyCollider.
        _FX.SetActive(false);
        _Sphere.SetActive(false);
        _SphereX.SetActive(true);
        _EnemyCollider.SetActive(false);

        Enemy.SetActive(false);


    }

    private IEnumerator Wait3s()
    {
        // Delay in scaled time: EnemyDying runs three game seconds after the hit, and later in
        // real time if the game is paused or slowed.
        yield return new WaitForSeconds(3.0f);
        EnemyDying();
    }


}
