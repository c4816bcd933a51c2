/*
 * A one-shot tesla coil trap: the first "Enemy" or "EnemyS" collider to enter sets _used, which
 * blocks every later entry. That enemy is stopped, given _mat[1], set to its "dead" animation and
 * silenced. Its ShockDead child and the spark matching _Enemy1 or the other enemy are shown, and
 * its "Dead" child is detached and shown. Three seconds later EnemyDying hides the shock and
 * spark, counts the kill in EnemiesKilled, swaps the coil objects and deactivates the enemy.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;

public class TeslaCoil_EnemyDead_2 : MonoBehaviour
{
    /// <summary>
    /// The one enemy the trap took. EnemyDying reads it after the wait, which works because _used
    /// keeps it from being replaced.
    /// </summary>
    GameObject Enemy;
    GameObject _MeshRenderer;
    private Animator _AnimatorComponent;

    public GameObject _SparkRobot1;
    public GameObject _SparkRobot2;
    public GameObject _Enemy1;
    public GameObject _Enemy2;
    public GameObject _Sphere;
    public GameObject _SphereX;
    public GameObject _FX;
    public GameObject _EnemyCollider;

    /// <summary>
    /// Only index 1 is read, so the array needs at least two entries.
    /// </summary>
    public Material[] _mat;
    /// <summary>
    /// Set true by the first entry and never cleared here; ticking it in the inspector disarms the
    /// trap.
    /// </summary>
    public bool _used;

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Enemy" && _used == false) {
			_used = true;
			Enemy = other.gameObject;

			(Enemy.GetComponent ("Follow") as MonoBehaviour).enabled = false;
			// Only the "Enemy" path switches off the first PlayMakerFSM; the "EnemyS" path leaves
			// it running.
			PlayMakerFSM playmaker = Enemy.GetComponent<PlayMakerFSM>();
			playmaker.enabled = false;
			Enemy.SendMessage ("Stop");
			GameObject fightbot = Enemy.transform.Find ("FightBot1").gameObject;
			_MeshRenderer = fightbot.transform.Find ("FBotmesh").gameObject;
			Renderer mesh = _MeshRenderer.GetComponent<Renderer>();
			mesh.sharedMaterial = _mat[1];
			_AnimatorComponent = fightbot.GetComponent<Animator>();
			_AnimatorComponent.SetBool ("dead", true);

			AudioSource audio = Enemy.GetComponent<AudioSource>();
			audio.Stop();

			GameObject shock = Enemy.transform.Find ("ShockDead").gameObject;
			shock.SetActive (true);

			// Any enemy other than _Enemy1 lights the second spark.
			if (Enemy == _Enemy1) {
				_SparkRobot1.SetActive (true);
			} else {
				_SparkRobot2.SetActive (true);
			}

			GameObject RobotDead = Enemy.transform.Find ("Dead").gameObject;
			Debug.Log (RobotDead);
			// Detached so it stays visible when EnemyDying deactivates the enemy.
			RobotDead.transform.parent = null;
			RobotDead.SetActive (true);

			StartCoroutine(Wait3s ());
		}

		if (other.tag == "EnemyS" && _used == false) {
			_used = true;
			Enemy = other.gameObject;

			(Enemy.GetComponent ("Follow") as MonoBehaviour).enabled = false;
			Enemy.SendMessage ("Stop");

			// In "EnemyS" objects the mesh sits one level deeper, under rc12.
			GameObject FightBot1 = Enemy.transform.Find ("FightBot1").gameObject;
			GameObject rc1 = FightBot1.transform.Find ("rc12").gameObject;
			_MeshRenderer = rc1.transform.Find ("FBotmesh").gameObject;
			Renderer mesh = _MeshRenderer.GetComponent<Renderer>();
			mesh.sharedMaterial = _mat[1];
			_AnimatorComponent = FightBot1.GetComponent<Animator>();
			_AnimatorComponent.SetBool ("dead", true);

			AudioSource audio = Enemy.GetComponent<AudioSource>();
			audio.Stop();

			GameObject shock = Enemy.transform.Find ("ShockDead").gameObject;
			shock.SetActive (true);
			if (Enemy == _Enemy1) {
				_SparkRobot1.SetActive (true);
			} else {
				_SparkRobot2.SetActive (true);
			}

			GameObject RobotDead = Enemy.transform.Find ("Dead").gameObject;
			Debug.Log (RobotDead);
			RobotDead.transform.parent = null;
			RobotDead.SetActive (true);
			StartCoroutine(Wait3s ());
		}
	}

	void EnemyDying(){
		GameObject shock = Enemy.transform.Find ("ShockDead").gameObject;
		shock.SetActive (false);
		if (Enemy == _Enemy1) {
			_SparkRobot1.SetActive (false);
		} else {
			_SparkRobot2.SetActive (false);
		}

		// Same read, increment and write as the other coil, so each kill adds exactly one.
		int enemiesKilled = FsmVariables.GlobalVariables.GetFsmInt ("EnemiesKilled").Value;
		enemiesKilled++;
		FsmVariables.GlobalVariables.GetFsmInt ("EnemiesKilled").Value = enemiesKilled;

		_FX.SetActive(false);
		_Sphere.SetActive(false);
		_SphereX.SetActive(true);
        _EnemyCollider.SetActive(false);
		Enemy.SetActive( false );
	}

	IEnumerator Wait3s() {
		yield return new WaitForSeconds (3f);
		EnemyDying ();
	}
}
