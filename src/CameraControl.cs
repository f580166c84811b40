using UnityEngine;

/// <summary>
/// Keeps the target at the viewport centre, shifted by offset.
/// </summary>
public class CameraControl : MonoBehaviour
{ /// <summary>
  /// Time it takes to follow target position
  /// </summary>
    public float dampTime;

    /// <summary>
    /// Offset that adds to position
    /// </summary>
    public Vector3 offset;

    private Vector3 velocity;

    public Transform target;
    void FixedUpdate()
    {
        if (target == null)
            return;

        // Finds the world point at the viewport centre, at the target's depth. The gap between it
        // and the target is the shift needed; SmoothDamp covers it in about dampTime.
        transform.position = Vector3.SmoothDamp(transform.position, transform.position + (target.position-GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, GetComponent<Camera>().WorldToViewportPoint(target.transform.position).z))) - offset, ref velocity, dampTime);

    }
}
