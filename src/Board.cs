/*
 * Holds a 3 by 3 grid of spot kinds, addressed as spots[x][y] with x as the outer index. Start
 * builds the grid filled with None and publishes the instance; FillSpot and CheckSpot read and
 * write single cells, and F1 logs every cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{
    public static Board instance;

    public enum SpotType
    {
        None,
        Player,
        Town,
        Pickup
    }

    public List<List<SpotType>> spots = new List<List<SpotType>>();

    int boardSize = 3;

    void Start()
    {
        instance = this;

        for (int i = 0; i < boardSize; i++)
        {
            List<SpotType> tempList = new List<SpotType>();
            for (int j = 0; j < boardSize; j++)
            {
                tempList.Add(SpotType.None);
            }
            spots.Add(tempList);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            PrintSpots();
        }
    }

    public void FillSpot(int x, int y, SpotType type)
    {
        // Valid only for x and y from 0 to 2; other values go beyond the list bounds.
        spots[x][y] = type;
    }

    public SpotType CheckSpot(int x, int y)
    {
        return spots[x][y];
    }

    void PrintSpots()
    {
        for (int i = 0; i < boardSize; i++)
        {
            for (int j = 0; j < boardSize; j++)
            {
                // Prints nine lines in x-major order, for example x 0 with y 0, 1 and 2 first.
                print($"x: {i}, y: {j}, type: {spots[i][j]}");
            }
        }
    }
}
