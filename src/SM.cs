/*
 * Drives FMOD audio: one background music instance with indexed parameters, a looping tractor
 * sound, and one-shot effects. Start creates both instances and starts the music; Globals and
 * other scripts then call in as the train grows, a life is lost or the game ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SM : MonoBehaviour {
	public static SM instance;

	[FMODUnity.EventRef]
	public string sfx;

	[FMODUnity.EventRef]
	public string bgmDir;

	FMOD.Studio.EventInstance soundClip, bgm, tractorLoop;

	FMOD.Studio.ParameterInstance bgmLayer;

	float currentPitch = 1f;

	/// <summary>
	/// Guards FirstCrate so the music layer is raised once per scene load.
	/// </summary>
	bool firstCrateCollected;

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	private void Start() {
		bgm = FMODUnity.RuntimeManager.CreateInstance(bgmDir);
		tractorLoop = FMODUnity.RuntimeManager.CreateInstance("event:/Tractor LOOP");
		bgm.getParameter("Music Layers", out bgmLayer);
		bgm.start();

		
	}

	/// <summary>
	/// Zeroes parameters 0 to 2, the ones CartCheckForBGM and GameOver set.
	/// </summary>
	public void ResetSettings() {
		bgm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		bgm.setParameterValueByIndex(0, 0);
		bgm.setParameterValueByIndex(1, 0);
		bgm.setParameterValueByIndex(2, 0);
	}

	public void Pickup(int foodID){
		// An id outside 0 to 3 leaves sfx unchanged, so the previous sound plays again.
		switch (foodID) {
			case 0:
				sfx = "event:/Item 1 Pick Up";
				break;
			case 1:
				sfx = "event:/Item 4 Pick Up Water";
				break;
			case 2:
				sfx = "event:/Item 2 Pick Up";
				break;
			case 3:
				sfx = "event:/Item 3 Pick Up";
				break;
		}
		FMODUnity.RuntimeManager.PlayOneShot(sfx, Vector3.zero);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void CartCheckForBGM(int cartAmount) {
		float setValue = 1;
		// 1 to 14 carts give 1, 15 to 29 give 4, 30 to 44 give 7, and 45 or more give 10.
		if (cartAmount >= 45) {
			setValue = 10;
		} else if (cartAmount >= 30) {
			setValue = 7;
		} else if (cartAmount >= 15) {
			setValue = 4;
		}

		bgm.setParameterValueByIndex(0, setValue);
	}


	public void GameOver(bool win) {
		tractorLoop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		if (!win) {
			// Loss raises parameter 1, win raises parameter 2.
			bgm.setParameterValueByIndex(1, 1);
		} else {
			bgm.setParameterValueByIndex(2, 1);
		}
	}

	public void StartGame() {
		StartTractor();
	}

	public void StartTractor() {
		tractorLoop.start();
	}

	public void FirstCrate() {
		if (!firstCrateCollected) {
			bgmLayer.setValue(1);
			firstCrateCollected = true;
		}
	}

	public void LoseLife() {
		StartCoroutine("_LoseLife");
	}

	IEnumerator _LoseLife() {
		FMODUnity.RuntimeManager.PlayOneShot("event:/Crash", Vector3.zero);
		tractorLoop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		bgm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		bgm.setParameterValueByIndex(0, 0);
		// Music restarts after 2 s; the tractor loop restarts earlier, when RestartLife's
		// PlaceTrain calls StartTractor at 1.5 s.
		yield return new WaitForSeconds(2f);
		bgm.start();
	}
	
}
