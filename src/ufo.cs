/*
 * Runs a bonus UFO that stays hidden for 50 seconds, then crosses at z 60 from a random side. It
 * hides again past x ±40 and returns 10 seconds later. A player bullet hides it early, shows an
 * explosion and reports -2 to addPoints.
 */
using UnityEngine;

public class ufo : MonoBehaviour
{
    float timer;
    MeshRenderer meshR;
    AudioSource audio;
    bool pass;
    float dir;
    public GameObject esplosione;
    GameObject espInst;
    public BoxCollider col;
    bool boom;
    float boomTime;
    // Start is called before the first frame update
    void Start()
    {
        timer= 50;
        meshR = GetComponent<MeshRenderer>();
        audio = GetComponent<AudioSource>();
        col = GetComponent<BoxCollider>();
        audio.enabled=false;
        meshR.enabled=false;
        col.enabled=false;
        pass=false;
    }

    // Update is called once per frame
    void Update()
    {
        timer-=Time.deltaTime;
        boomTime-=Time.deltaTime;
        if(boom&&boomTime<=0){
            Destroy(espInst);
        }
        if(timer<=0&&!pass)
        {
            pass = true;
            meshR.enabled=true;
            audio.enabled=true;
            col.enabled=true;

            // If dir is -1, the UFO starts at x -40 and travels right; if dir is 1, it starts at
            // 40 and travels left. At 6 units per second a pass lasts about 13 seconds.
            dir = UnityEngine.Random.value<0.5?-1:1;
            transform.position=new Vector3(dir*40,0,60);
        }
        if(pass)
        {
            GetComponent<Rigidbody>().velocity=new Vector3(-dir*6,0,0);
            // After a hit the UFO keeps moving unseen until it leaves this band, which schedules
            // the next pass.
            if(transform.position.x<-40||transform.position.x>40)
            {
                meshR.enabled=false;
                audio.enabled=false;
                col.enabled=false;
                timer=10;
                pass=false;
            }
        }
    }
    void OnTriggerEnter(Collider col) 
    {
        if (col.tag != "bulletP")
        {
            return;
        }
        espInst = Instantiate(esplosione);
        espInst.GetComponent<Transform>().position = transform.position;
            Destroy(col.gameObject);
        // A negative value gives a bonus, not points.
        GameObject.FindWithTag("GameController").GetComponent<GameController>().addPoints(-2);
        Debug.Log("minchia hai colpito l'ufo");
        meshR.enabled=false;
        audio.enabled=false;
        // this.col is the field, because the parameter col is the bullet.
        this.col.enabled=false;
        boom=true;
        boomTime=1;

    }
}
