/*
 * One-shot trigger that kills the first robot entering with tag "Enemy", "EnemyS" or "EnemyR".
 * Each branch disables the robot's movement component (Follow, or FollowRadarRobot for "EnemyR")
 * and swaps the mesh material to _mat[1]. It also sets the animator's dead flag, stops the robot's
 * audio, shows shock, spark and death effects, and starts Wait3s. After three seconds EnemyDying
 * hides the shock and spark, increments the global PlayMaker EnemiesKilled, swaps this trap's
 * sphere objects and deactivates the robot. Enemy carries the victim from the trigger to
 * EnemyDying.
 */
using System.Collections;
using UnityEngine;

public class TeslaCoil_EnemyRDead_3 : MonoBehaviour
{

    private GameObject Enemy;
    private GameObject _MeshRenderer;
    private Animator _AnimatorComponent;

    public GameObject _SparkRobot1;
    public GameObject _SparkRobot2;
    public GameObject _SparkRobot3;

    public GameObject _Enemy1;
    public GameObject _Enemy2;
    public GameObject _Enemy3;

    public GameObject _FX;
    public GameObject _Sphere;
    public GameObject _SphereX;

    public GameObject _EnemyCollider;

    public Material[] _mat;

    /// <summary>
    /// Every branch tests !_used and sets it first, so at most one branch runs in an instance's
    /// lifetime, and any robot entering later is ignored.
    /// </summary>
    public bool _used = false;

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Enemy" && !_used)
        {
            _used = true;

            // Stored because EnemyDying, three seconds later, needs the same robot; with _used set
            // it cannot be overwritten in between.
            Enemy = other.gameObject;


            (Enemy.GetComponent("Follow") as MonoBehaviour).enabled = false;

            var playMakerFSM = Enemy.GetComponent<PlayMakerFSM>();
            playMakerFSM.enabled = false;

            Enemy.SendMessage("Stop");

            GameObject Enemygo = Enemy.transform.Find("FightBot1").gameObject;
            _MeshRenderer = Enemygo.transform.Find("FBotmesh").gameObject;

            Renderer rend = _MeshRenderer.GetComponent<Renderer>();
            // Index 1 is read, so _mat needs at least two entries.
            rend.sharedMaterial = _mat[1];


            _AnimatorComponent = Enemygo.GetComponent<Animator>();
            _AnimatorComponent.SetBool("dead", true);

            AudioSource audioSource = Enemy.GetComponent<AudioSource>();
            audioSource.Stop();

            GameObject EnemyShockEffectgo = Enemy.transform.Find("ShockDead").gameObject;
            EnemyShockEffectgo.SetActive(true);

            // Slots are compared by reference; a robot not assigned to _Enemy1 to _Enemy3 gets no
            // spark robot.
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

            GameObject EnemyGamego = Enemy.transform.Find("Dead").gameObject;
            Debug.Log(EnemyGamego);
            // Detached so the death object survives Enemy.SetActive(false) in EnemyDying.
            EnemyGamego.transform.parent = null;
            EnemyGamego.SetActive(true);
            StartCoroutine(Wait3s());
        }

        // The "EnemyS" body keeps its PlayMakerFSM enabled and has its mesh under
        // FightBot1/rc12/FBotmesh.
        if (other.tag == "EnemyS" && !_used)
        {
            _used = true;

            Enemy = other.gameObject;
            (Enemy.GetComponent("Follow") as MonoBehaviour).enabled = false;

            Enemy.SendMessage("Stop");

            GameObject Enemygo = Enemy.transform.Find("FightBot1").gameObject;

            //EnemySpider3
            GameObject EnemySpider3go = Enemygo.transform.Find("rc12").gameObject;
            _MeshRenderer = EnemySpider3go.transform.Find("FBotmesh").gameObject;

            Renderer rend = _MeshRenderer.GetComponent<Renderer>();
            rend.sharedMaterial = _mat[1];

            _AnimatorComponent = Enemygo.GetComponent<Animator>();
            _AnimatorComponent.SetBool("dead", true);

            AudioSource audioSource = Enemy.GetComponent<AudioSource>();
            audioSource.Stop();

            GameObject EnemyShockEffectgo = Enemy.transform.Find("ShockDead").gameObject;
            EnemyShockEffectgo.SetActive(true);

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

            GameObject EnemyGamego = Enemy.transform.Find("Dead").gameObject;
            Debug.Log(EnemyGamego);
            EnemyGamego.transform.parent = null;
            EnemyGamego.SetActive(true);
            StartCoroutine(Wait3s());
        }

        // Radar robots use FollowRadarRobot rather than Follow, but otherwise the same hierarchy
        // as "Enemy".
        if (other.tag == "EnemyR" && !_used)
        {
            _used = true;

            Enemy = other.gameObject;

            (Enemy.GetComponent("FollowRadarRobot") as MonoBehaviour).enabled = false;

            var playMakerFSM = Enemy.GetComponent<PlayMakerFSM>();
            playMakerFSM.enabled = false;

            Enemy.SendMessage("Stop");

            GameObject Enemygo = Enemy.transform.Find("FightBot1").gameObject;
            _MeshRenderer = Enemygo.transform.Find("FBotmesh").gameObject;

            Renderer rend = _MeshRenderer.GetComponent<Renderer>();
            rend.sharedMaterial = _mat[1];


            _AnimatorComponent = Enemygo.GetComponent<Animator>();
            _AnimatorComponent.SetBool("dead", true);

            AudioSource audioSource = Enemy.GetComponent<AudioSource>();
            audioSource.Stop();

            GameObject EnemyShockEffectgo = Enemy.transform.Find("ShockDead").gameObject;
            EnemyShockEffectgo.SetActive(true);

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

            GameObject EnemyGamego = Enemy.transform.Find("Dead").gameObject;
            Debug.Log(EnemyGamego);
            EnemyGamego.transform.parent = null;
            EnemyGamego.SetActive(true);
            StartCoroutine(Wait3s());
        }

    }

    void EnemyDying()
    {

        // Looked up again from Enemy, which still has its ShockDead child; only Dead was
        // unparented.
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

        //Karma Bot killed +1

        int EnemiesKilled = HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled").Value;
        // Example: EnemiesKilled 2 becomes 3. The count is shared through PlayMaker's global
        // variables.
        EnemiesKilled += 1;
        HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled").Value = EnemiesKilled;


        _FX.SetActive(false);
        _Sphere.SetActive(false);
        _SphereX.SetActive(true);
        _EnemyCollider.SetActive(false);

        // Deactivating the robot also hides its remaining children, including ShockDead.
        Enemy.SetActive(false);


    }

    private IEnumerator Wait3s()
    {
        // Scaled-time wait: at Time.timeScale 0.5 the three seconds take six real seconds, and at
        // 0 it waits until unpaused.
        yield return new WaitForSeconds(3.0f);
        EnemyDying();
    }


}
