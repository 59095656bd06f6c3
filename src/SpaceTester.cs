using UnityEngine;

public class SpaceTester : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Puts the tester on the board plane at the given cell.
	/// </summary>
	public void TestSpace (Vector2 pos) {
		transform.localPosition = new Vector3 (pos.x, pos.y, 0);
	}

	void OnTriggerEnter(Collider col) {
		print ("hit: " + col.name);
	}
}
