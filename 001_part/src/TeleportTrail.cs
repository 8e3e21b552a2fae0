/*
 * Builds a staggered chain of copies that move from where they spawn toward destination. Each copy
 * clones itself once in Start, handing on one fewer extraTrails and a start delay one
 * startInterval later.
 */
using UnityEngine;

public class TeleportTrail : MonoBehaviour {
	public Transform origin = null;
	public Transform destination = null;
	public float speed = 10.0f;
	public float startDelay = 0.25f;
	public float startInterval = 0.25f;
	public int extraTrails = 5;
	
	
	// Use this for initialization
	void Start () {
		if(origin == null){
			origin = transform;
		}
		// With the defaults (5 extra trails, delay 0.25, interval 0.25), six objects result, and
		// they start after 0.25, 0.5, 0.75, 1.0, 1.25 and 1.5 seconds.
		if(extraTrails > 0){
			extraTrails--;
			GameObject go = (GameObject) Instantiate(this.gameObject, transform.position, transform.rotation );
			TeleportTrail tele = go.GetComponent<TeleportTrail>();
			tele.extraTrails = extraTrails;
			tele.startDelay = startDelay + startInterval;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(startDelay <= 0){
			if(origin != null && destination != null){
					Vector3 newPos = Vector3.MoveTowards(transform.position, destination.position, Time.deltaTime * speed);
					transform.position = newPos;
				
					// The end test measures origin to destination. Because origin defaults to this
					// transform, that is this object's own arrival within one frame's travel.
					float diff = Vector3.Distance(origin.position,destination.position);
					if(diff < speed * Time.deltaTime){
						Destroy(this.gameObject);
					}
			}else{
				Destroy(this.gameObject);
			}
		}else{
			startDelay -= Time.deltaTime;
		}
	}
}
