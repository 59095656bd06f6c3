/*
 * Tests for scripts that need no main scene: each builds a GameObject, adds the script and the
 * components it uses, runs Player frames and checks the transform, the material, the object's
 * state or the console. The Play base clears the scene and captures output first, so each test
 * starts from no objects.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The scripts that work without the main scene, each on an object made as Unity's scene would.</summary>
public class ScriptTests : Play {
	[Fact]
	public void AutoRotateTurnsBySpeedTimesTime () {
		GameObject spinner = new GameObject("Spinner");
		spinner.AddComponent<CFX2_AutoRotate>();
		Run(0.5f);
		// 20 degrees about y after 0.5 s, so 40 degrees a second.
		Assert.Equal(20, spinner.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void RandomDirSetsAnOrientationWithinMinAndMaxOnAwake () {
		Random.InitState(4);
		GameObject thing = new GameObject("Thing");
		thing.AddComponent<CFX_Demo_RandomDir>();
		// Seeding 4 again and drawing x in the range 0 to 0 before y in the range 0 to 360 gives
		// the angle Awake set.
		Random.InitState(4);
		Random.Range(0f, 0f);
		float y = Random.Range(0f, 360f);
		Assert.Equal(y, thing.transform.eulerAngles.y, 2);
		Assert.Equal(0, thing.transform.eulerAngles.x, 2);
	}

	[Fact]
	public void RotateCameraOrbitsItsCentreUntilRotatingIsCleared () {
		GameObject cam = new GameObject("Camera");
		cam.transform.position = new Vector3(10, 0, 0);
		CFX_Demo_RotateCamera orbit = cam.AddComponent<CFX_Demo_RotateCamera>();
		orbit.rotationCenter = new GameObject("Centre").transform;
		Run(1);
		Vector3 p = cam.transform.position;
		// The camera stays 10 from the centre while its z goes to -5 in one second.
		Assert.Equal(10, p.magnitude, 3);
		Assert.Equal(-5, p.z, 3);
		CFX_Demo_RotateCamera.rotating = false;
		Run(1);
		// rotating is static and outlives the test, so it is reset before the assertion.
		CFX_Demo_RotateCamera.rotating = true;
		Assert.Equal(p, cam.transform.position);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AutoDestructShurikenEndsTheObjectWhenItsParticlesDie (bool onlyDeactivate) {
		GameObject effect = new GameObject("Effect");
		effect.AddComponent<ParticleSystem>().Play();
		effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
		Run(0.5f);
		// Alive at 0.5 s, gone by 1.5 s; destroyed only when OnlyDeactivate is false, so effect !=
		// null then stays true.
		Assert.True(effect.activeSelf && effect != null);
		Run(1);
		Assert.False(effect.activeSelf && effect != null);
		Assert.Equal(onlyDeactivate, effect != null);
	}

	[Fact]
	public void AutodestructWhenNoChildrenWaitsForTheLastChild () {
		GameObject holder = new GameObject("Holder");
		GameObject child = new GameObject("Child");
		child.transform.parent = holder.transform;
		holder.AddComponent<CFX_AutodestructWhenNoChildren>();
		Run(0.3f);
		Assert.True(holder != null);
		Object.Destroy(child);
		Run(0.2f);
		// The holder outlives its child by less than 0.2 s.
		Assert.True(holder == null);
	}

	[Fact]
	public void ShurikenThreadFixHoldsEmissionBackForOneFrame () {
		GameObject effect = new GameObject("Effect");
		GameObject spark = new GameObject("Spark");
		spark.transform.parent = effect.transform;
		ParticleSystem[] systems = { effect.AddComponent<ParticleSystem>(), spark.AddComponent<ParticleSystem>() };
		effect.AddComponent<CFX_ShurikenThreadFix>();
		// Emission is off right after AddComponent, in the parent and the child system, and turns
		// on after one frame.
		Assert.All(systems, s => Assert.False(s.enableEmission));
		Player.Frame(Step);
		Assert.All(systems, s => Assert.True(s.enableEmission && s.IsAlive(false)));
	}

	[Fact]
	public void InspectorHelpUnlockEditingClearsLocked () {
		CFX_InspectorHelp help = new GameObject("Help").AddComponent<CFX_InspectorHelp>();
		help.Locked = true;
		// Finds the private method by its ContextMenu item text, since nothing in the script calls
		// it.
		MethodInfo unlock = typeof(CFX_InspectorHelp).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
			.Single(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == "Unlock editing");
		unlock.Invoke(help, null);
		Assert.False(help.Locked);
	}

	[Fact]
	public void WaterScrollMovesTheOffsetByATwentiethASecond () {
		GameObject water = new GameObject("Water");
		WaterScroll scroll = water.AddComponent<WaterScroll>();
		scroll.rend = water.AddComponent<Renderer>();
		scroll.rend.material = new Material();
		Run(2);
		// 0.1 after 2 s on both axes, a twentieth of a unit a second.
		Assert.Equal(0.1f, scroll.rend.material.mainTextureOffset.x, 3);
		Assert.Equal(0.1f, scroll.rend.material.mainTextureOffset.y, 3);
	}

	[Fact]
	public void BoardPrintsItsSpotsOnF1 () {
		Board board = new GameObject("Board").AddComponent<Board>();
		Player.Frame(Step);
		board.FillSpot(1, 2, Board.SpotType.Town);
		Run(Step, KeyCode.F1);
		string[] lines = output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		// Nine non-empty lines are printed, the sixth naming the filled spot.
		Assert.Equal(9, lines.Length);
		Assert.Contains("x: 1, y: 2, type: Town", lines[5]);
		Assert.Equal(Board.SpotType.Town, board.CheckSpot(1, 2));
	}

	[Fact]
	public void SpaceTesterPrintsWhatItTouches () {
		GameObject tester = new GameObject("Tester");
		tester.AddComponent<BoxCollider>().isTrigger = true;
		tester.AddComponent<Rigidbody>();
		SpaceTester space = tester.AddComponent<SpaceTester>();
		GameObject rock = new GameObject("Rock");
		rock.transform.position = new Vector3(3, 4, 0);
		rock.AddComponent<BoxCollider>();
		Run(0.2f);
		// Nothing is printed until TestSpace is called at the rock's position (3,4).
		Assert.DoesNotContain("hit:", output.ToString());
		space.TestSpace(new Vector2(3, 4));
		Run(0.2f);
		Assert.Contains("hit: Rock", output.ToString());
	}
}
