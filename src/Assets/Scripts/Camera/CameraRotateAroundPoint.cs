/*
 * Orbits the camera around a target at a fixed height and radius, always looking at it. Because it
 * uses unscaled time, the orbit keeps moving even when the time scale is slowed.
 */
using UnityEngine;

public class CameraRotateAroundPoint : MonoBehaviour
{
    [SerializeField] Transform point;
    [SerializeField] float height;
    [SerializeField] float distance;
    [SerializeField] float speed;

    void Update()
    {
        var angle = Time.unscaledTime * speed;
        var offset = new Vector3(Mathf.Sin(angle) * distance, height, Mathf.Cos(angle) * distance);
        transform.position = point.position + offset;
        transform.LookAt(point);
    }
}
