using UnityEngine;
// Questo script gestisce i danni del robot
public class playerDamage : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider col) // Collisione con bullet
    {
        // Only enemy bullets cost a life. The bullet is removed after the life is lost.
        if (col.tag != "bulletE")
        {
            return;
        }
        GameObject.FindWithTag("GameController").GetComponent<GameController>().looseLife();

        Destroy(col.gameObject);
    }
}
