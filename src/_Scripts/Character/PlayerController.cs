/*
 * Drives one character from a networked Player's input fields: movement and facing come from dir,
 * and an arrow is shot when shot is set or aiming ends. Start claims a HUD panel and a palette
 * color from GameManager and seeds three arrows. Projectile credits kills back through this
 * object's ui and killCount.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	public Player networkPlayer;
	public PlayerUI ui;
	public int id;
	
	private float speed, runningMod;
	
	private bool isRunning;
	
	public GameObject projectilePrefab;
	
	private Vector2 direction;
	
	private float projectileVelocity;
	
	private float jumpVelocity;
	
	private float offset;
	
	private bool isAimming;
	
	public GameObject arrow;
	
	public int arrowCount; 
	public int killCount;


	void Start () {
		
		arrow = transform.FindChild("bow/arrow").gameObject;
		
		ui = GameManager.instance.NewPlayer();
		
		Color newColor = GameManager.instance.NewColor();
		
		foreach(MeshRenderer mesh in this.GetComponentsInChildren<MeshRenderer>()){
			if(mesh.name == "leg" || mesh.name == "arm" || mesh.name == "body")
				mesh.material.color = newColor;
		};
		
		
		
		speed = 5;
		
		isRunning = false;
		
		projectileVelocity = 20;
		
		jumpVelocity = 20;
		
		offset = 1.1f;
		
		arrowCount = 3;
		
		// The three calls make the panel's count match arrowCount's starting value of 3.
		ui.AddArrow();
		ui.AddArrow();
		ui.AddArrow();
	}
	
	void FixedUpdate () 
	{
		if(networkPlayer.dir != Vector2.zero)
		{
			Move(networkPlayer.dir);
		}
		else
		{
			// With no input, horizontal motion stops but vertical velocity is kept, so gravity
			// still acts.
			rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
		}
		
		if(networkPlayer.aim)
		{
			isAimming = true;
			arrow.SetActive(true);
		}
		
		// Fires when shot is set, or on the first step after aim turns off following a period of
		// aiming.
		if(networkPlayer.shot || (!networkPlayer.aim && isAimming)){
			arrow.SetActive(false);
			Shoot();
			isAimming = false;
		}
	}
	
	void Move(Vector2 joystick)
	{
		
		// While aiming, horizontal speed is multiplied by 0 but facing still updates, so the
		// character turns in place.
		rigidbody.velocity = new Vector3((joystick.x * speed)* (networkPlayer.aim ? 0 : 1), rigidbody.velocity.y, (joystick.y * speed)* (networkPlayer.aim ? 0 : 1));
		
		// Atan2(x, y) measures yaw from +Z, so stick (1, 0) gives 90 degrees and faces +X.
		transform.eulerAngles = new Vector3(0, Mathf.Atan2(joystick.x, joystick.y) * Mathf.Rad2Deg, 0);
		
		direction = joystick.normalized;
	}
	
	void Shoot(){
		if(arrowCount > 0){
			// Spawns the arrow 1.1 units ahead along the last move direction. Before any Move,
			// that direction is zero, so the arrow appears at the character with no speed.
			GameObject a = Instantiate(projectilePrefab, 
			                           transform.position + new Vector3(direction.x, 0, direction.y) * offset, 
			                           transform.rotation) as GameObject;
			
			Rigidbody b = a.GetComponent<Rigidbody>();
			
			b.velocity = new Vector3(direction.x, 0, direction.y) * projectileVelocity;
			
			a.GetComponent<Projectile>().player = this;
			
			arrowCount--;
			ui.SubArrow();
		}
		
	}
	
	void Jump(){
		
		rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpVelocity, rigidbody.velocity.z); 
		
	}
}
