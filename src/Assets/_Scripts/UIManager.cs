/*
 * Setting teste claims one panel. Once there are more than eight players, ToggleUI swaps the
 * visible active panels every three seconds.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

	public bool teste;
	public PlayerUI testeUI;

	void Start () {
	
	}
	
	void Update () {
		if(teste){
			teste = false;
			testeUI = GameManager.instance.NewPlayer();
		}

		if(GameManager.instance.nActiveUI > 8)
		{
			GameManager.instance.timer += Time.deltaTime;
			if (GameManager.instance.timer > 3)
			{
				GameManager.instance.ToggleUI();
				GameManager.instance.timer = 0;
			}
		}
	}
}
