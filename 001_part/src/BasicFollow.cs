/*
 * Every frame, points this object's NavMeshAgent at dest's current position to chase it.
 */
using UnityEngine;


public class BasicFollow : MonoBehaviour {
	
	public Transform dest;
	
	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
		GetComponent<NavMeshAgent>().destination = dest.position;
	}
}
