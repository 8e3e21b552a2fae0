/*
 * An on-screen slider sets minCombatHealth from 0 to 10 and a TextMesh shows it as a whole number.
 * Every broadcastInterval seconds, the value, truncated to int, is copied to each unit in the
 * commander's army.
 */
using UnityEngine;

public class RTSPlayerHUD : MonoBehaviour {

	public float minCombatHealth;
	public TextMesh txtMinCombatHealth;
	
	public RTSUnitCommander commander;
	
	private float broadcastClock;
	public float broadcastInterval = .25f;

	void Start () {
	
	}
	
	void Update () {
		BroadcastCommands();	
	}
	
	void BroadcastCommands(){
		if(broadcastClock <= 0){
			if(commander != null){
				foreach(RTSUnit unit in commander.myArmy){
					unit.minCombatHealth = (int)minCombatHealth;
				}
			}
			broadcastClock = broadcastInterval;
		} else {
			broadcastClock -= Time.deltaTime;
		}
	}
	
	void OnGUI(){
		
		if(txtMinCombatHealth != null){
			txtMinCombatHealth.text = ""+(int)minCombatHealth;
		}
		
		// The slider is 100 pixels wide, centred horizontally, in the bottom 25 pixels of the
		// screen.
		minCombatHealth = GUI.HorizontalSlider(new Rect(Screen.width/2-50, Screen.height-25,100,25), minCombatHealth, 0, 10);
	}
}
