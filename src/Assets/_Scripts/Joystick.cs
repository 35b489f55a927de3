/*
 * Turns screen touches into two virtual sticks and publishes their state each frame. A touch that
 * starts on the left half of the screen becomes the movement stick (the right objects, idRight),
 * which yields dir and isRunning. A touch that starts on the right half becomes the aim stick (the
 * left objects, idLeft), which yields rActive and, on release, rReleased, force and arrowDir. The
 * result is packed into the static data string, which the networked Player sends each frame.
 */
using UnityEngine;
using System.Globalization;

public class Joystick : MonoBehaviour {


	public Vector2 arrowDir;
	public Vector2 dir;
	public int force;
	public bool isRunning;
	public bool rActive;
	public bool rReleased;
	
	private GameObject gameCamera;
	private Transform rightAnalog;
	private Transform leftAnalog;
	
	private Transform rightBound;
	private Transform leftBound;

	private string id;
	
	private int idRight = -1;
	private int idLeft = -1;

	public GameObject right;
	public GameObject left;

	private TextMesh debug;
	
	private Vector3 defautPositionRight;
	private Vector3 defautPositionLeft;
	
	private Vector3 touchPositionRight;
	private Vector3 touchPositionLeft;
	
	private bool inRightTouch;
	private bool inLeftTouch;

	public static string data;

	

	void Start () {
		rightAnalog = right.transform.FindChild("Analog");
		leftAnalog = left.transform.FindChild("Analog");
		
		rightBound = right.transform.FindChild("Bound");
		leftBound = left.transform.FindChild("Bound");
		
		gameCamera = GameObject.Find("Main Camera");
		
		defautPositionRight = right.transform.position;
		defautPositionLeft = left.transform.position;
		
		
		debug = GameObject.Find("TXT").GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// The release outputs are cleared every frame, so rReleased, force and arrowDir hold
		// values only during the single frame in which a finger lifts.
		arrowDir = Vector2.zero;
		force = 0;
		rReleased = false;

		for(int i = 0; i < Input.touchCount; i++){
			if(Input.touches[i].phase == TouchPhase.Began){
				Vector3 viewportTouch = new Vector3(Input.touches[i].position.x / Screen.width, Input.touches[i].position.y / Screen.height);
				
				// A touch landing exactly on the horizontal midpoint (0.5) matches neither half
				// and drives no stick.
				if(viewportTouch.x < 0.5f){
						
					idRight = Input.touches[i].fingerId;
					inRightTouch = true;
					// Depth 10 places the stick base 10 world units in front of the camera; the
					// drag position is converted the same way below.
					rightBound.position = gameCamera.camera.ScreenToWorldPoint(new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 10));
					touchPositionRight = Input.touches[i].position;
				}
			}
			
			// The release is handled before the hold step below, which then skips this finger
			// because inRightTouch is already false.
			if(Input.touches[i].phase == TouchPhase.Ended){
				if(idRight == Input.touches[i].fingerId){
					idRight = -1;
					inRightTouch = false;
					rightBound.position = defautPositionRight;
					rightAnalog.position = defautPositionRight;
					isRunning = false;
					dir = Vector2.zero;
				}
			}
			
			if(inRightTouch && idRight == Input.touches[i].fingerId)
			{
				rightAnalog.position = gameCamera.camera.ScreenToWorldPoint(new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 10));
				// A knob more than 1.73 world units from its base counts as running.
				if((rightAnalog.position - rightBound.position).magnitude > 1.73f){
					isRunning = true;
				}
				else
				{
					isRunning = false;
				}
				
				// The direction is measured in screen pixels from where the finger landed; a
				// finger that has not moved gives a zero vector.
				dir = new Vector2(Input.touches[i].position.x - touchPositionRight.x, Input.touches[i].position.y - touchPositionRight.y).normalized; 
			}
			
			
			if(Input.touches[i].phase == TouchPhase.Began){
				Vector3 viewportTouch = new Vector3(Input.touches[i].position.x / Screen.width, Input.touches[i].position.y / Screen.height);

				if(viewportTouch.x > 0.5f){

					this.rActive = true;

					idLeft = Input.touches[i].fingerId;
					inLeftTouch = true;
					leftBound.position = gameCamera.camera.ScreenToWorldPoint(new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 10));
					touchPositionLeft = Input.touches[i].position;
				}
			}
			
			if(Input.touches[i].phase == TouchPhase.Ended){
				if(idLeft == Input.touches[i].fingerId){

					this.rActive = false;
					this.rReleased = true;

					inLeftTouch = false;
					idLeft = -1;

					// Uses the knob position from the last held frame, because the hold step runs
					// after this one. For example, 2.35 units of pull gives a force of 23 after
					// truncation.
					this.force = (int)(Vector3.Distance(leftAnalog.position, leftBound.position) * 10);
					this.arrowDir = new Vector2(Input.touches[i].position.x - touchPositionLeft.x, Input.touches[i].position.y - touchPositionLeft.y).normalized;
					leftBound.position = defautPositionLeft;
					leftAnalog.position = defautPositionLeft;
				}
			}
			
			if(inLeftTouch && idLeft == Input.touches[i].fingerId)
			{

				leftAnalog.position = gameCamera.camera.ScreenToWorldPoint(new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 10));
			}
		}

		// Booleans render as True or False, so aiming with dir (0.6, 0.8) gives
		// "0.6,0.8:True:False:". Invariant culture keeps '.' as the decimal separator, which
		// matches the parse in Player.ReceiveData. Force and arrowDir are not sent.
		data = dir.x.ToString(CultureInfo.InvariantCulture) + "," + dir.y.ToString(CultureInfo.InvariantCulture) + ":" + rActive + ":" + rReleased + ":";

		print(data);
		
		debug.text = data;
	}


}
