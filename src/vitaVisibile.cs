using UnityEngine;
using UnityEngine.UI;

public class vitaVisibile : MonoBehaviour {
	
	private Image image;
	public int val;
	private GameController controller;

	// Use this for initialization
	void Start () {
		image=GetComponent<Image>();
		// Needs an object named GameController in the scene.
		controller=GameObject.Find("GameController").GetComponent<GameController>();
	}
	
	// Update is called once per frame
	void Update () {
		// Icon val shows while at least val lives remain, so two lives show icons 1 and 2.
		image.enabled=controller.lifeLeft>=val;
	}
}
