using UnityEngine;

public class CollectablesManager : MonoBehaviour
{
    public UnityEngine.Tilemaps.Tilemap tilemap;
    public Grid grid;
    public Transform refBallRed;
    public Transform refBallGreen;
    public GameObject collectableObj;
    // Start is called before the first frame update
    void Start()
    {
        //Get initial reference
        Vector3Int coord = grid.WorldToCell(refBallRed.position);
        print(coord);
        refBallGreen.position = grid.CellToWorld(coord);
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
		{
            SpawnCollectables();
        }
    }
    private void SpawnCollectables()
	{
        //Define the positions
        float xPos = 22f;
        float yPos = 22f;

        //Generate a random position
        float x = Random.Range(-xPos, xPos);
        float y = Random.Range(-yPos, yPos);
        refBallRed.position = new Vector3(x, y, 0);
        Vector3Int coord = grid.WorldToCell(refBallRed.position);

        //Spawn a collectable there
        Instantiate(collectableObj, grid.CellToWorld(coord), refBallRed.rotation);
    }
}
