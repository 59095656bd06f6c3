/*
 * Jitters the camera's local position randomly around the position recorded at enable while
 * shakeDuration stays positive, then snaps it back.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
 
    // Transform of the camera to shake. Grabs the gameObject's transform
    // if null.
    public Transform camTransform;

    /// <summary>
    /// Seconds of shake left. Set it above zero to start a shake; it counts down at decreaseFactor
    /// per second.
    /// </summary>
    public float shakeDuration;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
	{
        if (camTransform == null) {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
	{
        // The rest position is captured here, and Update rewrites localPosition to it on every
        // frame that is not shaking, so other moves of this transform are overridden.
        originalPos = camTransform.localPosition;
    }

    void Update()
	{
        if (shakeDuration > 0) {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        } else {
			shakeDuration = 0;
            camTransform.localPosition = originalPos;
        }
    }
}
