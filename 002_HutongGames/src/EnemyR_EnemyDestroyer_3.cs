/*
 * Kills enemies that enter this trigger. For objects tagged Enemy, EnemyS or EnemyF, it stops
 * their movement, state machine and audio and sets off their explosion. One second later it counts
 * the kill in PlayMaker's global EnemiesKilled and deactivates the enemy. All three tags go
 * through the same steps.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;

public class EnemyR_EnemyDestroyer_3 : MonoBehaviour
{
    GameObject Enemy;
    GameObject _MeshRenderer;
    Animator _AnimatorComponent;
    public GameObject _Enemy1;
    public GameObject _Enemy2;
    public GameObject _Enemy3;




    private void OnTriggerEnter(Collider other)
    {

        // The steps below expect each tagged enemy to carry a "Follow" component, a PlayMakerFSM,
        // an AudioSource and a child named "Explosion".
        if (other.tag == "Enemy")
        {
            Enemy = other.gameObject;
            (Enemy.GetComponent("Follow") as MonoBehaviour).enabled = false;
            PlayMakerFSM pmFSM = Enemy.GetComponent<PlayMakerFSM>();
            pmFSM.enabled = false;
            Enemy.SendMessage("Stop");
            GameObject _EnemyExplosion = Enemy.transform.Find("Explosion").gameObject;
            AudioSource audio = Enemy.GetComponent<AudioSource>();
            audio.Stop();
            // The explosion is detached before it is activated so it keeps playing after the enemy
            // is deactivated, since a child of an inactive object is inactive too.
            _EnemyExplosion.transform.parent = null;
            _EnemyExplosion.SetActive(true);
            // The enemy is passed to the coroutine instead of being read later from the shared
            // Enemy field, so another enemy entering within the second cannot change which one
            // gets deactivated.
            StartCoroutine(Wait1s(Enemy));
        }
        if (other.tag == "EnemyS")
        {
            Enemy = other.gameObject;
            (Enemy.GetComponent("Follow") as MonoBehaviour).enabled = false;
            PlayMakerFSM pmFSM = Enemy.GetComponent<PlayMakerFSM>();
            pmFSM.enabled = false;
            Enemy.SendMessage("Stop");
            GameObject _EnemyExplosion = Enemy.transform.Find("Explosion").gameObject;
            AudioSource audio = Enemy.GetComponent<AudioSource>();
            audio.Stop();
            _EnemyExplosion.transform.parent = null;
            _EnemyExplosion.SetActive(true);
            StartCoroutine(Wait1s(Enemy));
        }
        if (other.tag == "EnemyF")
        {
            Enemy = other.gameObject;
            (Enemy.GetComponent("Follow") as MonoBehaviour).enabled = false;
            PlayMakerFSM pmFSM = Enemy.GetComponent<PlayMakerFSM>();
            pmFSM.enabled = false;
            Enemy.SendMessage("Stop");
            GameObject _EnemyExplosion = Enemy.transform.Find("Explosion").gameObject;
            AudioSource audio = Enemy.GetComponent<AudioSource>();
            audio.Stop();
            _EnemyExplosion.transform.parent = null;
            _EnemyExplosion.SetActive(true);
            StartCoroutine(Wait1s(Enemy));
        }
    }
    void EnemyDying(GameObject enemy)
    {
        // Reads, increments and writes back the global FSM int, so a count of 4 becomes 5 before
        // the enemy is hidden.
        int enemiesKilled = FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled").Value;
        enemiesKilled++;
        FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled").Value = enemiesKilled;

        enemy.SetActive(false);

    }


    IEnumerator Wait1s(GameObject enemy)
    {
        //yield on a new YieldInstruction that waits for 1 second.
        yield return new WaitForSeconds(1);
        EnemyDying(enemy);
    }
}
