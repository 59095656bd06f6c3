/*
 * On Start, picks one of the four pickup colors at random and shows the matching sprite.
 */
using UnityEngine;
using UnityEngine.UI;
public class Collectable : MonoBehaviour
{
    public enum type { red,green,yellow,blue}
    public type pickup;
    public SpriteRenderer sprite;
    public Sprite[] icon;
    int currentItem;
    // Start is called before the first frame update
    void Start()
    {
        Randomise();
    }
    void Randomise()
	{
        // Integer Random.Range excludes 4, so 0 to 3 map to red through blue, and icon needs at
        // least four sprites in that order.
        currentItem = Random.Range(0, 4);
        pickup = (type)currentItem;
        sprite.sprite = icon[currentItem];
    }
}
