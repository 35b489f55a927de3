/*
 * Holds one player's HUD panel: arrow and kill counters mirrored into child text meshes, plus a
 * background tint. Awake applies color and zeroes the counters; SetColor stores a color without
 * touching the background.
 */
using UnityEngine;

public class PlayerUI : MonoBehaviour {

	public TextMesh killsText;
	public TextMesh arrowsText;
	public SpriteRenderer background;
	public int nArrows;
	public int nKills;
	public bool test;
	public bool activePlayer;
	public Color color;

	void Awake(){
		arrowsText = transform.FindChild("nArrows").GetComponent<TextMesh>();	
		killsText = transform.FindChild("nKills").GetComponent<TextMesh>();
		background = transform.FindChild("background").GetComponent<SpriteRenderer>();

		Debug.Log(color);
		background.color = color;

		nKills = 0;
		nArrows = 0;
		arrowsText.text = nArrows.ToString();
		killsText.text = nKills.ToString();
	}

	public void AddArrow(){
		nArrows++;
		arrowsText.text = nArrows.ToString();
	}
	
	public void SubArrow(){

		// The arrow count never drops below zero; SubKill has no such bound.
		if(nArrows > 0)
			nArrows--;
		arrowsText.text = nArrows.ToString();
	}
	
	public void AddKill(){
		nKills++;
		killsText.text = nKills.ToString();
	}
	
	public void SubKill(){
		nKills--;
		killsText.text = nKills.ToString();
	}

	public void SetColor(Color color){
		this.color = color;
	}
	
	public void Update(){
		// While test is set, the texts are refreshed every frame, so counts edited directly in the
		// fields still show.
		if(test){
			killsText.text = nKills.ToString();
			arrowsText.text = nArrows.ToString();
		}
	}
}
