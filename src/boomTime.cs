using UnityEngine;

/// <summary>
/// Destroys its own GameObject about one second after it starts.
/// </summary>
public class boomTime : MonoBehaviour
{
    float timer;

    void Start()
    {
        timer = 1f;
    }

    // Update is called once per frame
    void Update()
    {
        timer-=Time.deltaTime;
        if(timer<0)
        Destroy(this.gameObject);

    }
}
