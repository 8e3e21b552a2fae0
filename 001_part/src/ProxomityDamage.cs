using UnityEngine;

public class ProxomityDamage : MonoBehaviour 
{
	//proximity damage
	//the object will damage a killable entering it's collision range 
	//uses the tag of "root" gameobject as an ignore mechanism, can be overrridden in detail settings of the componenet 
	
	//damage value to apply to killable
	public int damage;
	
	//killable to damage
	public Killable subject;
		
	// Use this for initialization
	void Start () 
	{
		//ignore tag by using parent's tag
		tag = transform.root.tag;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		//something exists to damage
		if(subject != null)
		{
			//ignore tag set above
			if(other.tag != tag)
			{
				//damage on trigger detection
				subject.Damage(damage);
			}
		}
	}
}
