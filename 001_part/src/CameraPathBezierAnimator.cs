/*
 * Moves this object along one Bézier curve through its control points, from the first to the last
 * in pathTime seconds, while playing. Seek takes a point of the path from 0 (start) to 1 (end);
 * Stop pauses and goes back to the start.
 */
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour {

	public Transform[] controlPoints;
	public float pathTime = 10.0f;
	public bool playOnStart = true;

	public bool isPlaying { get; private set; }
	private float percentage;

	void Start () {
		if(playOnStart)
			Play();
		UpdatePosition();
	}

	void Update () {
		if(!isPlaying)
			return;
		percentage += Time.deltaTime / pathTime;
		if(percentage >= 1.0f){
			percentage = 1.0f;
			isPlaying = false;
		}
		UpdatePosition();
	}

	public void Play(){
		if(percentage >= 1.0f)
			percentage = 0.0f;
		isPlaying = true;
	}

	public void Pause(){
		isPlaying = false;
	}

	public void Stop(){
		isPlaying = false;
		Seek(0.0f);
	}

	public void Seek(float value){
		percentage = Mathf.Clamp01(value);
		UpdatePosition();
	}

	private void UpdatePosition(){
		if(controlPoints == null || controlPoints.Length == 0)
			return;
		// De Casteljau: repeated linear interpolation between neighbouring points.
		Vector3[] points = new Vector3[controlPoints.Length];
		for(int i = 0; i < points.Length; i++)
			points[i] = controlPoints[i].position;
		for(int n = points.Length - 1; n > 0; n--)
			for(int i = 0; i < n; i++)
				points[i] = points[i] + (points[i + 1] - points[i]) * percentage;
		transform.position = points[0];
	}
}
