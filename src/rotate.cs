using UnityEngine;

public class rotate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Sets a steady spin about the X and Y axes at start.
        GetComponent<Rigidbody>().angularVelocity = new Vector3(1,4,0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
