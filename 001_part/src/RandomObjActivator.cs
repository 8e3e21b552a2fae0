/*
 * At start, every listed object is switched off and then one random slot is switched back on, so
 * one object stays active, or none if the chosen slot is null.
 */
using UnityEngine;

public class RandomObjActivator : MonoBehaviour {
	public GameObject[] objList = null;

	// Use this for initialization
	void Start () {
		activateRandomObj();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void activateRandomObj(){
		for(int i = 0; i < objList.Length; i++){
			if(objList[i] != null) {
				objList[i].active = false;
			}
		}
		int n = Random.Range(0, objList.Length);
		if(objList[n] != null) {
			objList[n].active = true;
		}
	}
}
