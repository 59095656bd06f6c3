/*
 * Forwards every collider that enters this child's trigger to the Station on its parent.
 */
using UnityEngine;

public class StationTrigger : MonoBehaviour {
	public Station myStation;
	// Use this for initialization
	void Start () {
		// Replaces any Inspector value with the parent's Station.
		myStation = transform.parent.GetComponent<Station>();
	}

	private void OnTriggerEnter (Collider other) {
		myStation.ThingsEnteredTrigger(other.gameObject);
	}
}
