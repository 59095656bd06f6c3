/*
 * Builds the main scene in code and loads it. Load registers Build with the player under Name and
 * then loads that scene, so Build runs as the scene's contents. Build sets up the camera, the game
 * manager's components, the holders, the UI, three prefabs and one station per city, then walls
 * the board and adds the water and the collectables. The helpers at the end make the objects: a
 * named GameObject at a local position, a text label, a tagged box collider, blank sprites and
 * sprite children.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene as the Unity scene would hold it, setting every field the scripts read as
/// the inspector would. Art is blank: empty sprites and materials.
/// </summary>
public static class MainScene {
	public const string Name = "Main";

	// Where the seven cities stand on the board, in Station.s_name order.
	static readonly Vector3[] cityCells = {
		new Vector3(-20, 10), new Vector3(-5, 11), new Vector3(18, 10), new Vector3(-22, -8),
		new Vector3(-8, -2), new Vector3(12, -6), new Vector3(22, 2)
	};

	public static void Load () {
		// AddScene must come first, because the scene is found by the name it was registered
		// under; registering again replaces the builder.
		Player.AddScene(Name, Build);
		SceneManager.LoadScene(Name);
	}

	static void Build () {
		// z = -10 sets the camera back from the board, whose walls and stations lie at z = 0;
		// Camera.main looks for the MainCamera tag.
		GameObject mainCamera = Make("Main Camera", null, 0, 0, -10);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		CinemachineVirtualCamera vcam = Make("CM vcam").AddComponent<CinemachineVirtualCamera>();
		vcam.m_Lens.OrthographicSize = 10;
		vcam.gameObject.AddComponent<CamHelper>().cam = vcam;

		GameObject manager = Make("Game Manager");
		Globals globals = manager.AddComponent<Globals>();
		// The shake and the brain live on the main camera, not on the manager; Globals only holds
		// references to them.
		globals.cameraShake = mainCamera.AddComponent<CameraShake>();
		globals.brain = mainCamera.AddComponent<CinemachineBrain>();
		GM gm = manager.AddComponent<GM>();
		gm.cam = vcam;
		gm.icons = Sprites(4);
		gm.tickSprite = new Sprite();
		manager.AddComponent<SM>().bgmDir = "event:/Music";
		manager.AddComponent<MoveTracker>();
		GameStats stats = manager.AddComponent<GameStats>();
		manager.AddComponent<Board>();

		globals.boardHolder = Make("Board").transform;
		globals.carHolder = Make("Cars").AddComponent<CarHolder>().transform;
		globals.deadCarHolder = Make("Dead Cars").transform;
		globals.foodHolder = Make("Food").transform;
		globals.stationHolder = Make("Stations").transform;
		// At z = 10 the tester's unit trigger box spans z 9.5..10.5, clear of the board's one-deep
		// boxes at z 0. It has both a trigger and a Rigidbody, so it alone meets the player's
		// needs for trigger messages.
		GameObject tester = Make("Space Tester", null, 0, 0, 10);
		tester.AddComponent<SpaceTester>();
		tester.AddComponent<BoxCollider>().isTrigger = true;
		tester.AddComponent<Rigidbody>();
		globals.spaceTester = tester.transform;

		Transform canvas = Make("Canvas").transform;
		globals.livesText = Label("Lives", canvas, null);
		globals.citiesText = Label("Cities", canvas, "0");
		GameObject menu = Make("Menu", canvas);
		menu.AddComponent<Animator>();
		menu.AddComponent<MenuMaster>().blinker = Label("Blinker", menu.transform, "Press Space");
		// BG and the stats screen start inactive, so everything under them, including the bars and
		// labels added in the loop below, gets no Start or Update and no trigger checks until one
		// is shown.
		stats.BG = Make("BG", canvas);
		stats.BG.SetActive(false);
		stats.gameStatsScreen = Make("Game Stats", canvas);
		stats.gameStatsScreen.SetActive(false);
		Transform screen = stats.gameStatsScreen.transform;
		stats.totalpercentText = Label("Total", screen, null);
		stats.gradeText = Label("Grade", screen, null);

		globals.blockPrefab = BlockPrefab();
		globals.foodPrefab = FoodPrefab();
		globals.stationPrefab = StationPrefab();

		// A single pass per city keeps stats.stations, stats.sliders and stats.textPercents in
		// step, so index i of each belongs to the same city.
		foreach (Station.s_name city in Enum.GetValues(typeof(Station.s_name))) {
			Station station = UnityEngine.Object.Instantiate(globals.stationPrefab);
			station.name = city.ToString();
			station.City = city;
			station.transform.parent = globals.stationHolder;
			// cityCells is indexed by the enum's value, so s_name must hold values 0 to 6. The
			// holder sits at the origin, so the local position is the world position; the city of
			// value 1 sits at (-5, 11).
			station.transform.localPosition = cityCells[(int)city];
			stats.stations.Add(station);
			Slider bar = Make(city + " Bar", screen).AddComponent<Slider>();
			Make("Fill", Make("Fill Area", bar.transform).transform).AddComponent<Image>();
			stats.sliders.Add(bar);
			stats.textPercents.Add(Label(city + " Percent", screen, null));
		}

		// The board's food area is x -28..27, y -15..14; the train enters through a gap at x = 7 in
		// the bottom wall, up a walled lane from (7, -25).
		Transform board = globals.boardHolder;
		// The top wall spans x -29.5..28.5 at y 15, and the side walls span y -16.5..15.5.
		Box("Wall", board, -0.5f, 15, 58, 1, "wall");
		Box("Wall", board, -29, -0.5f, 1, 32, "wall");
		Box("Wall", board, 28, -0.5f, 1, 32, "wall");
		// The two bottom pieces end at x 6.5 and start at x 7.5, which leaves the one-unit gap at
		// x = 7.
		Box("Wall", board, -11.5f, -16, 36, 1, "wall");
		Box("Wall", board, 18, -16, 21, 1, "wall");
		// The lane walls at x 6 and 8 span y -26.5..-16.5, and the block at (7, -26) closes the
		// lower end.
		Box("Wall", board, 6, -21.5f, 1, 10, "wall");
		Box("Wall", board, 8, -21.5f, 1, 10, "wall");
		Box("Wall", board, 7, -26, 1, 1, "wall");
		// Can Die sits on the gap's inner cell (7, -15), the bottom row of the food area. No Dead
		// Allowed covers the lane from y -25.5 to -15.5.
		Box("Can Die", board, 7, -15, 1, 1, "canDie").isTrigger = true;
		Box("No Dead Allowed", board, 7, -20.5f, 1, 10, "noDeadAllowed").isTrigger = true;

		GameObject water = Make("Water");
		water.AddComponent<WaterScroll>().rend = water.AddComponent<Renderer>();
		water.GetComponent<Renderer>().material = new Material();

		CollectablesManager collectables = Make("Collectables").AddComponent<CollectablesManager>();
		collectables.grid = Make("Grid").AddComponent<Grid>();
		collectables.tilemap = Make("Tilemap", collectables.grid.transform).AddComponent<Tilemap>();
		collectables.refBallRed = Make("Red Ball").transform;
		GameObject greenBall = Make("Green Ball");
		Collectable collectable = greenBall.AddComponent<Collectable>();
		collectable.sprite = greenBall.AddComponent<SpriteRenderer>();
		collectable.icon = Sprites(4);
		collectables.refBallGreen = greenBall.transform;
		collectables.collectableObj = greenBall;
	}

	static Block BlockPrefab () {
		GameObject root = Make("Block");
		// The root is marked as a prefab at once, so this hierarchy stays out of the scene and
		// only its Instantiate copies act.
		Player.KeepAsPrefab(root);
		// The Rigidbody is on the root and the collider is on a child. The player looks up through
		// the parents for a body, so the child's trigger still counts.
		root.AddComponent<Rigidbody>();
		Block block = root.AddComponent<Block>();
		block.cartAnimator = root.AddComponent<Animator>();
		block.deadColor = new Color(0.3f, 0.3f, 0.3f);
		// Sprites face Left, Up, Right, Down; food sprites are Red, Green, Blue, Yellow.
		block.engineSpriteHolder = Make("Engine", root.transform);
		block.engineSprites = SpriteObjects(block.engineSpriteHolder.transform, "Left", "Up", "Right", "Down");
		block.cartSpriteHolder = Make("Cart", root.transform);
		block.cartSprites = SpriteObjects(block.cartSpriteHolder.transform, "Left", "Up", "Right", "Down");
		foreach (GameObject sprite in block.cartSprites) {
			Make("Paint", sprite.transform).AddComponent<SpriteRenderer>();
		}
		block.foodSpriteHolder = Make("Food Sprites", root.transform);
		block.foodSprites = SpriteObjects(block.foodSpriteHolder.transform, "Red", "Green", "Blue", "Yellow");
		block.mesh = Make("Mesh", root.transform);
		block.mesh.AddComponent<Renderer>();
		for (int i = 0; i < 5; i++) {
			block.materials.Add(new Material());
		}
		BoxCollider box = Make("Collider", root.transform).AddComponent<BoxCollider>();
		box.gameObject.tag = "car";
		box.isTrigger = true;
		// The size is 0.9, not 1, so blocks one unit apart don't overlap: centres at 0 and 1 give
		// spans -0.45..0.45 and 0.55..1.45.
		box.size = new Vector3(0.9f, 0.9f, 0.9f);
		box.gameObject.AddComponent<BlockCollider>().parent = block;
		return block;
	}

	static Food FoodPrefab () {
		GameObject root = Make("Food");
		Player.KeepAsPrefab(root);
		// The tag is on the root, but the collider is a solid child box with no Rigidbody. An
		// overlap is reported only through the other collider's trigger and body.
		root.tag = "food";
		Food food = root.AddComponent<Food>();
		food.foodSprites = SpriteObjects(root.transform, "Red", "Green", "Blue", "Yellow");
		food.gradients = new[] { Make("Gradient", root.transform) };
		Make("Collider", root.transform).AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.9f);
		return food;
	}

	static Station StationPrefab () {
		GameObject root = Make("Station");
		Player.KeepAsPrefab(root);
		Station station = root.AddComponent<Station>();
		station.myCanvas = Make("Canvas", root.transform).transform;
		// There are exactly two wanted-resource slots, each an Animator with an Icon image and a
		// Counter label under it.
		station.resourcesWanted = new Station.rsc[2];
		for (int i = 0; i < 2; i++) {
			GameObject slot = Make("Slot " + (i + 1), station.myCanvas);
			station.resourcesWanted[i] = new Station.rsc {
				RSCparent = slot.AddComponent<Animator>(),
				icon = Make("Icon", slot.transform).AddComponent<Image>(),
				counter = Label("Counter", slot.transform, null)
			};
		}
		GameObject trigger = Make("Trigger", root.transform);
		trigger.AddComponent<StationTrigger>();
		// The trigger box keeps the default one-unit size, and the station has no Rigidbody, so a
		// hit needs a body on the other side.
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		return station;
	}

	static GameObject Make (string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		// The parent is set before the position, so x, y and z are local to it; with no parent
		// they are world coordinates.
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static Text Label (string name, Transform parent, string text) {
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static BoxCollider Box (string name, Transform parent, float x, float y, float width, float height, string tag) {
		GameObject g = Make(name, parent, x, y);
		g.tag = tag;
		BoxCollider box = g.AddComponent<BoxCollider>();
		// The depth is always 1, so every box spans z -0.5..0.5 about its centre.
		box.size = new Vector3(width, height, 1);
		return box;
	}

	static Sprite[] Sprites (int count) {
		List<Sprite> sprites = new List<Sprite>();
		for (int i = 0; i < count; i++) {
			sprites.Add(new Sprite());
		}
		return sprites.ToArray();
	}

	static GameObject[] SpriteObjects (Transform parent, params string[] names) {
		// The method makes one child per name and returns them in the order of the names.
		return Array.ConvertAll(names, n => {
			GameObject g = Make(n, parent);
			g.AddComponent<SpriteRenderer>();
			return g;
		});
	}
}
