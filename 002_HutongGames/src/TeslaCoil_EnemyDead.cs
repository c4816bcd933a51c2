/*
 * A tesla coil trap. An entering "Enemy" or "EnemyS" collider has its movement scripts switched
 * off, its sound stopped, and its ShockDead child and the spark shown. Three seconds later
 * EnemyDying hides those and adds one to PlayMaker's global EnemiesKilled. It also swaps the
 * coil's sphere and collider objects and deactivates the enemy. No flag limits how many enemies
 * the coil can take.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;

public class TeslaCoil_EnemyDead : MonoBehaviour
{
    GameObject Enemy;
    public GameObject _SparkRobot1;
    public GameObject _FX;
    public GameObject _Sphere;
    public GameObject _SphereX;
    public GameObject _EnemyCollider;
    public GameObject _BlockCollider;

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Enemy") {
			// Each entering enemy gets its own wait, and EnemyDying acts on that enemy. "Enemy"
			// objects need FollowHero, FollowBomb, HeroAttack, RichAITarget, an
			// AudioSource and a "ShockDead" child.
			Enemy = other.gameObject;

			(Enemy.GetComponent ("FollowHero") as MonoBehaviour).enabled = false;
			(Enemy.GetComponent ("FollowBomb") as MonoBehaviour).enabled = false;
			(Enemy.GetComponent ("HeroAttack") as MonoBehaviour).enabled = false;
			(Enemy.GetComponent ("RichAITarget") as MonoBehaviour).enabled = false;

			AudioSource audio = Enemy.GetComponent<AudioSource>();
			audio.Stop();

			GameObject shock = Enemy.transform.Find ("ShockDead").gameObject;
			shock.SetActive (true);
			_SparkRobot1.SetActive (true);
			StartCoroutine(Wait3s (Enemy));
		}

		// "EnemyS" objects instead need a "Follow" script and a receiver for the "Stop" message.
		if (other.tag == "EnemyS") {
			Enemy = other.gameObject;

			(Enemy.GetComponent ("Follow") as MonoBehaviour).enabled = false;
			Enemy.SendMessage ("Stop");

			AudioSource audio = Enemy.GetComponent<AudioSource>();
			audio.Stop();

			GameObject shock = Enemy.transform.Find ("ShockDead").gameObject;
			shock.SetActive (true);
			_SparkRobot1.SetActive (true);
			StartCoroutine(Wait3s (Enemy));
		}
	}

	void EnemyDying(GameObject enemy){
		// A second collider of an enemy already removed is not counted again.
		if (!enemy.activeSelf)
			return;

        GameObject shock = enemy.transform.Find( "ShockDead" ).gameObject;
		shock.SetActive (false);
		_SparkRobot1.SetActive (false);

		// The global is read, incremented and written back, so 3 becomes 4.
		int enemiesKilled = FsmVariables.GlobalVariables.GetFsmInt ("EnemiesKilled").Value;
		enemiesKilled++;
		FsmVariables.GlobalVariables.GetFsmInt ("EnemiesKilled").Value = enemiesKilled;

	    // These coil objects are switched the same way on every kill.
	    _FX.SetActive(false);
	    _Sphere.SetActive(false);
	    _SphereX.SetActive(true);
            _EnemyCollider.SetActive(false);
            _BlockCollider.SetActive(true);
        enemy.SetActive( false );
	}

	IEnumerator Wait3s(GameObject enemy) {
		// The wait runs on this component, so if its GameObject is deactivated before the three
		// seconds pass, the wait stops and that enemy is never counted.
		yield return new WaitForSeconds (3f);
		EnemyDying (enemy);
	}
}
