/*
 * Moves a UI element back and forth along a fixed direction from its starting anchored position,
 * scaled by distance and timed by period.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageGuiAnim : MonoBehaviour
{
    public float distance = 1f;
    public float period = 1f;
    public float directionAngle;

    Vector3 directionVector;

    RectTransform rectTransform;
    Vector3 startPosition;

    void Awake ()
    {
        rectTransform = GetComponent<RectTransform>();
        startPosition = rectTransform.anchoredPosition;

        // Rotates the right vector by directionAngle degrees about z; 90 points it up.
        directionVector = Quaternion.AngleAxis(directionAngle, Vector3.forward) * Vector2.right;
    }

    void Update ()
    {
        // Debug
        Debug.DrawRay(transform.position, directionVector * 100);

        rectTransform.anchoredPosition = startPosition + Utility.SinTimer(Time.time, period, 0f, 1f) * directionVector * distance;
    }
}
