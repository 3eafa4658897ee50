using UnityEngine;

public class loadLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Loads the saved table, or the default rows without a save file.
		scoreHolder.init();
	}
	
	public void StartGame()
	{
		Application.LoadLevel("gameScene");
	}

	public void EndGame()
	{
		Application.LoadLevel("menuScene");
	}
}
