using UnityEngine;

public class InitialForceBoost : MonoBehaviour 
{

	//boost the initial force in any direction
	//useful for directed explosions and knockback guns
	//designers should put this on their projectile prefabs
	
	//force to add to rigidbody
	public Vector3 forceBoost;
	
	// Use this for initialization
	void Start () 
	{
		//if there is a rigidbody attached add a force 
		if(rigidbody != null)
		{
			rigidbody.AddForce(forceBoost);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
