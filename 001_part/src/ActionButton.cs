/*
 * On click, SendMessage calls the method named actionMessage on triggetObj's components and logs
 * an error if none has it.
 */
using UnityEngine;

public class ActionButton : MonoBehaviour {
	public GameObject triggetObj;
	public string actionMessage;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void OnMouseDown(){
		if(triggetObj != null && actionMessage != null){
			triggetObj.SendMessage(actionMessage);
		}
	}
}
