/*
 * Singleton that, when F is pressed, points the virtual camera at the object named "Block 0". It
 * can also zoom the camera out as the first global block roams. DistanceCalculator widens a
 * running box of that block's positions, and when the box's larger side, rounded, passes 15 and
 * beats the last record, it starts LerpCam toward a size derived from that record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class GM : MonoBehaviour
{
    float lastFurthestXY;
    float furthestXY;
    /// <summary>
    /// These extremes and the record all start at zero, so the tracked box always contains the
    /// origin.
    /// </summary>
    float negX;
    float negY;
    float posX;
    float posY;

    public static GM instance;

    public CinemachineVirtualCamera cam;

    public Sprite[] icons;
    public Sprite tickSprite;

    void Awake()
    {
        instance = this;
    }
    private void Update()
    {

        //UPDATE CAMERA
        if (Input.GetKeyDown(KeyCode.F))
		{
            FindHead();
        }
    }
    public void FindHead()
	{
        Transform headTransform = GameObject.Find("Block 0").transform;
        cam.Follow = headTransform;
        cam.LookAt = headTransform;
    }
    public void DistanceCalculator()
	{
        Transform block = Globals.instance.blocks[0].transform;

        if (block.position.x < negX)
        {
            negX = block.position.x;
        }
        if (block.position.x > posX)
        {
            posX = block.position.x;
        }
        if (block.position.y > posY)
        {
            posY = block.position.y;
        }
        if (block.position.y < negY)
        {
            negY = block.position.y;
        }
        float xSpan = Mathf.Abs(negX - posX);
        float ySpan = Mathf.Abs(negY - posY);

        furthestXY = xSpan > ySpan ? xSpan : ySpan;
        furthestXY = Mathf.RoundToInt(furthestXY);
        if (furthestXY > 15 && furthestXY > lastFurthestXY)
        {
            lastFurthestXY = furthestXY;
            StartCoroutine("LerpCam", lastFurthestXY);
        }
    }
    IEnumerator LerpCam(float zoomDistance)
    {
        float threshold = 15;//Max size before zooming out
        float offset = 0.65f;//Zoom out offset for each block
        // For example, a recorded span of 25 gives 10 + (25 - 15) * 0.65 = 16.5.
        float newZoom = 10 + (lastFurthestXY - threshold) * offset;
        // t grows by half of deltaTime each frame, so the loop lasts about two seconds. Because
        // each step lerps from the current size with a growing t, the zoom eases in and ends near
        // newZoom.
        for (float t = 0; t < 1.0f; t += Time.deltaTime/2)
        {
            cam.m_Lens.OrthographicSize = Mathf.Lerp(cam.m_Lens.OrthographicSize, newZoom, t);
            yield return null;
        }
    }

}
