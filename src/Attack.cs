using UnityEngine;
using System;

public class Attack : MonoBehaviour
{
    public float rate; // Tasso di apparizione del proiettile
    private GameObject bullet; //Proiettile
    private GameObject sparo;
    public GameObject b4;//Nemico precedente
    private bool isBoss;
    bool called;
    // Start is called before the first frame update
    void Start()
    {
        var EC = GameObject.FindWithTag("EnemyController").GetComponent<EnemyController>();
        isBoss = EC.IsBoss;
        bullet = EC.bullet;
        called=false;
        // Boss chance is 5000 times the horde rate: level 3 gives 0.00156*5000, about 7.8, above
        // any Random.value, so a boss fires as soon as its last shot is gone.
        rate=isBoss?EC.rate*5000:EC.rate;
    }

    // Update is called once per frame
    void Update()
    {
        // Distrugge il nemico se raggiunge quella determinata coordinata o continua a sparare
        if(transform.position.z<0)
        {
            GameObject.FindWithTag("EnemyController").GetComponent<EnemyController>().sendDead();
        }
        // Only the front alien of a column, whose b4 is gone, fires, and each Attack keeps one
        // shot at a time.
        if(UnityEngine.Random.value<= rate&&sparo==null&&b4==null)
            spara();

        if (sparo!=null)
        {
         try{
            // GetChild(1) throws when the shot has fewer than two children, and that shot is then
            // destroyed.
            sparo.GetComponent<Transform>().GetChild(1);
        }
        catch
        {
            Destroy(sparo);
        }
        }
        // Shots past z 0 are removed so the next one can fire.
        if (sparo && sparo.GetComponent<Transform>().GetChild(0).position.z < 0)
        {
            Destroy(sparo);
        }
        }
    // Metodo che genera il proiettile
    private void spara()
    {
        sparo = Instantiate(bullet);
        sparo.name = name + "bullet";
        // Aggiunge un offset casuale nel caso in cui si stia parlando di un boss
        float val = (isBoss) ? UnityEngine.Random.Range(-15, 15) : 0;
        Vector3 nuova = new Vector3(transform.position.x + val, transform.position.y, transform.position.z);
        sparo.GetComponent<Transform>().position = nuova;
        // ecco perchè si muove verso il player
        sparo.GetComponentInChildren<Rigidbody>().velocity = new Vector3(0, 0, -40);
        // tag sara bulletE per gestire dove distruggerlo
        sparo.tag = "bulletE";
    }
}
