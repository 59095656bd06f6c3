/*
 * Integration tests that seed the random generator, build the main scene and look up the game
 * manager's Globals and the Cinemachine camera before each test. The tests drive the game only
 * through Player frames of Step seconds and the keys held in each frame. They check state in
 * several ways: reading the game's fields and texts, counting lines the game writes to the
 * captured console, and reading the music instance's parameters by reflection. The helpers build
 * on each other: StartGame leads to CrashInTheEntry, and StationAhead is used by the station
 * tests. Some tests change fields on Globals or on a placed object before the frames that read
 * them.
 */
using System.Linq;
using System.Reflection;
using Cinemachine;
using FMOD.Studio;
using UnityEngine;
using Xunit;

/// <summary>The jobs, each from the main scene that the start builds, driven by frames and keys.</summary>
public class GameTests : Play {
	readonly Globals globals;
	readonly CinemachineVirtualCamera vcam;

	/// <summary>
	/// Seeding with 1 makes each run draw the same random numbers, so the assertions below that
	/// depend on spawned food and stations can be exact.
	/// </summary>
	public GameTests () {
		Random.InitState(1);
		MainScene.Load();
		globals = GameObject.Find("Game Manager").GetComponent<Globals>();
		vcam = GameObject.Find("CM vcam").GetComponent<CinemachineVirtualCamera>();
	}

	/// <summary>
	/// The first entry of globals.blocks, whose position and movement the tests follow as the head
	/// of the train.
	/// </summary>
	Block Engine => globals.blocks[0];
	/// <summary>
	/// Reads the private field bgm of SM.instance through reflection, so renaming or retyping that
	/// field breaks every music assertion.
	/// </summary>
	static EventInstance Music => (EventInstance)typeof(SM).GetField("bgm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SM.instance);
	/// <summary>
	/// Counts captured console lines that equal the given text once trailing whitespace such as
	/// '\r' is trimmed; a Text writes "&lt;name&gt;: &lt;text&gt;" only when its text changes, so
	/// Count("Counter: 1/1") counts changes, not frames.
	/// </summary>
	int Count (string line) => output.ToString().Split('\n').Count(l => l.TrimEnd() == line);

	/// <summary>Space on the menu, on a board cleared of the seeded food as the inspector would.</summary>
	void StartGame () {
		// Set before Space so the start spawns no food that the train could run into.
		globals.startingFruitNum = 0;
		// Run(2.1f) runs 21 frames with Space in the first only, just past the two seconds the
		// menu test shows the intro takes.
		Run(2.1f, KeyCode.Space);
	}

	/// <summary>Left as soon as the engine is on the board, then Down into the bottom wall.</summary>
	void CrashInTheEntry () {
		// Arrows are ignored until canDie is true, and a second key pressed before the first turn
		// is taken is dropped, so each key waits for the previous one to take effect.
		RunUntil(() => CarHolder.instance.canDie);
		Run(Step, KeyCode.LeftArrow);
		RunUntil(() => CarHolder.instance.facingDirection == CarHolder.FacingDirection.Left);
		Run(Step, KeyCode.DownArrow);
		RunUntil(() => globals.gamePaused);
	}

	/// <summary>
	/// Each press is its own frame and key-down, so Press(F3, 7) gives seven separate presses where
	/// Run would give one.
	/// </summary>
	static void Press (KeyCode key, int times) {
		for (int i = 0; i < times; i++) Player.Frame(Step, key);
	}

	[Fact]
	public void SpaceOnTheMenuStartsTheGameTwoSecondsLater () {
		GameObject menu = GameObject.Find("Menu");
		Run(1.9f, KeyCode.Space);
		Assert.Equal("Intro", menu.GetComponent<Animator>().lastPlayed);
		Assert.Empty(globals.blocks);
		Run(0.2f);
		Assert.False(menu.activeSelf);
		Assert.Equal(5, globals.blocks.Count);
		Assert.Equal(100, globals.foodHolder.childCount);
		Assert.Equal(1, Count("sound: event:/City Level Up 1"));
		Assert.Equal(1, Count("sound: event:/Tractor LOOP started"));
	}

	[Fact]
	public void TheTrainDrivesItselfUpACellASecond () {
		StartGame();
		Vector3 start = Engine.transform.position;
		// Run(3) is 30 frames, so the engine climbs three cells while the last cart is still in
		// the lane at x 7.
		Run(3);
		Assert.Equal(start + new Vector3(0, 3, 0), Engine.transform.position);
		Assert.Equal(7, globals.blocks.Last().transform.position.x);
	}

	[Fact]
	public void ArrowsTurnTheTrainOnlyOnTheBoardAndNeverStraightBack () {
		StartGame();
		// Still in the entry lane, so Left is ignored and x stays 7.
		Run(1, KeyCode.LeftArrow);
		Assert.Equal(7, Engine.transform.position.x);
		RunUntil(() => CarHolder.instance.canDie);
		// One turn a step: Up, pressed before the Left is taken, is ignored.
		Run(Step, KeyCode.LeftArrow);
		Run(1.4f, KeyCode.UpArrow);
		Assert.Equal(CarHolder.FacingDirection.Left, CarHolder.instance.facingDirection);
		float x = Engine.transform.position.x;
		// Right is the opposite of Left, so it is dropped while the train keeps moving one cell in
		// the second.
		Run(1, KeyCode.RightArrow);
		Assert.Equal(CarHolder.FacingDirection.Left, CarHolder.instance.facingDirection);
		Assert.Equal(x - 1, Engine.transform.position.x);
		Assert.Equal(1, Count("sound: event:/Move"));
	}

	[Fact]
	public void FoodAheadLoadsTheFirstEmptyCartAndTheTrainGrows () {
		StartGame();
		// Red food at local (7,-12) and blue at (7,-10) lie in the lane the train climbs, so it
		// reaches the red first.
		Food[] food = { Object.Instantiate(globals.foodPrefab), Object.Instantiate(globals.foodPrefab) };
		food[0].SetType(Food.FoodType.Red);
		food[1].SetType(Food.FoodType.Blue);
		for (int i = 0; i < 2; i++) {
			food[i].transform.parent = globals.foodHolder;
			food[i].transform.localPosition = new Vector3(7, -12 + 2 * i, 0);
		}
		RunUntil(() => globals.blocks.Count == 6);
		Run(0.5f);
		// Uses the stub's rule that a destroyed object compares equal to null.
		Assert.True(food[0] == null);
		Assert.Equal(Block.BlockType.Red, globals.blocks[1].blockType);
		Assert.Equal(Block.BlockType.Empty, globals.blocks[2].blockType);
		Assert.Equal(1, Count("sound: event:/Item 1 Pick Up"));
		RunUntil(() => globals.blocks.Count == 7);
		Run(0.5f);
		Assert.Equal(Block.BlockType.Blue, globals.blocks[2].blockType);
		Assert.Equal(1, Count("sound: event:/Item 2 Pick Up"));
	}

	/// <summary>A station five cells up the entry lane, after the game starts.</summary>
	Station StationAhead () {
		StartGame();
		Station station = Object.Instantiate(globals.stationPrefab);
		station.transform.parent = globals.stationHolder;
		station.transform.localPosition = new Vector3(7, -10, 0);
		// One frame so the new station's scripts run before the test edits its slots.
		Player.Frame(Step);
		return station;
	}

	[Fact]
	public void CartsUnloadWhatAStationAsksForUntilTheCityIsDone () {
		Station station = StationAhead();
		station.resourcesWanted[0].type = Station.StationType.Red;
		station.resourcesWanted[0].reqAmount = 1;
		station.resourcesWanted[1].type = Station.StationType.Green;
		station.resourcesWanted[1].reqAmount = 2;
		globals.blocks[1].SetType(Block.BlockType.Red);
		globals.blocks[2].SetType(Block.BlockType.Green);
		globals.blocks[3].SetType(Block.BlockType.Blue);
		globals.blocks[4].SetType(Block.BlockType.Green);
		RunUntil(() => station.cityCompleted);
		Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { Count("Counter: 1/1"), Count("Counter: 1/2"), Count("Counter: 3/2"), Count("Counter: 2/2") });
		Assert.Same(GM.instance.tickSprite, station.resourcesWanted[0].icon.sprite);
		Assert.Equal(Block.BlockType.Empty, globals.blocks[1].blockType);
		Assert.Equal(Block.BlockType.Blue, globals.blocks[3].blockType);
		Assert.Equal("1", globals.citiesText.text);
	}

	[Fact]
	public void SlotsOfOneColourFillInTurn () {
		Station station = StationAhead();
		foreach (Station.rsc slot in station.resourcesWanted) {
			slot.type = Station.StationType.Red;
			slot.reqAmount = 1;
		}
		globals.blocks[1].SetType(Block.BlockType.Red);
		globals.blocks[2].SetType(Block.BlockType.Red);
		RunUntil(() => station.cityCompleted);
	}

	[Fact]
	public void ACrashCostsALifeAndANewTrainComes () {
		StartGame();
		GameObject mainCamera = Camera.main.gameObject;
		Vector3 rest = mainCamera.transform.position;
		CrashInTheEntry();
		Assert.Equal("2", globals.livesText.text);
		Assert.False(Music.playing);
		Player.Frame(Step);
		Assert.NotEqual(rest, mainCamera.transform.position);
		Run(1.5f);
		Assert.Equal(rest, mainCamera.transform.position);
		Assert.False(globals.gamePaused);
		Assert.Equal(5, globals.blocks.Count);
		Assert.True(Engine.transform.position.y < -15);
		// Of the dead carts only the one on the board stays; the engine and those in the lane are gone.
		Assert.Equal(1, globals.deadCarHolder.childCount);
		Assert.Equal("Die", globals.deadCarHolder.GetChild(0).GetComponent<Animator>().lastTrigger);
		Run(0.5f);
		Assert.True(Music.playing);
	}

	[Fact]
	public void AnObstacleInTheEntryStopsTheTrainWithoutCostingALife () {
		GameObject rock = new GameObject("Rock");
		rock.tag = "wall";
		rock.AddComponent<BoxCollider>();
		rock.transform.position = new Vector3(7, -17, 0);
		StartGame();
		Run(4);
		Assert.Equal(-18, Engine.transform.position.y);
		Assert.False(Engine.IsMoving());
		Assert.Equal("3", globals.livesText.text);
	}

	[Fact]
	public void TheLastCrashEndsTheGame () {
		// With one life the crash ends the game, between 0.9 s and 1.1 s after the pause begins.
		globals.maxLives = 1;
		StartGame();
		CrashInTheEntry();
		Run(0.9f);
		Assert.False(globals.gameOver);
		Run(0.2f);
		Assert.True(globals.gameOver);
		Assert.True(GameObject.Find("Game Stats").activeSelf);
		Assert.Equal(1, Music.valuesByIndex[1]);
	}

	[Fact]
	public void TheEndScreenFillsEachBarAndGrades () {
		Player.Frame(Step);
		// With reqAmount 4 each slot holds 4, 2, 1, 4, 4, 3 and 2; the mean of the seven fractions
		// is 5/7, about 0.714, shown as "71% complete!".
		float[] done = { 1, 0.5f, 0.25f, 1, 1, 0.75f, 0.5f };
		GameStats stats = GameStats.instance;
		for (int i = 0; i < done.Length; i++) {
			foreach (Station.rsc slot in stats.stations[i].resourcesWanted) {
				slot.reqAmount = 4;
				slot.currentAmount = (int)(done[i] * 4);
			}
		}
		// Seven F3 presses end the game, as the debug-key test shows, which opens the end screen.
		Press(KeyCode.F3, 7);
		Run(6);
		Assert.Equal(done, stats.sliders.Select(s => s.value));
		Assert.Equal("71% complete!", stats.totalpercentText.text);
		Assert.Equal("C-", stats.gradeText.text);
		// F8 drops the first bar below 1 within a second, and five more seconds bring every bar
		// back to its value.
		Run(1, KeyCode.F8);
		Assert.True(stats.sliders[0].value < 1);
		Run(5);
		Assert.Equal(done, stats.sliders.Select(s => s.value));
	}

	[Fact]
	public void SpaceAfterGameOverLoadsTheSceneAgain () {
		Player.Frame(Step);
		Press(KeyCode.F3, 7);
		Assert.True(globals.gameOver);
		Run(0.2f, KeyCode.Space);
		// Loading builds new objects, so the Globals read in the constructor is no longer
		// Globals.instance.
		Assert.NotSame(globals, Globals.instance);
		Assert.False(Globals.instance.gameOver);
		Assert.Equal("3", Globals.instance.livesText.text);
		Assert.True(GameObject.Find("Menu").activeSelf);
	}

	[Fact]
	public void TheMusicFollowsTheTrainAndTheEnd () {
		StartGame();
		// One F2 adds one block, so ten presses take the five-block train to 15.
		Press(KeyCode.F2, 10);
		RunUntil(() => globals.blocks.Count == 15);
		Assert.Equal(4, Music.valuesByIndex[0]);
		Assert.Equal(1, Music.valuesByName["Music Layers"]);
		Assert.Equal(1, output.ToString().Split('\n').Count(l => l.Contains("Music Layers")));
		Press(KeyCode.F3, 7);
		Assert.Equal(1, Music.valuesByIndex[2]);
		// After the game ends, parameter index 2 is set while index 1 has never been set.
		Assert.False(Music.valuesByIndex.ContainsKey(1));
	}

	[Fact]
	public void TheCameraFollowsTheEngineAndZoomsOutPastASpanOf15 () {
		StartGame();
		// Clearing Follow shows that the F key sets both Follow and LookAt to the object named
		// "Block 0".
		vcam.Follow = null;
		Run(Step, KeyCode.F);
		Transform head = GameObject.Find("Block 0").transform;
		Assert.Same(head, vcam.Follow);
		Assert.Same(head, vcam.LookAt);
		float size = vcam.m_Lens.OrthographicSize;
		GM.instance.DistanceCalculator();
		Run(1);
		Assert.True(vcam.m_Lens.OrthographicSize > size + 1);
	}

	[Fact]
	public void TheZoomFollowsTheTrainsBoundingBoxUntilACrash () {
		StartGame();
		Run(3);
		Vector2 box = CarHolder.instance.GetBoundingBox();
		// The target maps the larger side of the train's bounding box from the range 3.9 to 50
		// onto sizes 8 to 17; the lens must be at least 0.1 above that target and at most 9.9.
		float target = vcam.GetComponent<CamHelper>().Map(System.Math.Max(box.x, box.y), 3.9f, 50, 8, 17);
		Assert.InRange(vcam.m_Lens.OrthographicSize, target + 0.1f, 9.9f);
		CrashInTheEntry();
		float size = vcam.m_Lens.OrthographicSize;
		Run(1);
		// After the crash the size stays the same for a second.
		Assert.Equal(size, vcam.m_Lens.OrthographicSize);
	}

	[Fact]
	public void F6GivesTheNewStationTheColourItDrew () {
		Player.Frame(Step);
		// Seeding 9 again and repeating two draws from 0 to 30 before one from 0 to 4 gives the
		// colour index F6 drew, if F6 draws in that order; only that colour's flag may be set.
		Random.InitState(9);
		Run(Step, KeyCode.F6);
		Random.InitState(9);
		Random.Range(0, 30);
		Random.Range(0, 30);
		int drawn = Random.Range(0, 4);
		Station station = GameObject.Find("Station 0").GetComponent<Station>();
		bool[] flags = { station.redActive, station.greenActive, station.blueActive, station.yellowActive };
		Assert.Equal(Enumerable.Range(0, 4).Select(i => i == drawn), flags);
	}

	[Fact]
	public void DebugKeysGrowTheTrainCompleteCitiesAndAddFoodAndStations () {
		StartGame();
		Run(1, KeyCode.F2);
		Assert.Equal(6, globals.blocks.Count);
		int food = globals.foodHolder.childCount;
		Run(Step, KeyCode.F5);
		Assert.Equal(food + 1, globals.foodHolder.childCount);
		Run(Step, KeyCode.F6);
		// F6 takes the station count to 8.
		Assert.Equal(8, globals.stationHolder.childCount);
		// Six completed cities leave the game running; the seventh press ends it.
		Press(KeyCode.F3, 6);
		Assert.Equal("6", globals.citiesText.text);
		Assert.False(globals.gameOver);
		Press(KeyCode.F3, 1);
		Assert.True(globals.gameOver);
	}

	[Fact]
	public void SpaceSpawnsACollectableOnAWholeCell () {
		Player.Frame(Step);
		Run(0.2f, KeyCode.Space);
		GameObject copy = GameObject.Find("Green Ball(Clone)");
		Vector3 p = copy.transform.position;
		// The spawned copy sits on a whole cell: flooring its x and y changes nothing, and z is 0.
		Assert.Equal(new Vector3(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y), 0), p);
		Collectable collectable = copy.GetComponent<Collectable>();
		Assert.Same(copy.GetComponent<SpriteRenderer>(), collectable.sprite);
		Assert.Same(collectable.icon[(int)collectable.pickup], collectable.sprite.sprite);
	}
}
