/*
 * Each frame casts nine rays from this object: one toward each of eight bombs and one toward Hero.
 * It sets the matching flag from whether the first collider hit carries the expected tag. A ray
 * that hits nothing leaves its flag at its previous value.
 */
using UnityEngine;

public class seeing : MonoBehaviour {

	/// <summary>
	/// All nine references must be assigned, since Update reads each of them every frame.
	/// </summary>
	public GameObject Hero;

	public GameObject Bomb1;
	public GameObject Bomb2;
	public GameObject Bomb3;
	public GameObject Bomb4;
	public GameObject Bomb5;
	public GameObject Bomb6;
	public GameObject Bomb7;
	public GameObject Bomb8;

    public bool SeePlayer;
	public bool SeeBomb1;
	public bool SeeBomb2;
	public bool SeeBomb3;
	public bool SeeBomb4;
	public bool SeeBomb5;
	public bool SeeBomb6;
	public bool SeeBomb7;
	public bool SeeBomb8;
	
	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		// The length of the direction doesn't matter: the ray has no distance limit, and only the
		// first collider along it counts.
		Vector3 direction = Bomb1.transform.position - transform.position;

		if (Physics.Raycast (transform.position, direction, out hit)) {
			// hit.transform belongs to the hit collider's Rigidbody when it has one, so the tag
			// must be on that object. Any object tagged "Bomb1" in the way also counts as seeing
			// it.
			if (hit.transform.tag == "Bomb1") {
				SeeBomb1 = true;
			} else {
				SeeBomb1 = false;
			}
		}

		RaycastHit hit2;
		Vector3 direction2 = Bomb2.transform.position - transform.position;

		if (Physics.Raycast (transform.position, direction2, out hit2)) {
			if (hit2.transform.tag == "Bomb2") {
				SeeBomb2 = true;
			} else {
				SeeBomb2 = false;
			}
		}

		RaycastHit hit3;
		Vector3 direction3 = Bomb3.transform.position - transform.position;

		if (Physics.Raycast (transform.position, direction3, out hit3)) {
			if (hit3.transform.tag == "Bomb3") {
				SeeBomb3 = true;
			} else {
				SeeBomb3 = false;
			}
		}

		RaycastHit hit4;
		Vector3 direction4 = Bomb4.transform.position - transform.position;

		if (Physics.Raycast (transform.position, direction4, out hit4)) {
			if (hit4.transform.tag == "Bomb4") {
				SeeBomb4 = true;
			} else {
				SeeBomb4 = false;
			}
		}

		RaycastHit hit5;
		Vector3 direction5 = Bomb5.transform.position - transform.position;

		if (Physics.Raycast (transform.position, direction5, out hit5)) {
			if (hit5.transform.tag == "Bomb5") {
				SeeBomb5 = true;
			} else {
				SeeBomb5 = false;
			}
		}

		RaycastHit hit6;
		Vector3 direction6 = Bomb6.transform.position - transform.position;

		if (Physics.Raycast (transform.position, direction6, out hit6)) {
			if (hit6.transform.tag == "Bomb6") {
				SeeBomb6 = true;
			} else {
				SeeBomb6 = false;
			}
		}

		RaycastHit hit7;
		Vector3 direction7 = Bomb7.transform.position - transform.position;

		if (Physics.Raycast (transform.position, direction7, out hit7)) {
			if (hit7.transform.tag == "Bomb7") {
				SeeBomb7 = true;
			} else {
				SeeBomb7 = false;
			}
		}

		RaycastHit hit8;
		Vector3 direction8 = Bomb8.transform.position - transform.position;

		if (Physics.Raycast (transform.position, direction8, out hit8)) {
			if (hit8.transform.tag == "Bomb8") {
				SeeBomb8 = true;
			} else {
				SeeBomb8 = false;
			}
		}

		RaycastHit hit9;
		Vector3 direction9 = Hero.transform.position - transform.position;

		// A wall or a bomb between here and Hero makes SeePlayer false.
		if (Physics.Raycast (transform.position, direction9, out hit9)) {
			if (hit9.transform.tag == "Player") {
				SeePlayer = true;
			} else {
				SeePlayer = false;
			}
		}
	}
}
