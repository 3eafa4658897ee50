/*
 * Drives the game as a player would, through Scenes.Do commands and single Engine.Step frames, and
 * checks the GameController fields and the Screen text that result. All engine state is static, so
 * the constructor resets the save folder, the score rows, the random seed and the scene before
 * each test, and the assembly attribute keeps tests from running in parallel. Until steps frames
 * until a condition holds or a time limit passes, then asserts it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the game, played through the scenes that example/ builds and the commands a player types.
public class GameTests
{
	/// <summary>
	/// xUnit builds a new instance for each test; a fresh temporary folder keeps one test's saved
	/// table out of the next, and seed 7 makes UnityEngine.Random give the same sequence on every
	/// run.
	/// </summary>
	public GameTests()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		scoreHolder.rows = new List<scoreHolder.Row>();
		UnityEngine.Random.InitState(7);
		Scenes.Register();
		Application.LoadLevel("menuScene");
		Engine.Step();
	}

	/// <summary>
	/// Fails with a null reference in the menu scene, since FindWithTag searches only active
	/// objects.
	/// </summary>
	static GameController Game => GameObject.FindWithTag("GameController").GetComponent<GameController>();
	static Transform Wave => Game.enemy.transform;
	static IEnumerable<GameObject> Named(string name) => Engine.Active().Where(o => o.name == name);

	static void Play(params string[] lines)
	{
		foreach (var l in lines) Scenes.Do(l);
	}

	static void Until(System.Func<bool> done, float seconds = 120)
	{
		// At most seconds / 0.02 frames, 6000 for the default 120 s; the final assert turns a
		// timeout into a failure.
		for (int i = 0; i < seconds / Engine.step && !done(); i++) Engine.Step();
		Assert.True(done());
	}

	[Fact]
	public void SavedTableShowsInTheMenu()
	{
		File.WriteAllText(Application.persistentDataPath + "/savedGames.gd", "{\"rows\":[{\"name\":\"bob\",\"score\":900,\"level\":7},{\"name\":\"amy\",\"score\":50,\"level\":2},{\"name\":\"cat\",\"score\":9,\"level\":1}]}");
		Application.LoadLevel("menuScene");
		Engine.Step();
		// The saved rows appear in file order, with the names in capitals.
		Assert.Contains("name1=BOB score1=900 level1=7 name2=AMY score2=50 level2=2 name3=CAT", Scenes.Screen());
	}

	[Theory]
	[InlineData(null)]
	[InlineData("")]
	[InlineData("{\"rows\":[")]
	public void MissingEmptyOrMalformedSaveGivesTheDefaults(string save)
	{
		if (save != null) File.WriteAllText(Application.persistentDataPath + "/savedGames.gd", save);
		Application.LoadLevel("menuScene");
		Engine.Step();
		Assert.Contains("name1=ACE score1=300 level1=3 name2=JET score2=200 level2=2 name3=SKY score3=100 level3=1", Scenes.Screen());
	}

	[Fact]
	public void StartAndMenuButtonsSwitchScenes()
	{
		Play("start");
		Assert.Equal("gameScene", Engine.sceneName);
		Game.lifeLeft = 0;
		// With no lives left, 2.1 s later the menu command finds MenuButton active and switches
		// scenes.
		Play("wait 2.1", "menu");
		Assert.Equal("menuScene", Engine.sceneName);
	}

	[Fact]
	public void LevelPanelShowsTwoSecondsThenTheWaveIsBuilt()
	{
		Play("start");
		Assert.Contains("levelNumber=1", Scenes.Screen());
		// Right after start the wave has no aliens; 2.1 s, 105 frames, later it has 50.
		Assert.Equal(0, Wave.childCount);
		Play("wait 2.1");
		Assert.DoesNotContain("levelPanel", Scenes.Screen());
		Assert.Contains("points=0 level=1", Scenes.Screen());
		Assert.Equal(50, Wave.childCount);
		Assert.Same(Game.skyboxes[0], RenderSettings.skybox);
	}

	[Fact]
	public void WaveHasFiveRowsAndStepsForwardAtTheEdge()
	{
		Play("start", "wait 2.1");
		var values = Enumerable.Range(0, 50).Select(i => Wave.GetChild(i).GetComponent<Die>().value).ToList();
		// 50 aliens: 20 worth 10, 20 worth 20 and 10 worth 30.
		Assert.Equal(new[] { 20, 20, 10 }, new[] { 10, 20, 30 }.Select(v => values.Count(x => x == v)));
		// The wave first slides left to x -20 or beyond before its z drops below 60, then steps 2
		// towards the ship, to about z 58, and heads back right.
		Until(() => Wave.position.z < 60);
		Assert.True(Wave.position.x <= -20);
		Until(() => Wave.position.x > -19.9f, 5);
		Assert.Equal(58, Wave.position.z, 0.2);
	}

	[Fact]
	public void OnlyFrontAliensFireAndShotsFlyToTheShip()
	{
		Play("start", "wait 2.1");
		int seen = 0;
		for (int i = 0; i < 500; i++)
		{
			Engine.Step();
			foreach (var s in Engine.Active().Where(o => o.tag == "bulletE" && o.GetComponent<Rigidbody>() != null))
			{
				seen++;
				// Every live enemy shot lies between the wave and just behind the ship and flies
				// at -40 along z.
				Assert.True(s.transform.position.z <= Wave.position.z + 0.01f && s.transform.position.z > -1);
				Assert.Equal(-40, s.GetComponent<Rigidbody>().velocity.z);
			}
		}
		Assert.True(seen > 0);
	}

	[Fact]
	public void StickMovesTheShipUpToThirtyAndTheCameraFollows()
	{
		Play("start", "wait 2.1", "right 1");
		// One second of full stick moves the ship 20; two more would reach 60, but it stops
		// between 30 and 31, and one second back leaves it between 10 and 11.
		Assert.Equal(20, Game.player.transform.position.x, 0.1);
		Play("right 2");
		Assert.InRange(Game.player.transform.position.x, 30, 31);
		Assert.Equal(Game.player.transform.position.x, Camera.main.transform.position.x);
		Play("left 1");
		Assert.InRange(Game.player.transform.position.x, 10, 11);
	}

	[Fact]
	public void ShipFiresOneShotThatLeavesPastEighty()
	{
		Play("start", "wait 2.1", "right 1.6", "shoot", "shoot");
		// The second shoot adds nothing while the first shot lives; at 50 per second, 1.7 s
		// carries it 85 along z, past 80, and by then it is destroyed.
		Assert.Single(Engine.Active(), o => o.tag == "bulletP" && o.transform.childCount == 2);
		Assert.Equal(50, Game.bullInst.GetComponentInChildren<Rigidbody>().velocity.z);
		Play("wait 1.7");
		Assert.False(Game.bullInst);
	}

	[Fact]
	public void SecondShotOnlyUnderBonusShoot()
	{
		Play("start", "wait 2.1");
		Game.bonusShoot = true;
		Play("shoot", "shoot");
		Assert.True(Game.bullInst && Game.secBullInst);
	}

	[Fact]
	public void ShotAlienExplodesAndScores()
	{
		// From x 0, 3 s after start, a shot hits an alien within 1.3 s: 49 remain and 10 points
		// are scored; the explosion is gone a second later.
		Play("start", "wait 3", "shoot", "wait 1.3");
		Assert.Equal(49, Game.enemy.remaning);
		Assert.Equal(49, Wave.childCount);
		Assert.Equal(10, Game.points);
		var boom = Named("boom").Single();
		Play("wait 1");
		Assert.False(boom);
	}

	[Fact]
	public void ClearedWaveRaisesTheLevel()
	{
		Play("start", "wait 2.1");
		// Emptying the wave by hand, with the counter set to 0, shows level 2 within 0.1 s and a
		// new wave of 50 after 2.1 s more.
		for (int i = 0; i < Wave.childCount; i++) Object.Destroy(Wave.GetChild(i).gameObject);
		Game.enemy.remaning = 0;
		Play("wait 0.1");
		Assert.Contains("levelNumber=2", Scenes.Screen());
		Play("wait 2.1");
		Assert.Equal(50, Wave.childCount);
	}

	[Fact]
	public void BossTakesTwentyHitsAndCyclesEveryThirdLevel()
	{
		Play("start");
		// Level 3 gives a single boss at scale 3; the rocks go to y 100 so none blocks a shot, and
		// 100 lives keep the game going through the boss's fire.
		Game.level = 3;
		Game.lifeLeft = 100;
		foreach (var rock in Game.meteors) rock.transform.position = new Vector3(0, 100, 0);
		Play("wait 2.1");
		var boss = Wave.GetChild(0);
		Assert.Equal(1, Wave.childCount);
		Assert.Equal(3, boss.localScale.x);
		Play("wait 0.1");
		var shots = Engine.Active().Where(o => o.tag == "bulletE" && o.GetComponent<Rigidbody>() != null).Select(o => o.transform.position.x);
		// 0.1 s into the fight the boss has fired from three different x positions.
		Assert.Equal(3, shots.Distinct().Count());
		for (int hit = 1; hit <= 20; hit++)
		{
			Assert.True(boss);
			// Each round puts the ship under the boss and waits up to 3 s for the count to drop by
			// one; after 20 hits the boss is gone, points reach 1000 and the level 4.
			Game.player.transform.position = new Vector3(boss.position.x, 0, 50);
			Play("shoot");
			Until(() => Game.enemy.remaning == 20 - hit, 3);
			Play("wait 0.1");
		}
		Play("wait 0.1");
		Assert.False(boss);
		Assert.Equal(1000, Game.points);
		Assert.Equal(4, Game.level);
	}

	[Fact]
	public void BossAfterAliensReachTheShipIsTheSameOne()
	{
		Play("start");
		Game.level = 3;
		Play("wait 2.1");
		// Moving the wave past the ship rebuilds it after the level panel, and at level 3 the boss
		// is the alien again; with level 5, skip brings the ghost.
		Wave.position = new Vector3(0, 0, -20);
		Play("wait 2.2");
		Assert.Equal(1, Wave.childCount);
		Assert.Equal("alien", Wave.GetChild(0).name);
		Game.level = 5;
		Play("skip");
		Assert.Equal("ghost", Wave.GetChild(0).name);
	}

	[Fact]
	public void AsteroidShrinksPerContactAndHidesAtZero()
	{
		// 0.6 s of left stick puts the ship at x -12, under meteors[1].
		Play("start", "wait 2.1", "left 0.6");
		var rock = Game.meteors[1];
		Assert.Equal(new Vector3(1, 4, 0), rock.GetComponent<Rigidbody>().angularVelocity);
		for (int hit = 1; hit <= 6; hit++)
		{
			Play("shoot", "wait 0.7");
			// Each hit takes a third off the scale, starting from 2: hit 1 gives 5/3, hit 5 gives
			// 1/3, and hit 6 leaves it at 1/3.
			Assert.Equal(System.Math.Max(6 - hit, 1) / 3f, rock.transform.localScale.x, 3);
		}
		Assert.False(rock.GetComponent<MeshRenderer>().enabled || rock.GetComponent<BoxCollider>().enabled);
		rock.init();
		Assert.True(rock.GetComponent<MeshRenderer>().enabled && rock.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void AsteroidKillsAnAlienItTouches()
	{
		Play("start", "wait 2.1");
		Game.meteors[0].transform.position = Wave.GetChild(0).position;
		Play("wait 0.1");
		Assert.Equal(49, Game.enemy.remaning);
		Assert.Equal(10, Game.points);
	}

	[Fact]
	public void UfoCrossesEveryTimeAndAHitGivesABonus()
	{
		// The UFO stays hidden for the first 50 s, then enters about 40 from the centre, crosses
		// within 14 s, stays away more than 9.9 s and returns within 0.2 s more.
		Play("start", "wait 49.9");
		var ufo = GameObject.Find("UFO");
		Assert.False(ufo.GetComponent<MeshRenderer>().enabled);
		Play("wait 0.2");
		Assert.True(ufo.GetComponent<MeshRenderer>().enabled);
		Assert.InRange(System.Math.Abs(ufo.transform.position.x), 39, 40);
		Until(() => !ufo.GetComponent<MeshRenderer>().enabled, 14);
		Play("wait 9.9");
		Assert.False(ufo.GetComponent<MeshRenderer>().enabled);
		Until(() => ufo.GetComponent<MeshRenderer>().enabled, 0.2f);
		// The ship is placed where the UFO will be 1.2 s later; a hit hides the UFO and gives
		// either double shots or double points.
		Game.player.transform.position = new Vector3(ufo.transform.position.x + ufo.GetComponent<Rigidbody>().velocity.x * 1.2f, 0, 0);
		Play("shoot", "wait 1.3");
		Assert.False(ufo.GetComponent<MeshRenderer>().enabled);
		Assert.True(Game.bonusShoot || Scenes.Screen().Contains("doublePoints"));
	}

	[Fact]
	public void AlienShotCostsALifeAndHidesTheShipOneSecond()
	{
		Play("start", "wait 2.1");
		// Within 120 s alien fire costs a life; the next frame the ship is hidden with two lives
		// shown, and 1.1 s later it is back.
		Until(() => Game.lifeLeft < 3);
		Play("wait 0.02");
		Assert.False(Game.player.activeInHierarchy);
		Assert.Contains("shown: life1 life2\n", Scenes.Screen());
		Play("wait 1.1");
		Assert.True(Game.player.activeInHierarchy);
	}

	[Fact]
	public void AliensReachingTheShipRebuildTheWaveAndCostALife()
	{
		Play("start", "wait 2.1", "left 0.6", "shoot", "wait 0.7");
		// The wave past the ship costs one life, returns the wave to z 60, restores rock 1 from
		// its hit size to 2 and shows the level panel before a new wave of 50.
		Wave.position = new Vector3(0, 0, -20);
		Play("wait 0.1");
		Assert.Equal(2, Game.lifeLeft);
		Assert.Equal(60, Wave.position.z);
		Assert.Equal(2, Game.meteors[1].transform.localScale.x);
		Assert.Contains("levelPanel", Scenes.Screen());
		Play("wait 2.1");
		Assert.Equal(50, Wave.childCount);
	}

	/// <summary>
	/// 150 beats the third default score of 100 and asks for a name; 100 only ties it and shows the
	/// table; with one life left, two enemy shots on the ship in one frame still end the game with
	/// the name prompt.
	/// </summary>
	[Theory]
	[InlineData(150, true, 0, 0)]
	[InlineData(100, false, 0, 0)]
	[InlineData(150, true, 1, 2)]
	public void GameOverAsksANameOnlyForATopThreeScore(int points, bool asked, int lives, int shotsAtOnce)
	{
		Play("start", "wait 2.1");
		Game.points = points;
		Game.lifeLeft = lives;
		// Each copy's root is moved onto the ship, and its head, a child at local 0, follows.
		for (int i = 0; i < shotsAtOnce; i++) Object.Instantiate(Game.enemy.bullet).transform.position = Game.player.transform.position;
		Play("wait 0.1");
		Assert.Equal(asked, Game.insertName.activeInHierarchy);
		Assert.Equal(!asked, Game.canvas.activeInHierarchy);
	}

	[Fact]
	public void NameEntrySavesTheScoreIntoTheTable()
	{
		Play("start", "wait 2.1");
		Game.points = 250;
		Game.lifeLeft = 0;
		// 250 saved as zorro goes in second, cut to ZOR, and pushes JET to third; after the rows
		// in memory are cleared, reloading the menu shows it again from the file.
		Play("wait 0.1", "name zorro", "menu");
		Assert.Contains("name2=ZOR score2=250 level2=1 name3=JET", Scenes.Screen());
		scoreHolder.rows.Clear();
		Application.LoadLevel("menuScene");
		Engine.Step();
		Assert.Contains("name2=ZOR", Scenes.Screen());
	}

	[Fact]
	public void SkipRaisesTheLevelAndChangesTheSky()
	{
		Play("start", "wait 2.1", "skip", "skip", "skip");
		Assert.Equal(4, Game.level);
		Assert.Same(Game.skyboxes[1], RenderSettings.skybox);
		Assert.Equal(50, Wave.childCount);
	}

	[Fact]
	public void SkyTurnsWithTime()
	{
		// Still in the menu scene: 50 frames turn the sky by 1.2, checked to two decimals.
		Play("wait 1");
		float before = RenderSettings.skybox.GetFloat("_Rotation");
		Play("wait 1");
		Assert.Equal(1.2, RenderSettings.skybox.GetFloat("_Rotation") - before, 2);
	}
}
