/*
 * Turns arrow-key presses into a list of directions that the train's blocks replay. Update takes
 * at most one turn per step, refuses a reversal against CarHolder's facing, and either starts the
 * train or, if the engine block is not mid-move, calls CheckForMovement. CheckForMovement raycasts
 * one unit ahead of the engine: a car or wall ends the life through Globals.YouDead; otherwise it
 * records the direction, has Globals.AddBlock step the train and updates the facing. Reset clears
 * the list and input flags for a new life.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveTracker : MonoBehaviour {
	/// <summary>
	/// AddMove(FacingDirection) converts by name, so these names must match
	/// CarHolder.FacingDirection's; a name missing here makes Enum.Parse throw.
	/// </summary>
	public enum Direction { Left, Up, Right, Down }

	public static MoveTracker instance;
	Direction moveDirection = Direction.Up;
	public List<Direction> moves = new List<Direction>();
	public Transform trainHead;
	bool move;
	/// <summary>
	/// Ray direction for CheckForMovement; set by keys, or from the facing until the player's first
	/// key press.
	/// </summary>
	Vector3 moveVec;

	bool userStartedControlling;
	/// <summary>
	/// A key press sets userInputtedMovement and clears activatedUserMovement, blocking further
	/// keys until CheckForMovement flips both back, so one turn is taken per step.
	/// </summary>
	bool userInputtedMovement;
	bool activatedUserMovement;

	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (!Globals.instance.gameOver && !Globals.instance.gamePaused) {
			move = false;
			if (CarHolder.instance.canDie) {
				if (!userInputtedMovement || (userInputtedMovement && activatedUserMovement)) {
					// Every check below runs in the same frame, so with Left and Up pressed
					// together Up wins.
					if (Input.GetKeyDown(KeyCode.LeftArrow) && CarHolder.instance.facingDirection != CarHolder.FacingDirection.Right) {
						move = true;
						moveVec = Vector3.left;
						moveDirection = Direction.Left;

						userInputtedMovement = true;
						activatedUserMovement = false;
						userStartedControlling = true;

						FMODUnity.RuntimeManager.PlayOneShot("event:/Move", Vector3.zero);
					} 
					if (Input.GetKeyDown(KeyCode.UpArrow)&& CarHolder.instance.facingDirection != CarHolder.FacingDirection.Down){
						move = true;
						moveVec = Vector3.up;
						moveDirection = Direction.Up;
						
						userInputtedMovement = true;
						activatedUserMovement = false;
						userStartedControlling = true;

						FMODUnity.RuntimeManager.PlayOneShot("event:/Move", Vector3.zero);

					} 
					if (Input.GetKeyDown(KeyCode.RightArrow) &&  CarHolder.instance.facingDirection != CarHolder.FacingDirection.Left) {
						move = true;
						moveVec = Vector3.right;
						moveDirection = Direction.Right;

						userInputtedMovement = true;
						activatedUserMovement = false;
						userStartedControlling = true;

						FMODUnity.RuntimeManager.PlayOneShot("event:/Move", Vector3.zero);

					} 
					if (Input.GetKeyDown(KeyCode.DownArrow) && CarHolder.instance.facingDirection != CarHolder.FacingDirection.Up ) {
						move = true;
						moveVec = Vector3.down;	
						moveDirection = Direction.Down;

						userInputtedMovement = true;
						activatedUserMovement = false;
						userStartedControlling = true;
						
						FMODUnity.RuntimeManager.PlayOneShot("event:/Move", Vector3.zero);
					} 

				}
			}
			if (move) {
				// trainHead stays null after Reset until AddBlock makes the engine, so this path
				// records the move and builds without a ray check.
				if (trainHead == null) {
					AddMove(moveDirection);
					
					Globals.instance.AddBlock();
					CarHolder.instance.SetFacingDirection(moveDirection);
				} else {
					// While the engine is mid-move, the turn stays stored in moveDirection for the
					// next CheckForMovement.
					if (!trainHead.GetComponent<Block>().IsMoving()) {
						CheckForMovement();
					}
				}
			}
		}
	}

	public void Reset () {
		moves.Clear();
		moveDirection = Direction.Up;

		userInputtedMovement = false;
		activatedUserMovement = false;
		userStartedControlling = false;

		trainHead = null;
	}

	/// <summary>
	/// Returns false on a car or wall hit and true after a completed step; trainHead must be set.
	/// </summary>
	public bool CheckForMovement() {
		if (!userStartedControlling) {
			switch (CarHolder.instance.facingDirection) {
				case CarHolder.FacingDirection.Left:
					moveVec = Vector3.left;
					break;
				case CarHolder.FacingDirection.Up:
					moveVec = Vector3.up;
					break;
				case CarHolder.FacingDirection.Right:
					moveVec = Vector3.right;
					break;
				case CarHolder.FacingDirection.Down:
					moveVec = Vector3.down;
					break;
			}
		}
		RaycastHit hit;
		if (Physics.Raycast(trainHead.position,  moveVec, out hit, 1f)) {
			// Collisions only kill when CarHolder.canDie is true; the step is refused either way.
			if (hit.transform.tag == "car" || hit.transform.tag == "wall") {
				activatedUserMovement  = true;
				userInputtedMovement = false;
				CarHolder.instance.StopAllMovement();
				if (CarHolder.instance.canDie) {
					Globals.instance.YouDead();
				}
				return false;
			} else if (hit.transform.parent.tag == "food") {
				CarHolder.instance.AddFood(hit.transform.parent.gameObject.GetComponent<Food>());
				
			}
		}
		// The recorded step uses moveDirection, which stays Up after Reset until a key changes it,
		// even while the ray follows the facing.
		AddMove(moveDirection);
		
		Globals.instance.AddBlock();
		CarHolder.instance.SetFacingDirection(moveDirection);


		
		
		activatedUserMovement = true;
		userInputtedMovement = false;


		return true;

	}

	public void AddMove(CarHolder.FacingDirection facingDirection) {
		// Converts by name, e.g. FacingDirection.Left becomes "Left", then Direction.Left.
		Direction dir = (Direction) System.Enum.Parse (typeof(Direction), facingDirection.ToString());
		AddMove(dir);
	}

	public void AddMove(Direction dir) {
		moves.Add(dir);
	}

	public Direction GetDirection(int element) {
		// Throws if element is outside 0 to moves.Count-1.
		return moves[element];
	}

	public void SetEngine(Transform engine) {
		trainHead = engine;
	}


}
