/*
 * Logs its root object's damage and disabling to the AnalyticsMaster damage file, as
 * rootName:serial:rootTag:event.
 */
using UnityEngine;

public class AnalyticsClient : MonoBehaviour {
	public AnalyticsMaster anltcsMaster;
	private GameObject rootObj;
	
	
	//even  low-techniques can get serialized IDs if they use this code
	//close enough, good enough
	private static int serial = 0;
	private int mySerial;
	
	// Use this for initialization
	void Start () {
		mySerial = serial;
		serial++;
		
		// Without an inspector-assigned or found master, both logging methods do nothing.
		if(anltcsMaster == null)
			anltcsMaster = FindObjectOfType(typeof(AnalyticsMaster)) as AnalyticsMaster;
		
		
		rootObj = transform.gameObject.transform.root.gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDisable(){
		if(anltcsMaster != null)
			anltcsMaster.WriteDamageEvent(rootObj.name +":"+mySerial+":"+rootObj.tag+":destroyed:!!!");
	}
	
	void Damage(int dmg){
		if(anltcsMaster != null)
			anltcsMaster.WriteDamageEvent(rootObj.name +":"+mySerial+":"+rootObj.tag+":damaged by:"+dmg);
	}
}
