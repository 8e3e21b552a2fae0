/*
 * Keeps this object tagHeight units above target and spins it about the vertical axis at
 * rotationSpeed degrees per second. It destroys itself once target is null or destroyed.
 */
using UnityEngine;

public class SpinFollow : MonoBehaviour {
	public GameObject target;
	public Transform qacTransform;
	public float rotationSpeed = 60.0f;

	public float tagHeight = 2.0f;

	
	// Use this for initialization
	void Start () {
		qacTransform = this.transform;
	}
	
	// Update is called once per frame
	void Update () {
		FollowSubject();
	}


	void FollowSubject(){
		if(target != null){
			qacTransform.position = target.transform.position + new Vector3(0,tagHeight,0);
			qacTransform.Rotate (0, Time.deltaTime*rotationSpeed, 0);
		}else{
			//Destroy label once off target
			Destroy(this.gameObject);

		}
	}

}
