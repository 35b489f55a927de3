/*
 * Arrow behaviour. A lethal arrow hitting a Player credits its shooter with a kill, sticks to the
 * victim and moves the victim to (6, 1, 4). A non-lethal arrow hitting a Player is picked up as
 * ammo. A ground hit pins the arrow in place, and an arrow that falls below y = -5 is replaced by
 * a copy dropped from (0, 13, 2).
 */
using UnityEngine;

public class Projectile : MonoBehaviour 
{
	public PlayerController player;
	
	public bool isLethal;

	void Start () {
	
		isLethal = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(this.transform.position.y < - 5){
			GameObject a = Instantiate(this.gameObject, new Vector3(0, 13, 2), Quaternion.identity) as GameObject;
			a.transform.eulerAngles = new Vector3(90, 0, 0);
			a.rigidbody.velocity = Vector3.right * 2;
			a.GetComponent<Projectile>().isLethal = false;
			
			Destroy(this.gameObject);
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		
	}
	
	
	void OnCollisionEnter(Collision collision)
	{
		 
		if(collision.transform.tag == "Ground"){
			isLethal = false;
			
			// Removing the Rigidbody freezes the arrow where it landed.
			Destroy(GetComponent<Rigidbody>());
		}
		else if(collision.transform.tag == "Player"){
			print("Collide");
			
			
			if(isLethal){
				isLethal = false;
				
				Destroy(GetComponent<Rigidbody>());
				
				// Parenting makes the stuck arrow move with the victim.
				transform.parent = collision.transform;
				
				player.killCount++;
				player.ui.AddKill();
				
				collision.transform.position = new Vector3(6, 1, 4);
				
				
				// A copy is dropped from (0, 13, 2), drifting along +X at 2 units per second, with
				// its lethal flag cleared.
				GameObject a = Instantiate(this.gameObject, new Vector3(0, 13, 2), Quaternion.identity) as GameObject;
				a.transform.eulerAngles = new Vector3(70, 0, 0);
				a.rigidbody.velocity = Vector3.right * 2;
				a.GetComponent<Projectile>().isLethal = false;
				
				collision.transform.GetComponent<AudioSource>().Play();
				
			}
			else
			{
				collision.transform.GetComponent<PlayerController>().arrowCount++;
				collision.transform.GetComponent<PlayerController>().ui.AddArrow();
				Destroy(this.gameObject);
			}
			
			
		}
		else if(collision.transform.tag == "Projectile"){
			// Each arrow in a mid-air collision runs this handler, so both lose lethality.
			isLethal = false;
		}
		
	}
	
}
