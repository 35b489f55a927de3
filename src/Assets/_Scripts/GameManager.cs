/*
 * A singleton that hands out player HUD panels and colors. Awake gathers the panels named P1, P2
 * and so on under UICamera/UI. NewPlayer claims the first unused panel, and NewColor cycles
 * through a 16-entry palette.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	private int index;

	public static GameManager instance { get; private set; }
	public bool toggleLast;
	public PlayerUI[] playerUI;
	public int nActiveUI;
	public float timer;
	public Color[] colors = new Color[16];
	 
	void Awake() {

		GameObject UI = GameObject.Find("UICamera/UI");
		int childs = UI.transform.childCount;
		playerUI = new PlayerUI[UI.transform.childCount];
		
		for(int i = 0; i < childs; i++)
		{
			playerUI[i] = UI.transform.FindChild("P" + (i + 1).ToString()).GetComponent<PlayerUI>();
			Debug.Log(i);
		}


		instance = this;
	}
	
	/// <summary>
	/// The index wraps before it is read, so the slot used is always 0 to 15: at index 16 it
	/// returns colors[0] and leaves index at 1.
	/// </summary>
	public Color NewColor(){
		index %= 16; 
		return colors[index++]; 
	}

	/// <summary>
	/// Returns null once every panel is claimed. The third claim sets nActiveUI to 3 and gets
	/// colors[2]. Panels past the eighth take their visibility from toggleLast instead of being
	/// shown.
	/// </summary>
	public PlayerUI NewPlayer(){
		foreach(PlayerUI ui in this.playerUI){

			if(!ui.activePlayer){

				nActiveUI++;

				ui.activePlayer = true;
				ui.SetColor(this.colors[nActiveUI - 1]);

				if(nActiveUI > 8){
					ui.gameObject.SetActive(toggleLast);
				}else
				{
					ui.gameObject.SetActive(true);
				}

				return ui;
			}

		}
		return null;
	}

	public void ToggleUI(){
		foreach(PlayerUI ui in this.playerUI){

			Debug.Log(ui.activePlayer);

			if(ui.activePlayer){
				ui.gameObject.SetActive(!ui.gameObject.activeInHierarchy);
			}
		}

		toggleLast = !toggleLast;
	}

	public Color GetColor(){
		return colors[index];
	}
}
