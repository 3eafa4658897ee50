/*
 * Builds each level's enemies as children of this object and moves them together through its
 * Rigidbody, sweeping sideways and stepping toward the player. Start must run before init, because
 * init uses the cached transform. Update does nothing while level is 0. Ordinary levels get a 10
 * by 5 grid in which only the enemy nearest the player in each column fires. Every third level
 * gets a single boss instead. Die calls imDead on each hit, which speeds the group up, and Attack
 * calls sendDead when an enemy passes z 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour {
    /*
     * Questa componente gestisce il movimento dell'orda alliena e la creazione
     * di ogni alieno
     */
    int level;
    /// <summary>
    /// Sweep direction, true for +x. goZ is set while the group steps forward after reaching an
    /// edge, and lastZ is the z where that step began.
    /// </summary>
    bool goDx;
    bool goZ;
    float lastZ;
    public int remaning;
    public float rate; //Rate di creazione del proiettile
    Vector3 strtPos; // start position dell'intero esercito 
    GameObject[][] enemies; // ogni alieno
    public bool IsBoss;
    Rigidbody rb;
    public GameObject alien;
    public RuntimeAnimatorController alienController;
    public GameObject ghost;
    public RuntimeAnimatorController ghostController;
    public GameObject scull;
    public RuntimeAnimatorController scullController;
    public GameObject bullet;
    public GameObject esplosione;
    Transform tran;
    float vMov; // indica la velocità con cui si sposta l'orda
    /// <summary>
    /// Chooses the next boss: 2 spawns the alien, 0 the ghost and 1 the scull. Each spawn moves it
    /// on to the next one in that cycle.
    /// </summary>
    float lastBoss;
    public bool sendDeadBool;
    public bool sendDone;
    // Use this for initialization
    void Start ()
    {
        
        strtPos = GetComponent<Transform>().position;
        rb = GetComponent<Rigidbody>();
        tran = GetComponent<Transform>();
        lastBoss = 2;
        IsBoss =false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //Disegna l'orda
        if(level!=0)
        {
            // La velocità si accresce ogni livello e se alcuni alieni vengono distrutti
            // più questi saranno veloci
            float vel = vMov + (50-remaning)*0.06f;
            // At level 1, vMov is 2, so vel is 2 with all 50 alive and 2.6 after 10 losses. On a
            // boss level remaning starts at 20, which adds 1.8 from the outset.
            if (goDx)
            {
                // The !goZ check records lastZ only once per step, at the first frame the group
                // reaches x 20 (or -20 when moving left).
                if(tran.position.x>=20&&!goZ)
                {
                    goZ=true;
                    lastZ=transform.position.z;
                }
            }
            else
            {
                 if(tran.position.x<=-20&&!goZ)
                {
                    goZ=true;
                    lastZ=tran.position.z;
                }
            }
            if(goZ)
            {
                // The group moves toward the player at twice the sideways speed until it has
                // covered 2 units of z, then turns around sideways.
                rb.velocity= new Vector3(0,0,-vel*2);
                if(lastZ-tran.position.z>=2)
                {
                    goZ=false;
                    goDx= !goDx;
                }
                // Returning keeps the sideways velocity below from replacing the forward step.
                return;
            }
            int segno= goDx?1:-1;
            rb.velocity= new Vector3(segno*vel,0,0);
        }
	}
    /// <summary>
    /// Clears the group, rebuilds the current level, repeating its boss if it is a boss level, and
    /// then ends the game.
    /// </summary>
    public void sendDead()
    {
        sendDeadBool=true;
        Transform horde = this.transform;
        // Destroy takes effect at the end of the frame, so childCount does not shrink inside this
        // loop and every child is reached.
        for (int i = 0; i < horde.childCount; i++)
        {
            Destroy(horde.GetChild(i).gameObject);
        }
        init(level, false);
        Debug.Log("e qui?");
        GameObject.FindWithTag("GameController").GetComponent<GameController>().endGame();
    }
    public void imDead()
    {
        // On a boss level this counts boss hits, starting from 20.
        remaning--;
    }
   

    /// <summary>
    /// change decides whether a boss level moves on to the next boss or repeats the last one.
    /// </summary>
    public void init(int _level, bool change) // genera l'orda
    {
        // Integer division adds one level's worth every four levels: level 1 gives 2, level 4
        // gives (4+0)*2 = 8 and level 5 gives (5+1)*2 = 12.
        vMov = (_level + (_level - 1) / 4) * 2;
        // Attack reads this per-frame firing chance in its Start. Level 4 gives 0.0018, and bosses
        // multiply it by 5000.
        rate = 0.0009f*Mathf.Sqrt(_level);
        tran.position = new Vector3(0, 0,60);
        level = _level;
        goDx=false;
        goZ=false;
        sendDeadBool=false;
        // Levels 3, 6, 9 and so on are boss levels with one enemy.
        if (_level%3==0)
        {
            IsBoss=true;
            remaning=20;
            // Without change, the switch moves lastBoss back one place, so the previous boss
            // spawns again. For example, after the ghost lastBoss is 1, the switch makes it 0 and
            // the ghost returns. On the first call it turns 2 into 1, which gives the scull.
            if(!change)
            {
                switch(lastBoss)
                {
                    case 0:
                        lastBoss=2;
                        break;
                    case 1:
                        lastBoss=0;
                        break;
                    case 2:
                        lastBoss=1;
                        break;
                }
            }
            // Se è boss spawna i boss
            if (lastBoss==2)
            {
                // Each boss is a copy of a grid prefab with several Attack components, each firing
                // its own bullet: three for the alien, four for the ghost and five for the scull.
                var boss = Instantiate(alien, tran);
                boss.GetComponent<Animator>().runtimeAnimatorController = alienController;
                lastBoss=0;

                Transform alienT= boss.GetComponent<Transform>();
                alienT.localScale=new Vector3(3,3,3);
                alienT.rotation=Quaternion.Euler(0,90,0);

                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(BoxCollider));
                boss.AddComponent(typeof(Die));
                // 1000 is above Die's boss threshold of 500, which gives the boss 20 hits.
                boss.GetComponent<Die>().value = 1000;
                BoxCollider col = boss.GetComponent<BoxCollider>();
                col.isTrigger = true;
                // Collider size is in local space, so at scale 3 this box spans 15 units, against
                // 2.5 for grid enemies at scale 0.5.
                col.center = new Vector3(0, 2, 0);
                col.size = new Vector3(5, 5, 5);
                boss.GetComponent<Attack>().b4 = null;
                // Without this return, the lastBoss value just set would match a later check and
                // spawn a second boss.
                return;
            }
            if(lastBoss==0)
            {
                var boss = Instantiate(ghost, tran);
                boss.GetComponent<Animator>().runtimeAnimatorController = ghostController;
                lastBoss=1;

                Transform alienT= boss.GetComponent<Transform>();
                alienT.localScale=new Vector3(3,3,3);
                alienT.rotation=Quaternion.Euler(180,90,80);

                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(BoxCollider));
                boss.AddComponent(typeof(Die));
                boss.GetComponent<Die>().value = 1000;
                BoxCollider col = boss.GetComponent<BoxCollider>();
                col.isTrigger = true;
                col.center = new Vector3(0, 2, 0);
                col.size = new Vector3(5, 5, 5);
                boss.GetComponent<Attack>().b4 = null;
                return;
            }
            if(lastBoss==1)
            {
                var boss = Instantiate(scull, tran);
                // The scull prefab holds its Animator on a child.
                boss.GetComponentInChildren<Animator>().runtimeAnimatorController = scullController;
                lastBoss=2;

                Transform alienT= boss.GetComponent<Transform>();
                alienT.localScale=new Vector3(3,3,3);
                alienT.rotation=Quaternion.Euler(0,180,0);

                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(Attack));
                boss.AddComponent(typeof(BoxCollider));
                boss.AddComponent(typeof(Die));
                boss.GetComponent<Die>().value = 1000;
                BoxCollider col = boss.GetComponent<BoxCollider>();
                col.isTrigger = true;
                col.center = new Vector3(0, 2, 0);
                col.size = new Vector3(5, 5, 5);
                boss.GetComponent<Attack>().b4 = null;
                return;
            }
        }
        // Ordinary level: 10 columns by 5 rows, 50 enemies.
        IsBoss=false;
        // Logica ordinaria
        remaning=50;
        enemies = new GameObject[10][];
        for (int i=0; i<10; i++)
                {
                    enemies[i] = new GameObject[5];
                    for (int j=0; j<5; j++){

                        int val = 0;
                        Vector3 angles = Vector3.zero;
                        // Spawn degli alieni

                        if (j ==0|| j==1)
                        {
                            // Rows 0 and 1 are aliens worth 10, rows 2 and 3 are ghosts worth 20,
                            // and row 4 is sculls worth 30. Together the three ifs cover every j
                            // from 0 to 4.
                            enemies[i][j] = Instantiate(alien, tran);
                            enemies[i][j].GetComponent<Animator>().runtimeAnimatorController = alienController;
                            val = 10;
                            angles=new Vector3(0,90,0);
                        }
                        // Spawn degli alieni ghost

                        if (j >1 && j<4){
                            enemies[i][j] = Instantiate(ghost, tran);
                            enemies[i][j].GetComponent<Animator>().runtimeAnimatorController = ghostController;
                            val = 20;
                            angles=new Vector3(0,-90,0);
                        }
                        // Spawn degli alieni con cranio rotto
                        if(j==4) {
                            enemies[i][j] = Instantiate(scull, tran);
                            enemies[i][j].GetComponentInChildren<Animator>().runtimeAnimatorController = scullController;
                            val=30;
                            angles=new Vector3(0,180,0);
                        }
                        // A name such as _3_1 gives the column and row, and Attack names each
                        // bullet after its enemy.
                        enemies[i][j].name = "_" + i + "_" + j;

                        // Assegna i componenti degli alieni e le trasformazioni
                        Transform alienT = enemies[i][j].GetComponent<Transform>();
                        // Columns are 4 units apart from x -20 to 16, and rows are 3 apart from z
                        // 0 to 12, so row 0 is nearest the player.
                        alienT.localPosition = new Vector3(-20 + 4*i, 0, 3*j);
                        alienT.localScale = new Vector3(1/2f, 1/2f, 1/2f);
                        alienT.rotation=Quaternion.Euler(angles);
                        enemies[i][j].AddComponent(typeof(Attack));
                        enemies[i][j].AddComponent(typeof(BoxCollider));
                        enemies[i][j].AddComponent(typeof(Die));
                        enemies[i][j].GetComponent<Die>().value = val;
                        BoxCollider col = enemies[i][j].GetComponent<BoxCollider>();
                        col.isTrigger = true;
                        col.center = new Vector3(0, 2, 0);
                        col.size = new Vector3(5, 5, 5);
                        // Attack fires only while b4 is null, and a destroyed Unity object
                        // compares equal to null. As front enemies die, firing passes back row by
                        // row.
                        enemies[i][j].GetComponent<Attack>().b4 = j == 0 ? null : enemies[i][j - 1];
                    }
                }
            
        

    }
   
}
