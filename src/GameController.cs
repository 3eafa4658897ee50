/*
 * Runs the game loop in FixedUpdate. Between waves it shows the level panel for two seconds, then
 * starts the wave, resets the asteroids and picks a skybox. During play it removes spent bullets,
 * moves to the next level when enemy.remaning reaches zero, ends the game when lives run out,
 * holds input while an explosion plays and steers the player from the joystick. Shoot, looseLife,
 * addPoints and endGame are called from outside and change the shared bullets, lives, bonuses and
 * points that the next step reads. After a loss, SaveName stores the pending high-score row.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour 
{
	public float maxLife;
	public Material[] skyboxes;
	/// <summary>
	/// False while the level panel counts down; movement, shooting cleanup and the loss check run
	/// only when this is true.
	/// </summary>
	private bool inGame;
	private bool lost;
	private float shootTime;
	public float maxShootTime;
	private bool boom;
	private float boomTime;
	private GameObject boomObj;
	private float timeLvlPan;
	public bool bonusShoot;
	private bool bonusPoints;
	public GameObject bullInst = null;
	public GameObject secBullInst = null;
	/// <summary>
	/// Minus one means no high-score row is pending; it is set on a loss and used, then reset, by
	/// SaveName.
	/// </summary>
	private int rowIndex;
	public bool giaEnd=false;
	public int level;
	public int points;
	public float lifeLeft;
	public GameObject player;
	public EnemyController enemy;
	public Text score;
	public GameObject canvas;
	public Text pointsText;
	public Text levelText;
	public Camera camera;
	private Camera cam;
	public GameObject bulletP;
	public GameObject esplosione;
	public Joystick joy;
	public GameObject fiammaL;
	public GameObject fiammaR;
	public GameObject levelPanel;
	public Asteroide[] meteors;
	public GameObject bonusScoreObj;
	public GameObject bonusShootObj;
	public GameObject insertName;
	public InputField inpField;

	// Use this for initialization
	void Start () 
	{
		level=1;
		points=0;
		lifeLeft=maxLife;
		canvas.SetActive(false);
		inGame=false;
		boom=false;
		boomTime=1f;
		levelPanel.SetActive(true);
		timeLvlPan=2f;
		lost=false;
		rowIndex=-1;
		giaEnd=false;
	}
	
	void FixedUpdate () 
	{
		if(!inGame)
		{
			if(timeLvlPan<0)
			{
				levelPanel.SetActive(false);
				inGame=true;
				// The level panel counts down two seconds in FixedUpdate before the wave and
				// asteroids are set up here; after sendDead the wave is already rebuilt.
				if(enemy.remaning<=0)
					enemy.init(level,true);
				foreach(Asteroide e in meteors)
				{
					e.init();
				}
				bonusPoints=false;
				bonusShoot=false;
				RenderSettings.skybox=skyboxes[getSkBoxInd()];
			}
			else
			{
				levelPanel.SetActive(true);
				levelPanel.transform.GetChild(1).GetComponent<Text>().text=level.ToString();
			}
			timeLvlPan-=Time.deltaTime;	
		}

		if(inGame && !lost)
		{
			if(bullInst!=null)
			{
				try
				{
					// GetChild throws when the bullet has no second child, so a bullet missing
					// that child is destroyed and its slot freed.
					bullInst.transform.GetChild(1);
				}
				catch
				{
					Destroy(bullInst);
				}
			}
			
			// Past z 80 the bullet has left the field; destroying it lets Shoot fire again.
			if(bullInst && bullInst.transform.GetChild(0).position.z>80)
			{
				Destroy(bullInst);
			}

			if(secBullInst!=null)
			{
				try{
				secBullInst.transform.GetChild(1);
				}
				catch
				{
					Destroy(secBullInst);
				}
			}
			if(secBullInst && secBullInst.transform.GetChild(0).position.z>80)
			{
				Destroy(secBullInst);
			}

			bonusScoreObj.SetActive(bonusPoints);
			bonusShootObj.SetActive(bonusShoot);

			if(enemy.remaning<=0)
			{
				level++;
				timeLvlPan=2f;
				inGame=false;				
			}

			// Two losses in one step can take lives below zero, so zero or less ends the game.
			if(lifeLeft<=0)
			{
				timeLvlPan=2f;
				lost=true;
				// The first of the top three rows with a lower score takes the new entry: rows
				// 300, 200, 100 and 250 points give rowIndex 1. A tie does not qualify.
				for(int i=0;i<3;i++)
				{
					if(scoreHolder.rows[i].score<points)
					{
						insertName.SetActive(true);
						rowIndex=i;
						break;
					}
				}
				if(rowIndex<0)
					canvas.SetActive(true);
			}
			
			pointsText.text=points.ToString();
			levelText.text=level.ToString();
			
			// While the explosion plays, the step returns before movement; after one second the
			// player reappears.
			if(boom)
			{
				if(boomTime<=0)
				{
					boom=false;
					boomTime=1f;
					Destroy(boomObj);
					player.SetActive(true);
					return;
				}
			    boomTime-=Time.deltaTime;
				return;
			}
			else
				boomTime=1;

			shootTime-=Time.deltaTime;
			
			Vector3 playerPos=player.transform.position;
			if(joy.deltaX==0)
			{
				player.GetComponent<Rigidbody>().velocity=Vector3.zero;
				player.transform.rotation=Quaternion.Euler(0,0,0);
				fiammaL.SetActive(false);
				fiammaR.SetActive(false);
			}
			else
			{
				float sign=Mathf.Sign(joy.deltaX);
				// Past x 30 either way, only inward movement is allowed: at x 31 pushing right
				// gives sign 0 and the ship stops.
				sign=((playerPos.x<-30 && sign<0)||(playerPos.x>30 && sign>0)) ? 0 : sign;
				player.GetComponent<Rigidbody>().velocity=new Vector3(sign*20,0,0);
				player.transform.rotation=Quaternion.Euler(0,0,-sign*16);
				fiammaL.SetActive(sign>0);
				fiammaR.SetActive(sign<0);

			}
		}
	}

	public void SaveName()
	{
		insertName.SetActive(false);
		canvas.SetActive(true);
		// Names are cut to their first three characters.
		string playerName=inpField.text.Length>3 ? inpField.text.Substring(0,3) : inpField.text;
		// Insert pushes the lower rows down a place.
		scoreHolder.rows.Insert(rowIndex,new scoreHolder.Row(playerName,points,level));
		Debug.Log(playerName);
		scoreHolder.save();
		rowIndex=-1;
	}

	private int getSkBoxInd()
	{
		// The skybox changes every three levels and cycles through three materials: level 10 gives
		// n 1 and index 0, and level 9 gives n 0 and index 2.
		int n=level%9;
		if(n>=1 && n<=3)	return 0;
		if(n>=4 && n<=6)	return 1;
		if(n==0 || n==7 || n==8) return 2;
		return 0;
	}

	/// <summary>
	/// Resets the asteroids and takes a life. If lives remain, the panel countdown restarts. At
	/// zero lives, the next step's loss check ends the game.
	/// </summary>
	public void endGame()
	{
		foreach(Asteroide a in meteors)
		a.init();
		lifeLeft--;
		if(lifeLeft>0)
		{
			inGame=false;
			timeLvlPan=2f;
		}
	}

	public void Shoot()	//da chiamare dal bottone. SEe true si può sparare sennò esce dalla funzione
	{
		// At most two bullets can be in flight, and a second one only with bonusShoot.
		if(bullInst!=null && secBullInst!=null)		return;
		if(bullInst!=null && !bonusShoot)	return;

		if(bullInst==null)
		{
			bullInst=Instantiate(bulletP);
			bullInst.transform.position=player.transform.position;
			bullInst.GetComponentInChildren<Rigidbody>().velocity=new Vector3(0,0,50);
			bullInst.tag="bulletP";
			return;
		}

		if(bonusShoot && bullInst!=null && secBullInst==null)
		{
			secBullInst=Instantiate(bulletP);
			secBullInst.transform.position=player.transform.position;
			secBullInst.GetComponentInChildren<Rigidbody>().velocity=new Vector3(0,0,50);
			secBullInst.tag="bulletP";
			return;
		}
	}

	public void looseLife() //chiamata da collisioni
	{
		// boom makes FixedUpdate hold for one second before showing the player again.
		boom=true;
		lifeLeft--;
		boomObj=Instantiate(esplosione);
		boomObj.transform.position=player.transform.position;
		player.SetActive(false);
	}

	public void addPoints(int value)
	{
		// A negative value marks a bonus pickup, not points. Below three lives, it gives double
		// points, double shot or an extra life with about equal chances. Otherwise the two bonuses
		// are equally likely. Both are cleared when the next wave starts.
		if(value<0)
		{
			float rand=Random.value;
			if(lifeLeft<3)
			{
				if(rand<0.33f)	bonusPoints=true;
				else if(rand<0.66f)	bonusShoot=true;
				else lifeLeft++;
				return;
			}
			if(rand<0.5f)	bonusShoot=true;
			else	bonusPoints=true;
			return;
		}
		// With double points, 10 adds 20.
		points+=(bonusPoints) ? (value*2) : value;
	}

	/// <summary>
	/// Skips to the next level at once, with no panel: it destroys every enemy child, then rebuilds
	/// the wave, asteroids and skybox.
	/// </summary>
	public void HardShift()
	{
		Transform enemies=enemy.transform;
		for(int i=0;i<enemies.childCount;i++)
		{
			Destroy(enemies.GetChild(i).gameObject);
		}
		level++;
		enemy.init(level,true);
		foreach(Asteroide e in meteors)
		{
			e.init();
		}
		RenderSettings.skybox=skyboxes[getSkBoxInd()];
	}
}
