/*
 * During active play, eases the virtual camera's orthographic size each frame toward a target
 * scaled from the larger side of the car holder's bounding box.
 */
using Cinemachine;
using UnityEngine;

public class CamHelper : MonoBehaviour
{
    public CinemachineVirtualCamera cam;
    // Start is called before the first frame update
    private void Start()
    {
        
    }

    void Update()
    {
        if (Globals.instance.gameStarted && !Globals.instance.gamePaused && !Globals.instance.gameOver)
		{
            DistanceCalculator();
        }
    }
    public void DistanceCalculator()
	{
        //Continuously check for grab distance
        float blockBoxX = CarHolder.instance.GetBoundingBox().x;
        float blockBoxY = CarHolder.instance.GetBoundingBox().y;

        float distance = blockBoxX > blockBoxY ? blockBoxX : blockBoxY;
        // A side of 3.9 or less gives size 8, and 50 or more gives 17. For example, 26.95 gives 8
        // + 23.05 * 9 / 46.1 = 12.5.
        float cameraSize = Map(distance, 3.9f, 50, 8, 17);

        float currentSize = cam.m_Lens.OrthographicSize;
        // Exponential smoothing moves 1% of the remaining gap per frame, so how fast the zoom
        // settles depends on frame rate.
        cam.m_Lens.OrthographicSize = currentSize * 0.99f + cameraSize * 0.01f;
    }
    public float Map(float x, float in_min, float in_max, float out_min, float out_max)
    {
        // Linear remap clamped to the output range, so inputs outside in_min..in_max stick to
        // out_min or out_max.
        return Mathf.Clamp((x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min, out_min, out_max);
    }

}
