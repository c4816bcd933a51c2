/*
 * One-shot trigger that kills the first robot tagged "Enemy" or "EnemyS" to enter it. On entry it
 * stops the robot's movement and logic, swaps its mesh material and sets the animator's dead flag.
 * It also silences the robot and shows shock, spark and death effects. Three seconds later Wait3s
 * calls EnemyDying, which hides those effects, adds one to the global PlayMaker EnemiesKilled,
 * switches this trap's own objects and deactivates the robot. Enemy holds the victim between the
 * two steps.
 */
using System.Collections;
using UnityEngine;

public class TeslaCoil_EnemyDead_3 : MonoBehaviour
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
    /// Set on the first enemy hit and never cleared in this class, so each instance kills at most
    /// one robot and later triggers are ignored.
    /// </summary>
    public bool _used = false;

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Enemy" && !_used)
        {
            _used = true;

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

            // Enemy is compared by reference to the inspector slots. Only the matching spark robot
            // is shown, and none if the victim is in no slot.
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
            // Detached from the robot so it stays active when EnemyDying later deactivates Enemy,
            // since a child of an inactive object is inactive too.
            EnemyGamego.transform.parent = null;
            EnemyGamego.SetActive(true);
            StartCoroutine(Wait3s());
        }

        // This branch does not disable a PlayMakerFSM, and it finds the mesh one level deeper,
        // under rc12.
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

        //Karma Bot killed +1

        int EnemiesKilled = HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled").Value;
        // Read, increment and write back: a global value of 4 becomes 5.
        EnemiesKilled += 1;
        HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled").Value = EnemiesKilled;


        _FX.SetActive(false);
        _Sphere.SetActive(false);
        _SphereX.SetActive(true);
        _EnemyCollider.SetActive(false);

        Enemy.SetActive(false);


    }

    private IEnumerator Wait3s()
    {
        // WaitForSeconds counts scaled time, so while Time.timeScale is 0 the death step is held
        // back.
        yield return new WaitForSeconds(3.0f);
        EnemyDying();
    }


}
