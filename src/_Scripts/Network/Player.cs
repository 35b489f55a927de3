/*
 * Carries input over the network. The owning peer sends its local Joystick.data string to the
 * other peers every frame. They parse it into dir, aim and shot, which the PlayerController
 * spawned in Start reads.
 */
using UnityEngine;
using System.Globalization;

public class Player : MonoBehaviour {
	
	GameObject networkPlayers;
	GameObject gameManagerPlayers;
	public GameObject player;
	public Vector2 dir;
	public bool isRunning;
	
	public bool aim;
	public bool shot;
	
	int id;

	void Start () {
		networkPlayers = GameObject.Find("NetworkPlayers");
		gameManagerPlayers = GameObject.Find("Players");
		
		// Each peer spawns its own local character for this Player, at the same point Projectile
		// moves a victim to after a kill.
		GameObject a = Instantiate(player, new Vector3(6f, 1f, 4f), Quaternion.identity) as GameObject;
		a.transform.parent = gameManagerPlayers.transform;
		a.GetComponent<PlayerController>().networkPlayer = this;
		
		transform.parent = networkPlayers.transform;
		
	}
	
	void Update () {
		
		if(networkView.isMine)
			SendData(Joystick.data);
	}
	
	[RPC]
	void SendData( string st) 
	{
		// The owner identifier is appended after the trailing colon, where it becomes a fourth
		// field that ReceiveData ignores.
		st += networkView.viewID.owner;
		
		if(networkView.isMine)
			networkView.RPC("ReceiveData", RPCMode.Others, st);
	}
	
	[RPC]
	void ReceiveData(string st) 
	{
		// Fields follow Joystick's format "x,y:aim:released:owner"; the released flag becomes
		// shot.
		if (st != string.Empty)
		{
			string[] arrPacote = st.Split(':');
			
			//Move
			string[] vetor = arrPacote[0].Split(',');
			dir = new Vector2(float.Parse(vetor[0], CultureInfo.InvariantCulture), float.Parse(vetor[1], CultureInfo.InvariantCulture));
			
			//Aim
			aim = arrPacote[1] == "True";
			
			//Shoot
			shot = arrPacote[2] == "True";

		}
		
		
		
	}
	
	
}
