/*
 * Handles an enemy being hit by a player bullet or a meteor. Each hit shows an explosion and
 * lowers the horde's remaining count, and the final hit awards the score and destroys the enemy.
 */
using UnityEngine;

public class Die : MonoBehaviour
{
    public int value; // Punteggio da incrementare
    GameObject esplosione;
    GameObject espInst;
    float timer;
    bool die;
    int viteBoss;
    bool isBoss;
    public bool dieBoss;
    // Start is called before the first frame update
    void Start()
    {
        esplosione = GameObject.FindWithTag("EnemyController").GetComponent<EnemyController>().esplosione;
        timer =1;
        die=false;
        // These are boss hits absorbed before the killing one, so a boss dies on its 20th hit, the
        // same as the remaning count EnemyController sets for a boss level.
        viteBoss=19;
        isBoss = false;
        dieBoss=false;
    }

    // Update is called once per frame
    void Update()
    {
        // Bosses get value 1000 and grid enemies 10, 20 or 30, so the score value alone marks a
        // boss.
        isBoss = value>500;
    }
    void OnTriggerEnter(Collider col) // Collisione con proiettile
    {
        if (col.tag == "bulletP" || col.tag == "Meteor")
        {
            if (col.tag != "Meteor")
                Destroy(col.gameObject);

            espInst = Instantiate(esplosione);
            espInst.GetComponent<Transform>().position = transform.position;
            // This runs on every hit, including absorbed boss hits.
            GetComponentInParent<EnemyController>().imDead();
            
            if (isBoss && viteBoss > 0)
            {
                viteBoss--;
                return;
            }
            else if (isBoss)
            {
                Instantiate(esplosione);
                Instantiate(esplosione);
                Instantiate(esplosione);
                Instantiate(esplosione);
                Instantiate(esplosione);
                Instantiate(esplosione);
                Instantiate(esplosione);
            }
            GameObject.FindWithTag("GameController").GetComponent<GameController>().addPoints(value);
            Destroy(gameObject);
        }
    }
}
