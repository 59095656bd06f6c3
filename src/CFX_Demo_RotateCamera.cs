/*
 * Orbits this object around rotationCenter about the world up axis at speed degrees per second. It
 * moves only while the static rotating flag is set, and that flag is shared by every instance.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour {
    public Transform rotationCenter;

    public static bool rotating = true;
    public float speed = 30;

    void Update () {
        if (rotating)
            transform.RotateAround (rotationCenter.position, Vector3.up, speed * Time.deltaTime);
    }
}
