/*
 * Drives one train segment, either the engine or a cart, which slides one grid unit per step and
 * shows a coloured load. Move sets a start and end position and picks the facing sprites, then
 * Update interpolates between them each frame. When the engine finishes a step it calls Globals to
 * advance the train again, so movement chains on its own. SetType keeps blockType, the body
 * material and the visible food sprite in step. MakeDead marks the block at once, then empties it,
 * recolours it and animates it after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
    public int elementId;

    public enum BlockType
    {
        Red,
        Green,
        Blue,
        Yellow,
        Empty
    }
    /// <summary>
    /// Current load colour; Empty means the cart carries nothing and hides its food sprite.
    /// </summary>
    public BlockType blockType;
    public bool isEngine;

    public GameObject engineSpriteHolder;
    public GameObject cartSpriteHolder;

    public GameObject foodSpriteHolder;

    public GameObject[] engineSprites;
    public GameObject[] cartSprites;
    public GameObject[] foodSprites;

    /// <summary>
    /// Read from the MoveTracker singleton when this component is constructed, not in Start.
    /// </summary>
    MoveTracker moveTracker = MoveTracker.instance;

    /// <summary>
    /// Fraction of a step covered per second; with speed 2 a one-unit step takes half a second.
    /// </summary>
    float speed = 1f;

    bool isMoving = false;

    public bool dead = false;
    public Color deadColor;

    Vector3 oldPosition = Vector3.zero;
    Vector3 newPosition = Vector3.zero;
    /// <summary>
    /// Progress from oldPosition to newPosition, running from 0 to 1.
    /// </summary>
    float moveAmount = 0f;

    /// <summary>
    /// Indexed by SetType: 0 is Empty, 1 to 4 are Red, Green, Blue and Yellow, so at least five
    /// entries are needed.
    /// </summary>
    public List<Material> materials = new List<Material>();

    public GameObject mesh;

    public Animator cartAnimator;

    void Start()
    {
        speed = Globals.instance.trainSpeed;
    }

    void Update()
    {
        if (isMoving)
        {
            // Lerp clamps its factor at 1, so overshooting on the last frame still lands exactly
            // on newPosition.
            moveAmount += Time.deltaTime * speed;
            transform.localPosition = Vector3.Lerp(oldPosition, newPosition, moveAmount);
            if (moveAmount >= 1)
            {
                isMoving = false;
                moveAmount = 0;
                if (isEngine)
                {
                    // Only the engine does this, so a finished step on the engine starts the whole
                    // train's next step.
                    Globals.instance.MoveTrainForward();
                }
            }
        }
    }

    public void UnloadFood(Station station)
    {
        SetType(BlockType.Empty);
    }

    public void UnloadFood()
    {
        SetType(BlockType.Empty);
    }

    public void AddFood(Food newFood)
    {
        // Converts by enum name, so every FoodType name must also exist in BlockType; Food Green
        // becomes Block Green.
        Block.BlockType newType = (Block.BlockType)System.Enum.Parse(typeof(Block.BlockType), newFood.foodType.ToString());
        SetType(newType);
    }

    public void SetAsEngine()
    {
        isEngine = true;
        engineSpriteHolder.SetActive(true);
        cartSpriteHolder.SetActive(false);
    }

    public void SetAsCart()
    {
        isEngine = false;
        engineSpriteHolder.SetActive(false);
        cartSpriteHolder.SetActive(true);
    }

    public Vector3 GetFoodSpritePosition()
    {
        return foodSpriteHolder.transform.position;
    }

    public void SetType(BlockType type)
    {
        blockType = type;

        switch (type)
        {
            case BlockType.Empty:
                foodSpriteHolder.SetActive(false);
                mesh.GetComponent<Renderer>().material = materials[0];
                break;
            case BlockType.Red:
                foodSpriteHolder.SetActive(true);
                mesh.GetComponent<Renderer>().material = materials[1];
                break;
            case BlockType.Green:
                foodSpriteHolder.SetActive(true);
                mesh.GetComponent<Renderer>().material = materials[2];
                break;
            case BlockType.Blue:
                foodSpriteHolder.SetActive(true);
                mesh.GetComponent<Renderer>().material = materials[3];
                break;
            case BlockType.Yellow:
                foodSpriteHolder.SetActive(true);
                mesh.GetComponent<Renderer>().material = materials[4];
                break;
        }

        ChooseFoodSprite();
    }

    public void Move(MoveTracker.Direction dir)
    {
        // Snaps an unfinished step to its end so the new step starts on a whole grid position
        // instead of drifting off-grid.
        if (isMoving)
        {
            isMoving = false;
            moveAmount = 0;
            transform.localPosition = newPosition;
        }

        switch (dir)
        {
            case MoveTracker.Direction.Left:
                // Each direction shifts one local unit: from x 3, Left gives x 2 and Right gives x
                // 4.
                newPosition = new Vector3(transform.localPosition.x - 1, transform.localPosition.y, transform.localPosition.z);
                break;
            case MoveTracker.Direction.Up:
                newPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 1, transform.localPosition.z);
                break;
            case MoveTracker.Direction.Right:
                newPosition = new Vector3(transform.localPosition.x + 1, transform.localPosition.y, transform.localPosition.z);
                break;
            case MoveTracker.Direction.Down:
                newPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 1, transform.localPosition.z);
                break;
        }

        oldPosition = transform.localPosition;

        ChooseSpriteDirection(dir);

        isMoving = true;
    }

    public bool IsMoving()
    {
        return isMoving;
    }

    void ChooseSpriteDirection(MoveTracker.Direction dir)
    {
        // All engine and cart sprites are hidden first, so exactly one of each stays active
        // afterwards.
        foreach (GameObject sprite in engineSprites)
        {
            sprite.SetActive(false);
        }
        foreach (GameObject sprite in cartSprites)
        {
            sprite.SetActive(false);
        }

        switch (dir)
        {
            // Both sprite arrays are ordered Left, Up, Right, Down at indices 0 to 3.
            case MoveTracker.Direction.Left:
                engineSprites[0].SetActive(true);
                cartSprites[0].SetActive(true);
                break;
            case MoveTracker.Direction.Up:
                engineSprites[1].SetActive(true);
                cartSprites[1].SetActive(true);
                break;
            case MoveTracker.Direction.Right:
                engineSprites[2].SetActive(true);
                cartSprites[2].SetActive(true);
                break;
            case MoveTracker.Direction.Down:
                engineSprites[3].SetActive(true);
                cartSprites[3].SetActive(true);
                break;
        }
    }

    public void StopMovement()
    {
        isMoving = false;
        moveAmount = 0f;
    }

    void ChooseFoodSprite()
    {
        foreach (GameObject sprite in foodSprites)
        {
            sprite.SetActive(false);
        }

        if (blockType != BlockType.Empty)
        {
            // BlockType order gives Red 0, Green 1, Blue 2, Yellow 3, so foodSprites needs four
            // entries in that order; Empty is skipped.
            foodSprites[(int)blockType].SetActive(true);
        }
    }

    public void MakeDead(float delay)
    {
        // Set before the delay so BlockCollider can already destroy this block when it stays
        // inside a noDeadAllowed trigger.
        dead = true;
        StartCoroutine(DelayedMakeDead(delay));
    }

    IEnumerator DelayedMakeDead(float time)
    {
        yield return new WaitForSeconds(time);

        FMODUnity.RuntimeManager.PlayOneShot("event:/Carriage Jump", Vector3.zero);

        UnloadFood();
        foreach (GameObject sprite in cartSprites)
        {
            // Tints the first child SpriteRenderer of every cart sprite, so each cart sprite needs
            // at least one child.
            sprite.transform.GetChild(0).GetComponent<SpriteRenderer>().color = deadColor;
        }
        cartAnimator.SetTrigger("Die");
    }
}
