/*
 * Runs one game session: it builds the train, scatters food and stations on random free cells,
 * counts lives and finished cities, and decides when play ends. StartGame seeds startingFruitNum
 * food items, starts a timed food loop and builds the train through PlaceTrain, which records an
 * Up move before each AddBlock call. Each AddBlock first steps every existing block along its
 * recorded move, then appends a block while the train is below maxCars. YouDead either schedules
 * RestartLife, which clears the train state and rebuilds it, or ends the game; pressing Jump after
 * that reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cinemachine;

public class Globals : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, so it holds null until this object's Start has run.
	/// </summary>
	public static Globals instance;

	public CameraShake cameraShake;

	public CinemachineBrain brain;

	public GameObject deadScreen;

	public Text livesText,citiesText;

	public Transform boardHolder, carHolder, deadCarHolder, foodHolder, stationHolder, spaceTester;

	public Block blockPrefab;
	public Food foodPrefab;
	public Station stationPrefab;

	private int citiesCompleted;

	public bool gameStarted;
	public bool gameOver;

	public bool gamePaused;

	private int totalCities = 7;

	/// <summary>
	/// The engine spawns at resetStartingPosition on every life; startingPosition is overwritten
	/// with it in Start and RestartLife, and with the last car's position in AddBlock.
	/// </summary>
	Vector3 resetStartingPosition = new Vector3(7,-25,0);
	Vector3 startingPosition = new Vector3(7,-22,0);

	public Block.BlockType nextBlock;
	/// <summary>
	/// Engine first; block i replays the move i places from the end of MoveTracker.moves.
	/// </summary>
	public List<Block> blocks = new List<Block>();

	public float trainSpeed = 1;
	/// <summary>
	/// Derived in Start as 1/trainSpeed, e.g. speed 2 gives 0.5; a speed of 0 gives infinity here,
	/// not an exception, because this is float division.
	/// </summary>
	private float trainMoveTimer = 1;

	private bool placeFruit = true;
	public float minFruitTime = 2f;
	/// <summary>
	/// Each wait in DelayedPlaceFruit is drawn between these two bounds.
	/// </summary>
	public float maxFruitTime = 6f;
	float fruitWaitTime = 2f;

	public int startingFruitNum = 100;
	private int foodAddedNum, stationAddedNum;

	/// <summary>
	/// Stations use cells 0 to boardSize-1 on both axes, while food uses boardSizeX by boardSizeY
	/// centred on zero.
	/// </summary>
	int boardSize = 30;
	public int boardSizeX = 55, boardSizeY = 30;

	public int maxLives = 3;
	private int livesLeft = 3;

	private int addFoodAttemptsNum = 5;
	private int addStationAttemptsNum = 5;

	int maxCars = 5;
	/// <summary>
	/// Captured in Start so that RestartLife can undo the AddMaxCar raises from the lost life.
	/// </summary>
	int startingMaxCars = 5;

	void Start () {
		instance = this;
		livesLeft = maxLives;
		livesText.text = livesLeft.ToString();
		startingMaxCars = maxCars;
		trainMoveTimer = 1/trainSpeed;
		startingPosition = resetStartingPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Jump restarts only once gameOver is set; the audio is reset before the scene reloads.
		if (gameOver) {
			if (Input.GetButtonDown("Jump")) {
				SM.instance.ResetSettings();
				ResetGame();
			}
		}

		// These keys call the spawn and progress methods directly, whatever the game state.
		if (Input.GetKeyDown(KeyCode.F5)) {
			AddFood();
		}
		if (Input.GetKeyDown(KeyCode.F6)) {
			AddStation();
		}
		if (Input.GetKeyDown(KeyCode.F2)) {
			AddMaxCar();
		}
		if (Input.GetKeyDown(KeyCode.F3)) {
			CompleteCity();
		}
	}

	public void StartGame() {
		gameStarted = true;
		// Food is seeded before the train exists, so these free-space tests cannot hit any car.
		for (int i = 0; i < startingFruitNum; i++) {
			AddFood();
		}
		StartCoroutine(DelayedPlaceFruit());

		PlaceTrain();
	}

	public void CompleteCity(){
		citiesCompleted ++;
		citiesText.text = citiesCompleted.ToString();
		// With totalCities at 7, the seventh completion ends the game as a win.
		if (citiesCompleted >= totalCities) {
			InstantGameOver();
		}
	}

	private void PlaceTrain() {
		SM.instance.StartTractor();
		// This loop runs maxCars+1 times. With 5, six Up moves are recorded but only five blocks
		// are made; the sixth AddBlock only steps the existing blocks.
		for (int i = 0; i <= maxCars; i ++) {

			MoveTracker.instance.AddMove(MoveTracker.Direction.Up);
			AddBlock();
			GM.instance.FindHead();
		}

		MoveTrainForward();
	}

	public void ResetGame() {
		// Reloading the active scene rebuilds every object, so all fields return to their scene
		// values.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}

	public void RestartLife() {
		// These resets must all run before PlaceTrain, which relies on an empty train, empty moves
		// and a null trainHead.
		blocks.Clear();
		startingPosition = resetStartingPosition;
		MoveTracker.instance.Reset();
		CarHolder.instance.Reset();
		maxCars = startingMaxCars;
		brain.enabled = true;
		gamePaused = false;
		PlaceTrain();
	}

	private void MakeDeadCars() {
		CarHolder.instance.MakeDeadCars();
		List <Block> allCars = CarHolder.instance.GetAllCars();
		for (int i = 0; i < allCars.Count; i++) {
			allCars[i].transform.parent = deadCarHolder;
			// The lives count in the name keeps each life's wrecks distinct, e.g. "Dead Car 2_0".
			allCars[i].gameObject.name = "Dead Car " + livesLeft.ToString() + "_" + i.ToString();
		}
	}

	public void YouDead() {
		// gamePaused stops MoveTracker's input and stepping until RestartLife clears it.
		brain.enabled = false;
		gamePaused = true;
		cameraShake.shakeDuration = .5f;
		livesLeft --;
		livesText.text = livesLeft.ToString();

		// With 3 lives, the first two deaths take this branch; the third leaves 0 and ends the
		// game.
		if (livesLeft > 0) {
			// Old cars are moved to deadCarHolder before RestartLife rebuilds the train 1.5 s
			// later.
			StartCoroutine(DelayedKillCars (0));
			StartCoroutine(DelayedRestartLife (1.5f));
			SM.instance.LoseLife();
		} else {
			MakeDeadCars();
			StartCoroutine(DelayedYouDead (1f));
			SM.instance.GameOver(false);
		}
	}
		IEnumerator DelayedKillCars (float time) {
			yield return new WaitForSeconds(time);
			MakeDeadCars();
		}
		IEnumerator DelayedRestartLife (float time) {
			yield return new WaitForSeconds(time);
			RestartLife();
		}
		/// <summary>
		/// gameOver is set only after the delay, so Jump cannot restart during the final second.
		/// </summary>
		IEnumerator DelayedYouDead (float time) {
			yield return new WaitForSeconds(time);
			GameStats.instance.EndGame();
			gameOver = true;		
		}

	public void InstantGameOver() {
		GameStats.instance.EndGame();
		gameOver = true;
		SM.instance.GameOver(true);
	}

	IEnumerator DelayedPlaceFruit () {
		// gameOver is checked before each wait, so an item can still appear after the game ends
		// during a wait.
		while (placeFruit && !gameOver) {
			yield return new WaitForSeconds(Random.Range(minFruitTime, maxFruitTime));
			AddFood();
		}
	}

	public void MoveTrainForward() {
		MoveTracker.instance.CheckForMovement();
	}

	public void AddMaxCar () {
		// The next AddBlock call will then add a car instead of only stepping the train.
		maxCars ++;
		CarHolder.instance.GetBoundingBox();
	}

	public void AddBlock() {
		// Runs on every call, even when the cap stops a new block from being added.
		MoveAllBlocks();
		if (blocks.Count < maxCars) {
			Block block = Instantiate(blockPrefab);

			nextBlock = Block.BlockType.Empty;
			block.SetType(nextBlock);

			block.name = "Block " + blocks.Count.ToString();
			block.transform.parent = carHolder;
			block.transform.localRotation = Quaternion.identity;

			Vector3 lastCarPos = CarHolder.instance.GetLastCarPosition();
			// A zero vector is read as no last car, so startingPosition keeps its earlier value,
			// e.g. the reset spawn point for the engine.
			if (lastCarPos != Vector3.zero) {
				startingPosition = lastCarPos;
			}

			block.transform.localPosition = startingPosition;
			// Passes the length including this new block, e.g. 14 existing blocks send 15, which
			// SM maps to layer value 4.
			SM.instance.CartCheckForBGM(blocks.Count + 1);
			if (blocks.Count == 0) {
				// The first block becomes MoveTracker's trainHead, the origin of its collision
				// ray.
				MoveTracker.instance.SetEngine(block.transform);
				block.SetAsEngine();

			} else {
				block.SetAsCart();
			}

			// Fires once the train has grown one car past its starting length; blocks.Count is
			// still the length before this car. SM.FirstCrate ignores repeat calls.
			if (blocks.Count == startingMaxCars) {
				SM.instance.FirstCrate();
			}

			blocks.Add(block);
			CarHolder.instance.AddCar(block);
		}
	}

	private void MoveAllBlocks() {
		for (int i = 0; i < blocks.Count; i++) {
			// With 6 moves, the engine (i 0) takes moves[5] and block 2 takes moves[3], so each
			// car repeats the engine's turn i steps later. moves must hold at least blocks.Count
			// entries, which PlaceTrain and CheckForMovement keep by adding a move before each
			// AddBlock.
			int loc = MoveTracker.instance.moves.Count - i - 1;
			MoveTracker.Direction newDirection = MoveTracker.instance.GetDirection(loc);
			blocks[i].Move(newDirection);
		}
	}

	private void AddFood () {
		bool clearSpace = false;
		int attempts = 0;

		Vector2 newPos = Vector2.zero;
		while (!clearSpace && attempts < addFoodAttemptsNum) {
			// Float range then floor: X 55 gives cells -28 to 27, Y 30 gives -15 to 15.
			newPos = new Vector2 (Mathf.FloorToInt(Random.Range(-boardSizeX/2f, boardSizeX/2f)), 
		Mathf.FloorToInt(Random.Range(-boardSizeY/2f, boardSizeY/2f)));
			spaceTester.transform.localPosition = new Vector3(newPos.x, newPos.y, 10f);
			Debug.DrawRay(spaceTester.position, Vector3.back);
			RaycastHit hit;
			// Any hit within the 10 units back toward the board marks the cell as taken; after
			// addFoodAttemptsNum misses no food is spawned.
			if (Physics.Raycast(spaceTester.position, Vector3.back, out hit, 10f)) {
				attempts ++;
			} else {
				clearSpace = true;
			}
		}

		if (clearSpace) {
			Food fi = Instantiate(foodPrefab);
			fi.name = "Food " + foodAddedNum.ToString();
			// The int overload excludes the upper bound, so the result is 0 to 3 with equal
			// chance.
			int randomType = Random.Range(0, 4);
			if (randomType == 0) {
				fi.SetType(Food.FoodType.Red);
			}
			if (randomType == 1) {
				fi.SetType(Food.FoodType.Green);
			}
			if (randomType == 2) {
				fi.SetType(Food.FoodType.Blue);
			}
			if (randomType == 3) {
				fi.SetType(Food.FoodType.Yellow);
			}
			fi.transform.parent = foodHolder;
			fi.transform.localRotation = Quaternion.identity;
			fi.transform.localPosition = new Vector3(newPos.x, newPos.y, 0);

			foodAddedNum ++;
		}

	}

	private void AddStation () {
		bool clearSpace = false;
		int attempts = 0;

		Vector2 newPos = Vector2.zero;
		while (!clearSpace && attempts < addStationAttemptsNum) {
			// The int overload gives cells 0 to boardSize-1, here 0 to 29.
			newPos = new Vector2 (Mathf.FloorToInt(Random.Range(0, boardSize)), 
		Mathf.FloorToInt(Random.Range(0, boardSize)));
			spaceTester.transform.localPosition = new Vector3(newPos.x, newPos.y, 1f);
			Debug.DrawRay(spaceTester.position, Vector3.back);
			RaycastHit hit;
			// The tester sits 1 unit out on local z with a 1-unit ray, against 10 for food;
			// addStationAttemptsNum failures spawn nothing.
			if (Physics.Raycast(spaceTester.position, Vector3.back, out hit, 1f)) {
				attempts ++;
			} else {
				clearSpace = true;
			}
		}

		if (clearSpace) {
			Station si = Instantiate(stationPrefab);
			si.name = "Station " + stationAddedNum.ToString();
			int randomType = Random.Range(0, 4);
			if (randomType == 0) {
				si.SetType(Station.StationType.Red);
			}
			if (randomType == 1) {
				si.SetType(Station.StationType.Green);
			}
			if (randomType == 2) {
				si.SetType(Station.StationType.Blue);
			}
			if (randomType == 3) {
				si.SetType(Station.StationType.Yellow);
			}
			si.transform.parent = stationHolder;
			si.transform.localRotation = Quaternion.identity;
			si.transform.localPosition = new Vector3(newPos.x, newPos.y, 0);

			stationAddedNum ++;
		}

	}
}
