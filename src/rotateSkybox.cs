using UnityEngine;

public class rotateSkybox : MonoBehaviour {
	public float rotateSky=1.2f;
	
	// Update is called once per frame
	void Update () {
		// The angle follows elapsed time, so after 10 s at 1.2 it is 12.
		RenderSettings.skybox.SetFloat("_Rotation",Time.time*rotateSky);
	}
}
