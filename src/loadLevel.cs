using UnityEngine;

public class loadLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Without a save file, each call appends three more default rows.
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
