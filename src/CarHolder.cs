/*
 * Keeps the ordered list of train segments, with index 0 at the front, and the direction the train
 * faces. New food is routed to the first empty segment after the front one, and queries return
 * positions or the bounding box of the cars. MakeDeadCars removes the front at once and sets the
 * rest to die one after another.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarHolder : MonoBehaviour
{

    public static CarHolder instance;

    public enum FacingDirection
    {
        Left,
        Up,
        Right,
        Down
    }
    public FacingDirection facingDirection = FacingDirection.Up;

    public List<Block> cars = new List<Block>();

    public bool canDie = false;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Empties the list without destroying the car objects it held.
    /// </summary>
    public void Reset()
    {
        canDie = false;
        cars.Clear();
        facingDirection = FacingDirection.Up;
    }

    public void SetFacingDirection(MoveTracker.Direction newDirection)
    {
        // Converts by name, so each MoveTracker.Direction name must match a FacingDirection name.
        facingDirection = (FacingDirection)System.Enum.Parse(typeof(FacingDirection), newDirection.ToString());
    }

    public void AddCar(Block newCar)
    {
        cars.Add(newCar);
    }

    public Vector3 GetLastCarPosition()
    {
        if (cars.Count > 0)
        {
            return GetCarPosition(cars.Count - 1);
        }
        else
        {
            return Vector3.zero;
        }
    }

    public Vector3 GetCarPosition(int carNum)
    {
        return cars[carNum].transform.localPosition;
    }

    public void AddFood(Food newFood)
    {
        int nextEmptyCar = FindNextEmptyCar();
        if (nextEmptyCar != -1)
        {
            // The food flies to the food-sprite position of the car before the empty one, then is
            // loaded into the empty car.
            newFood.AnimateToCar(cars[nextEmptyCar], cars[nextEmptyCar - 1]);
        }
        // Runs whether or not an empty car was found.
        Globals.instance.AddMaxCar();
    }

    int FindNextEmptyCar()
    {
        int num = 0;
        foreach (Block car in cars)
        {
            // Index 0 is never chosen, so the result is -1 or at least 1, which keeps nextEmptyCar
            // - 1 in range.
            if ((num != 0) && (car.blockType == Block.BlockType.Empty))
            {
                return num;
            }
            num++;
        }
        return -1;
    }

    public void StopAllMovement()
    {
        foreach (Block car in cars)
        {
            car.StopMovement();
        }
    }

    public Vector2 GetBoundingBox()
    {
        // Needs at least one car; the extremes start from the first car's world position.
        float minX = cars[0].transform.position.x;
        float maxX = cars[0].transform.position.x;
        float minY = cars[0].transform.position.y;
        float maxY = cars[0].transform.position.y;

        float width = 0f;
        float height = 0f;

        foreach (Block car in cars)
        {
            if (car.transform.position.x < minX)
            {
                minX = car.transform.position.x;
            }
            if (car.transform.position.x > maxX)
            {
                maxX = car.transform.position.x;
            }
            if (car.transform.position.y < minY)
            {
                minY = car.transform.position.y;
            }
            if (car.transform.position.y > maxY)
            {
                maxY = car.transform.position.y;
            }
            // With cars at (0,0), (1,0) and (2,1) the result is width 2, height 1.
            width = maxX - minX;
            height = maxY - minY;
        }
        return new Vector2(width, height);
    }

    public void MakeDeadCars()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            if (i == 0)
            {
                Destroy(cars[i].gameObject);
            }
            else
            {
                // Delays grow by 0.08 seconds per index, so car 3 dies after 0.24 seconds and the
                // train collapses in sequence.
                cars[i].MakeDead(i * 0.08f);
            }
        }
    }

    public List<Block> GetAllCars()
    {
        return cars;
    }
}
