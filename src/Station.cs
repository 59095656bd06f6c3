/*
 * Represents a city that asks for resources of random colours and counts deliveries from train
 * carts. Start rolls a colour and amount for each slot in resourcesWanted and fills its icon and
 * counter. StationTrigger forwards trigger entries to ThingsEnteredTrigger, which matches the
 * cart's block type to a slot and calls Score. Once every slot reaches its amount, CheckComplete
 * marks the city done, calls Globals.CompleteCity and plays the city's sound.
 */
using UnityEngine;
using UnityEngine.UI;


public class Station : MonoBehaviour {
	public enum StationType { Red, Green, Blue, Yellow }
	/// <summary>
	/// Chooses which completion sound CheckComplete plays.
	/// </summary>
	public s_name City;
	public enum s_name { Dickalin, Lala, Krakalak, VellyDry, Boozum, Plumpton, Underplants }

	public Transform myCanvas;
	public bool cityCompleted = false;
	public rsc[] resourcesWanted;

	/// <summary>
	/// Set by SetType and again for each requested colour, so several can be true at once.
	/// </summary>
	public bool redActive;
	public bool greenActive;
	public bool blueActive;
	public bool yellowActive;

	/// <summary>
	/// One requested resource; the hidden fields are filled by SetNewRequirement.
	/// </summary>
	[System.Serializable]
	public class rsc {
		public StationType type;
		public Image icon;
		public Text counter;
		[HideInInspector]
		public int currentAmount;
		[HideInInspector]
		public int reqAmount;

		[HideInInspector]
		public bool completed;

		public Animator RSCparent;


	}

	public void SetType (StationType type) {
		SetBools(type);
	}
	void Start () {
		SetNewRequirement();	
		myCanvas.rotation = Camera.main.transform.rotation;
	}

	void SetBools (StationType type) {
		if (type == StationType.Red) {
			redActive = true;
		}
		else if (type == StationType.Green) {
			greenActive = true;
		}
		else if (type == StationType.Blue) {
			blueActive = true;
		}
		else if (type == StationType.Yellow) {
			yellowActive = true;
		}
	}
	
	void SetNewRequirement () {
		for (int i = 0; i < resourcesWanted.Length; i ++) {
			StationType randomType = (StationType) Random.Range(0, 4);
			// Only slot 1 is kept different from slot 0: if slot 0 is Blue (2) and slot 1 rolls
			// Blue, it becomes Yellow (3), and Yellow would wrap to Red (0). Slots from 2 on may
			// repeat any colour.
			if (i == 1) {
				if (randomType != resourcesWanted[0].type) {
					resourcesWanted[i].type = randomType;
				} else {
					int nextType = (int)randomType;
					nextType ++;
					if (nextType > 3) {
						nextType = 0;
					}
					resourcesWanted[i].type = (StationType)nextType;
					randomType = (StationType) nextType;
				}
			} else {	
			resourcesWanted[i].type = randomType;}
			SetBools(randomType);
			// The int overload gives 4 to 9.
			resourcesWanted[i].reqAmount = Random.Range(4, 10);
			resourcesWanted[i].currentAmount = 0;
			resourcesWanted[i].counter.text = resourcesWanted[i].currentAmount + "/" + resourcesWanted[i].reqAmount;
			// Indexed by colour number, so icons needs at least four entries in StationType order.
			resourcesWanted[i].icon.sprite = GM.instance.icons[(int) randomType];
		}
	}

	/// <summary>
	/// The entering collider's parent must carry a Block. If several slots share the cart's colour,
	/// the first one not yet completed takes it, or the last one once all of them are.
	/// </summary>
	public void ThingsEnteredTrigger(GameObject foodCart) {
		Block myBlock = foodCart.transform.parent.GetComponent<Block>();
		// Colours match by number, so each block type and station type of the same colour must
		// share a value.
		int colorElem = (int) myBlock.blockType;
		int newElement = 0;
		bool eq = false;
		for (int i = 0; i < resourcesWanted.Length; i++) {
			// E.g. slots Red (completed), Red, Blue with a Red cart: i 0 picks slot 0, then i 1
			// replaces it because slot 0 is completed.
			if (colorElem == (int) resourcesWanted[i].type && (!eq || resourcesWanted[newElement].completed)) {
				eq = true;
				newElement = i;
			}
		}
		if (eq) {
			Score(newElement);
			myBlock.UnloadFood();
		}
	}

	public void Score (int socketId) {
		// Only the city flag is checked, so a slot already at its amount still counts up and
		// reruns CheckComplete.
		if (!cityCompleted) {
			
			rsc res = resourcesWanted[socketId];
			FMODUnity.RuntimeManager.PlayOneShot("event:/Drop Off", Vector3.zero);

			res.currentAmount ++;
			res.counter.text = res.currentAmount + "/" + res.reqAmount;
			res.RSCparent.Play("rscGain",0,0);
			if (res.currentAmount >= res.reqAmount) {
				res.icon.sprite = GM.instance.tickSprite;
				res.counter.enabled = false;
				res.completed = true;
				CheckComplete();
			}
		}
	}
	public float GetPercentComplete () {
		float total = 0;
		for (int i = 0; i < resourcesWanted.Length; i++) {
			// Mean of per-slot fractions: 3/6 and 9/9 give (0.5 + 1) / 2 = 0.75. A slot counted
			// past its amount gives more than 1, and an empty array gives 0/0, which is NaN.
			total += (resourcesWanted[i].currentAmount*1.0f)/(resourcesWanted[i].reqAmount);
		}
		total = total / resourcesWanted.Length;
		return total;
	}

	void CheckComplete () {
		int amountCompleted = 0;
		foreach (rsc res in resourcesWanted) {
			if (res.completed) {
				amountCompleted ++;
			}
		}
		// A sound plays for 1, 2 or 3 completed slots, every time a delivery brings the count to
		// that number.
		if (amountCompleted == 1) {
			FMODUnity.RuntimeManager.PlayOneShot("event:/City Level Up 1", Vector3.zero);
		}
		if (amountCompleted == 2) {
			FMODUnity.RuntimeManager.PlayOneShot("event:/City Level Up 2", Vector3.zero);
		}
		if (amountCompleted == 3) {
			FMODUnity.RuntimeManager.PlayOneShot("event:/City Level Up 3", Vector3.zero);
		}
		if (amountCompleted >= resourcesWanted.Length) {
			cityCompleted = true;
			Globals.instance.CompleteCity();
			switch (City) { 
				case s_name.Boozum:
					FMODUnity.RuntimeManager.PlayOneShot("event:/Boozum Bay", Vector3.zero);
					break;
				
				case s_name.Dickalin:
					FMODUnity.RuntimeManager.PlayOneShot("event:/Dickalin", Vector3.zero);
					break;
				
				case s_name.Krakalak:
					FMODUnity.RuntimeManager.PlayOneShot("event:/Krakerlak", Vector3.zero);
					break;

				case s_name.Lala:
					FMODUnity.RuntimeManager.PlayOneShot("event:/Lala Villa", Vector3.zero);
					break;

				case s_name.Plumpton:
					FMODUnity.RuntimeManager.PlayOneShot("event:/Plumpton", Vector3.zero);
					break;

				case s_name.Underplants:
					FMODUnity.RuntimeManager.PlayOneShot("event:/Underplants", Vector3.zero);
					break;

				case s_name.VellyDry:
					FMODUnity.RuntimeManager.PlayOneShot("event:/Vely Dry Humps", Vector3.zero);
					break;
			}
		}

	}
}
