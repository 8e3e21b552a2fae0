using UnityEngine;

public class Killable : MonoBehaviour 
{
	
	//effects
	public GameObject hitFX;
	public GameObject deathFX;
	
	//death spawn
	public GameObject[] deathSpawnList;
	
	//Text
	public TextMesh healthText;
	
	//Health
	
	//current health
	public int health = 10;
	
	//maximum health
	public int maxHealth = 10;
	
	//can this thing be damaged?
	public bool killable = true;
	
	//audio
	private AudioSource qacAudio;
	
	
	// Use this for initialization
	void Start () 
	{
		//grab audio
		qacAudio = audio;
	}
	
	void OnDisable()
	{	
		
	}

	// Update is called once per frame
	void Update () 
	{
	
		//keep health underneath the maximum
		if(health > maxHealth)
		{
			health = maxHealth;
		}
		
		//death 
		if(health <= 0)
		{
			//spawn death effects if there are any
			if(deathFX != null)
			{
				//death effects
				Instantiate(deathFX, transform.position, transform.rotation);
			}
			
			foreach(GameObject spawnObject in deathSpawnList)
			{
				GameObject newSpawn = (GameObject)Instantiate(spawnObject, transform.position, transform.rotation);
				
				//add tag 
				newSpawn.tag = tag;
			}
			
			//destroy this object
			Destroy(gameObject);
		}
		
		//Update hp text
		if(healthText != null)
		{
			healthText.text = health.ToString();
		}
	}
	
	//kill function
	
	//instakill
	public void Kill()
	{
		health = 0;
	}
	
	//damage
	public void Damage(int damage)
	{
		//dock damage from health
		health -= damage;
		
		//spawn hitFX
		if(hitFX != null)
		{
			//Damage effects
			Instantiate(hitFX, transform.position, transform.rotation);
		}
	}
}
