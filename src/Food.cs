/*
 * Moves a collected food item into a train car and loads it. AnimateToCar records start and end
 * points and plays the pickup sound; Update then eases the item along that path. On arrival it
 * sets the car's colour through Block.AddFood and destroys itself.
 */
using UnityEngine;

public class Food : MonoBehaviour
{
    public enum FoodType
    {
        Red,
        Green,
        Blue,
        Yellow
    }
    public FoodType foodType;

    public GameObject[] foodSprites;

    /// <summary>
    /// At 5 per second the flight lasts about 0.2 seconds.
    /// </summary>
    float speed = 5f;

    Vector3 oldPosition = Vector3.zero;
    Vector3 newPosition = Vector3.zero;

    bool isAnimatingToCar = false;
    float moveAmount = 0f;
    float animateDistance = 0f;

    Block carToMoveTo;

    public GameObject[] gradients;

    void Start()
    {

    }

    void Update()
    {
        if (isAnimatingToCar)
        {
            moveAmount += Time.deltaTime * speed;
            // SmoothStep eases the start and end of the flight instead of moving at constant
            // speed.
            transform.localPosition = Vector3.Lerp(oldPosition, newPosition, Mathf.SmoothStep(0, 1, moveAmount));
            if (moveAmount >= 1)
            {
                isAnimatingToCar = false;
                moveAmount = 0;
                carToMoveTo.AddFood(this);
                Destroy(this.gameObject);
            }
        }
    }

    public void SetType(FoodType type)
    {
        foodType = type;

        foreach (GameObject sprite in foodSprites)
        {
            sprite.SetActive(false);
        }

        // foodSprites must follow FoodType order: Red, Green, Blue, Yellow at 0 to 3.
        foodSprites[(int)type].SetActive(true);
    }

    public void AnimateToCar(Block car, Block carPos)
    {
        foreach (GameObject gradient in gradients)
        {
            gradient.SetActive(false);
        }

        // The food colour's enum index is passed to the sound call.
        SM.instance.Pickup((int)foodType);

        oldPosition = transform.position;
        newPosition = carPos.GetFoodSpritePosition();
        animateDistance = Vector3.SqrMagnitude(oldPosition - newPosition);

        isAnimatingToCar = true;
        carToMoveTo = car;
    }
}
