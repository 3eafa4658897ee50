using UnityEngine;
using UnityEngine.UI;

public class scoreMenu : MonoBehaviour {

	public int NSL = 0;	//Name Score Level -->0,1,2
	private Text text;

	//lay=layer, quale delle 3 righe controllare-->0,1,2
	public int LAY = 0;

	// Use this for initialization
	void Start () {
		text=GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		// The row is read every frame, so a new entry shows at once; LAY must be below rows.Count.
		switch(NSL)
		{
			case 0:
					text.text=scoreHolder.rows[LAY].name.ToString().ToUpper();
					break;

			case 1:
					text.text=scoreHolder.rows[LAY].score.ToString();
					break;

			case 2: 
					text.text=scoreHolder.rows[LAY].level.ToString();
					break;
		}

	}
}
