/*
 * Deletes accessories dropped on the trashcan: one is destroyed while it overlaps and Fire1 is not
 * held, and clicking the can sends RemoveAll to every accessory.
 */
using UnityEngine;

public class Trashcan : MonoBehaviour {

	void OnTriggerStay2D(Collider2D other)
	{
		if(other.tag == "Accessory")
		{
			if (!Input.GetButton("Fire1")) {
				Destroy (other.gameObject);
			}
		}
	}

	void OnMouseDown()
	{
		GameObject[] go = GameObject.FindGameObjectsWithTag("Accessory");

		foreach (GameObject zero in go) {
			zero.SendMessage ("RemoveAll");
		}
	}
}
