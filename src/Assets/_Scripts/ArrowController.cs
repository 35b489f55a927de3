/*
 * On each left mouse click, spawns arrowPrefab at this object's position and rotation and launches
 * it along world X at 40 units per second.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour {
	
	public GameObject arrowPrefab;
	
	void Start () {
	
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			print("Shoot arrow");
			
			GameObject a = Instantiate(arrowPrefab, transform.position, transform.rotation) as GameObject;
			Rigidbody b = a.GetComponent<Rigidbody>();
			
			b.velocity = new Vector2(40, 0);
		}
	}
}
