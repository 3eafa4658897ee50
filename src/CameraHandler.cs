using UnityEngine;

public class CameraHandler : MonoBehaviour
{
    private Camera cam;
    public Transform playerT;
    // Start is called before the first frame update
    void Start()
    {
        cam=Camera.main;
    }
    // Update is called once per frame
    void Update()
    {
        // Follows the player every frame from a fixed offset above and behind.
        transform.position= playerT.position+new Vector3(0,2.8f,-7.5f);
    }
}
