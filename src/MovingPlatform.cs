/*
 * Moves a Rigidbody2D along positions in ping-pong order, interpolating over each leg and, with
 * KeyPoints, also turning to each point's z rotation. With the Physics rotation type it spins
 * continuously at rotateSpeed degrees per second instead, even while move is off. Local-space
 * points are converted to world points once in Awake, and the selected gizmos draw the path the
 * same way.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class MovingPlatform : MonoBehaviour {

    [Header("Movment")]
    public bool move;

    [System.Serializable]
    public struct PlatformPoint
    {
        public Vector3 position;
        public float rotation;
    }
    public PlatformPoint[] positions;

    public float moveSpeed = 0.25f;
    public bool localSpace;

    /// <summary>
    /// posIndex and nextPosIndex are the start and end of the current leg; movingForward sets the
    /// direction nextPosIndex steps.
    /// </summary>
    private int posIndex = 0;
    private bool movingForward = true;
    private int nextPosIndex = 1;

    public bool smoothMovement;

    [Header("Rotation")]
    public bool rotate;

    public enum RotationType
    {
        KeyPoints,
        Physics
    }
    public RotationType rotType;

    [Tooltip("Degrees/second")]
    public float rotateSpeed;
    private float rotProgress;

    public Mesh GizmosMesh;


    private Rigidbody2D rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();

        if (localSpace)
        {
            for (int i = 0; i < positions.Length; i++)
            {
                // Adds the spawn position once, so later moves of the transform don't shift the
                // path.
                positions[i].position += transform.position;
            }
        }
    }

    private float moveProgress;
    void Update ()
    {
        // Если активно перемещение
	    if (move)
	    {
            // At moveSpeed 0.25 a leg takes 4 s. With smoothMovement the Lerp factor is
            // sin(1.5·progress), an ease-out that reaches about 0.997 at progress 1.
            moveProgress += Time.deltaTime * moveSpeed;

            rb.MovePosition(Vector3.Lerp(positions[posIndex].position, positions[nextPosIndex].position, smoothMovement ? Mathf.Sin(moveProgress * 1.5f) : moveProgress));

            if (rotType == RotationType.KeyPoints)
            {
                transform.rotation = Quaternion.Slerp(Quaternion.Euler(0, 0, positions[posIndex].rotation), Quaternion.Euler(0, 0, positions[nextPosIndex].rotation), moveProgress);
            }

            if (moveProgress >= 1)
            {
                posIndex = nextPosIndex;
                nextPosIndex += movingForward ? 1 : -1;
                
                // Past either end the direction flips and the index steps back two: with 3 points,
                // finishing the leg 1 to 2 gives a next index of 3, which becomes 1.
                if (nextPosIndex < 0 || nextPosIndex >= positions.Length)
                {
                    movingForward = !movingForward;
                    nextPosIndex += movingForward ? 2 : -2;
                }
                moveProgress = 0;
            }
        }

        if (rotType == RotationType.Physics)
        {
            rotProgress += Time.deltaTime * rotateSpeed;
            // MoveRotation takes an absolute angle, so rotProgress accumulates degrees rather than
            // holding a per-frame change.
            rb.MoveRotation(rotProgress);
        }
	}

    void OnDrawGizmosSelected()
    {
        for(int i = 0; i < positions.Length; i++)
        {
            Gizmos.color = Color.white;

            // In play mode, Awake has already converted local points, so transform.position is
            // added only to local points at edit time.
            if (!localSpace || Application.isPlaying)
            {
                Gizmos.DrawMesh(GizmosMesh, positions[i].position, Quaternion.Euler(0, 0, positions[i].rotation), transform.lossyScale);
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(positions[i].position, 0.3f);
            }
            else
            {
                Gizmos.DrawMesh(GizmosMesh, transform.position + positions[i].position, Quaternion.Euler(0, 0, positions[i].rotation), transform.lossyScale);
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(transform.position + positions[i].position, 0.3f);
            }

            if (i < positions.Length - 1)
            {
                if (!localSpace || Application.isPlaying)
                {
                    Gizmos.DrawLine(positions[i].position, positions[i + 1].position);
                }
                else
                {
                    Gizmos.DrawLine(transform.position + positions[i].position, transform.position + positions[i + 1].position);
                }
            }
        }
    }
}
