/*
 * Grows or shrinks the object's local scale each frame at scaleRate per second, optionally
 * freezing axes near zero.
 */
using UnityEngine;

public class ConstantScale : MonoBehaviour 
{
	public bool zeroLimit = true;

	public Vector3 scaleRate = new Vector3(0.1f,0.1f,0.1f);
	private Vector3 delta;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		delta = scaleRate * Time.deltaTime;
		
		if(zeroLimit == true)
		{
			// Tests the full per-second rate, not delta: scale x 0.05 with rate -0.1 gives -0.05,
			// so x stops changing.
			if(transform.localScale.x + scaleRate.x <= 0)
			{
				delta.x = 0;
			}
			if(transform.localScale.y + scaleRate.y <= 0)
			{
				delta.y = 0;
			}
			if(transform.localScale.z + scaleRate.z <= 0)
			{
				delta.z = 0;
			}
		}
		
		transform.localScale+= delta;
	}
}
