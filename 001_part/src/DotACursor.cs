/*
 * Each frame after an idle countdown ends, picks which of two cursors is active and tinted from a
 * toggle key and a held key, and hands the hero cursor's selection to the minion cursor.
 */
using UnityEngine;

public class DotACursor : MonoBehaviour {

	public HeroCursor heroCursor;
	public RTSCursor minionCursor;
	
	public KeyCode minionCommandKey;
	public KeyCode wasdModeToggleKey;
	
	public bool wasdMode;
	public bool heroMoveClickMode;
	
	public Color heroCursorColor;
	public Color minionCursorColor;

	public float idleTimer;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// While idleTimer is positive, input is ignored and the timer only counts down by frame
		// time.
		if(idleTimer <= 0){
			if(Input.GetKeyDown(wasdModeToggleKey)){
				if(!wasdMode){
					wasdMode = true;
				}else {
					wasdMode = false;
				}
			}

			if(heroCursor != null && minionCursor != null){
				if(!wasdMode){ //Click to move mode.
					if(Input.GetKey(minionCommandKey)){
						heroCursor.active = false;
						minionCursor.active = true;
						minionCursor.renderer.material.color = minionCursorColor;
					}else {
						heroCursor.active = true;
						minionCursor.active = false;
						heroCursor.renderer.material.color = heroCursorColor;
					}
				}else { //Wasd mode.
					heroCursor.active = heroMoveClickMode; //Set to true or false.
					minionCursor.active = true;
				}

				// An empty hero selection leaves the minion cursor's selection unchanged.
				if(heroCursor.selectedUnits.Count > 0){
					minionCursor.selectedUnits = heroCursor.selectedUnits;
				}
			}
		}else {
			idleTimer -= Time.deltaTime;
		}
	}
}
