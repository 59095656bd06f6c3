using UnityEngine;

public class BlockCollider : MonoBehaviour
{

    public Block parent;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The first contact with a "canDie" object arms death for the whole train. Later contacts
    /// change nothing.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (!CarHolder.instance.canDie && col.gameObject.tag == "canDie")
        {
            CarHolder.instance.canDie = true;
        }
    }

    /// <summary>
    /// Dead carts are removed while they overlap a "noDeadAllowed" object.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if (parent.dead && col.gameObject.tag == "noDeadAllowed")
        {
            Destroy(parent.gameObject);
        }
    }
}
