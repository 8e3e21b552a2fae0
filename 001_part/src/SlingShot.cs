/*
 * A mouse-driven launcher: pressing on the object arms a pull, and releasing pushes the rigidbody
 * along the drag vector on the XZ plane and counts a shot. After each press or release,
 * armingClock holds pulledSwitch true for armingDelay seconds. After that, pulledSwitch only
 * clears on its own when allowAnytimePull is set; otherwise ResetShot must clear it before the
 * next pull is recorded. Once the shot limit is reached and the body is at rest, the object
 * removes itself. While a pull is active, one drive sound plays, chosen by how far the mouse is
 * from the press point.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class SlingShot : MonoBehaviour {
	public bool allowAnytimePull = false;
	public float forceMultiplier = 100f;
	public float maxForce = 80f;
	public bool stopOnPull = true;
	public bool killOnShotLimit = true;
	public int slingshotLimit = 5;
	public float[] driveThresholds;
	public AudioSource[] driveSounds;
	public AudioSource launchSound = null;
	public AudioSource selectSound = null;


	protected int slingshotCount = 0;
	protected Vector2 mouseDown;
	protected Vector2 mouseUp;
	protected Vector2 delta;
	protected bool pulledSwitch = false;
	protected float armingClock = 0;
	protected float armingDelay = 0.5f;
	
	public bool GetPulledSwitch(){
		return pulledSwitch;
	}

	public int GetShotsLeft(){
		return slingshotLimit - slingshotCount;
	}

	// Use this for initialization
	void Start () {
		mouseUp = Vector2.zero;
		mouseDown = Vector2.zero;
	}
	
	// Update is called once per frame
	void Update () {
		if(armingClock <= 0){
			if(allowAnytimePull){
				pulledSwitch = false;
			}
			if(killOnShotLimit && slingshotCount >= slingshotLimit){
				// Removal waits until the body has fully stopped, so the final shot always
				// finishes moving.
				if(rigidbody.velocity.magnitude <= 0){
					// Destroy takes effect at the end of the frame, so the Kill broadcast below
					// still reaches the child components.
					Destroy(this.gameObject);
					// Tell waypoints to chill they're stopping us from destroy 
					this.gameObject.BroadcastMessage("Kill", SendMessageOptions.DontRequireReceiver);
				}
			}
		}else {
			armingClock -= Time.deltaTime;
			pulledSwitch = true;
		}
		PlayDriveSounds();
	}
	
	void OnMouseDown(){
		if(selectSound != null){
			selectSound.Play ();
		}
		// A press during an active pull only plays the select sound and keeps the earlier press
		// position.
		if(!pulledSwitch){
			mouseDown = Input.mousePosition;
			if(stopOnPull){
				rigidbody.velocity = Vector3.zero;
			}
			armingClock = armingDelay;
			pulledSwitch = true;
		}
		
		if(slingshotCount >= slingshotLimit && killOnShotLimit){
			// Tell waypoints to chill they're stopping us from destroy 
			this.gameObject.BroadcastMessage("Kill", SendMessageOptions.DontRequireReceiver);
		}
	}
		
	void OnMouseUp() {
		mouseUp = Input.mousePosition;
		
		if(rigidbody != null){
			// Press minus release means dragging back launches forward. For example, press
			// (100,100) and release (60,100) give (40,0), which is within the 80 clamp, and with
			// multiplier 100 that is a force of (4000,0,0).
			delta = (mouseDown - mouseUp);
			delta = Vector2.ClampMagnitude(delta, maxForce);
			
			// Screen y is mapped to world z, so vertical drags push along the ground plane.
			Vector3 adjDelta = new Vector3(delta.x * forceMultiplier, 0, delta.y * forceMultiplier);
			rigidbody.AddForce(adjDelta);
			slingshotCount++;
			armingClock = armingDelay;
			pulledSwitch = true;
			if(launchSound != null){
				launchSound.Play ();
			}
			StopAllDriveSounds();
		}
	}
	
	void OnMouseDrag(){
		PlayDriveSounds();
	}
	
	void PlayDriveSounds(){ 
		// Sounds play only when there is exactly one more sound than there are thresholds; sound 0
		// covers distances below the first threshold.
		if(driveSounds.Length-1 == driveThresholds.Length){
			if(pulledSwitch){
				Vector2 curMouse = Input.mousePosition;
				float dist = Vector2.Distance(curMouse,mouseDown);
				if(dist < driveThresholds[0]){
					StopAllDriveSoundsExcept(0);
					if(driveSounds[0] != null && !driveSounds[0].isPlaying){
						driveSounds[0].Play();
					}
				}
				// Searching from the highest threshold downward picks the largest one exceeded.
				// For example, with thresholds [50,150] and distance 100, sound 1 plays. Setting i
				// to -1 ends the search, but only when a non-null sound was found.
				for(int i = driveThresholds.Length - 1; i >= 0; i--){
					if(dist > driveThresholds[i]){
						if(driveSounds[i+1] != null){
							if(!driveSounds[i+1].isPlaying){
								StopAllDriveSoundsExcept(i+1);
								driveSounds[i+1].Play();
							}
							i = -1;
						}
					}
				}
			}
		}
	}
	
	void StopAllDriveSounds(){
		foreach(AudioSource aud in driveSounds){
			aud.Stop();
		}
	}

	void StopAllDriveSoundsExcept(int exceptionIndex){
		for(int i = 0; i < driveSounds.Length; i++){
			if(i != exceptionIndex){
				driveSounds[i].Stop();
			}
		}
	}
	
	public void ResetShot(){
		pulledSwitch = false;
	}
}
