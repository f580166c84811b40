/*
 * Makes an orthographic camera follow a target with a dead zone. Each physics step projects the
 * target to screen pixels and tests it against a centered box sized by followThresholdX and
 * followThresholdY. Outside the box the camera lerps toward the target, clamped to the optional
 * bounds, and zooms out while the target is farther than speedUpDistance. On re-entering the box,
 * a one-shot easing weight, additionalLerp, starts at 1 and fades below zero, briefly continuing
 * the pull toward the target. OnDrawGizmosSelected draws the same box and bounds in the editor.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    /// <summary>
    /// In percents, when target is inside of this area, it won't cause camera moving
    /// </summary>
    [Range(0, 1)]
    public float followThresholdX= 0.3f, followThresholdY = 0.3f;
    public float smoothness = 5f, speedUpDistance = 7f, sizeIncreaseTime = 3f;

    public Transform target;

    public float currentSmoothness;

    float originalSize, speedSmoothness;

    public float additionalLerp = 1f, additionalLerpSmooth = 4f;

    [Header("Bounces")]
    public bool useBouncesX;
    public Vector2 MinMaxBouncesX;
    public bool useBouncesY;
    public Vector2 MinMaxBouncesY;

    Camera cam;
    public bool targetIsInScreen;
    public bool lerping;
    void Awake()
    {
        currentSmoothness = smoothness;
        // A quarter of smoothness: with smoothness 5 the fast mode uses 1.25, so its lerp factor
        // per step is four times larger.
        speedSmoothness = smoothness / 4f;
        cam = GetComponent<Camera>();
        // The size that the zoom-out grows from and that the shrink returns to.
        originalSize = cam.orthographicSize;
    }

    void FixedUpdate()
    {
        if (!target)
            return;
        // Reads targetIsInScreen from the previous step, because it is only updated further down.
        if (!targetIsInScreen)
            if (Mathf.Abs(target.position.x - transform.position.x) > speedUpDistance || Mathf.Abs(target.position.y - transform.position.y) > speedUpDistance)
            {
                currentSmoothness = speedSmoothness;
                cam.orthographicSize += Time.deltaTime * sizeIncreaseTime;
            }
            else
            {
                currentSmoothness = smoothness;
            }

        // Once the target is inside the box, a camera above its original size shrinks back by
        // sizeIncreaseTime per second; below it, it snaps back.
        if (targetIsInScreen && cam.orthographicSize > originalSize)
            cam.orthographicSize -= Time.deltaTime * sizeIncreaseTime;
        else
        if (cam.orthographicSize < originalSize)
            cam.orthographicSize = originalSize;

        var screenWorldPos = cam.WorldToScreenPoint(target.position);
        var screenPos = new Vector2(screenWorldPos.x, screenWorldPos.y);

        // Box edges in pixels: at 1920x1080 with both thresholds at 0.3, x runs from 672 to 1248
        // and y from 378 to 702.
        var leftTopScreen = new Vector2(cam.pixelWidth / 2f - (followThresholdX * cam.pixelWidth / 2f), cam.pixelHeight / 2f + (cam.pixelHeight * followThresholdY) / 2);
        var rightBottomScreen = new Vector2(cam.pixelWidth / 2f + (followThresholdX * cam.pixelWidth / 2f), (cam.pixelHeight / 2f) - ((cam.pixelHeight * followThresholdY) / 2f));
        if (screenPos.x < leftTopScreen.x || screenPos.x > rightBottomScreen.x || screenPos.y < rightBottomScreen.y || screenPos.y > leftTopScreen.y)
        {
            targetIsInScreen = false;
            additionalLerp = 0;
            lerping = false;
            Vector3 newPos = new Vector3(target.position.x, target.position.y, transform.position.z);

            if (useBouncesX)
            {
                newPos.x = Mathf.Clamp(newPos.x, MinMaxBouncesX.x, MinMaxBouncesX.y);
            }

            if (useBouncesY)
            {
                newPos.y = Mathf.Clamp(newPos.y, MinMaxBouncesY.x, MinMaxBouncesY.y);
            }

            // In FixedUpdate, Time.deltaTime is the fixed step, so with 0.02 and smoothness 5 the
            // camera covers 0.4% of the remaining distance each step.
            transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime / (currentSmoothness));
        }
        else
        {
            targetIsInScreen = true;
        }

        // additionalLerp is set to 0 whenever the target leaves the box, and that is what lets the
        // easing start here again. After the easing ends the value rests at -1, so it cannot
        // restart until the target leaves again.
        if (targetIsInScreen && !lerping && additionalLerp == 0)
        {
            additionalLerp = 1;
            lerping = true;
        }

        if (lerping && additionalLerp > 0)
            additionalLerp -= Time.deltaTime / (currentSmoothness) / additionalLerpSmooth;
        if (additionalLerp < 0)
        {
            lerping = false;
            additionalLerp = -1;
        }


        if (targetIsInScreen && lerping)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(target.position.x, target.position.y, transform.position.z), Time.deltaTime / (currentSmoothness) * additionalLerp);
        }
    }

    /// <summary>
    /// Draws the dead-zone box in red, converted to world units and centered on the camera, plus
    /// the bound ranges as blue lines through the camera position.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        var cam = GetComponent<Camera>();

        var leftTopScreen = new Vector2(cam.pixelWidth / 2f - (followThresholdX * cam.pixelWidth / 2f), cam.pixelHeight / 2f + (cam.pixelHeight * followThresholdY) / 2);
        var rightBottomScreen = new Vector2(cam.pixelWidth / 2f + (followThresholdX * cam.pixelWidth / 2f), (cam.pixelHeight / 2f) - ((cam.pixelHeight * followThresholdY) / 2f));
        var lt = cam.ScreenToWorldPoint(new Vector3(leftTopScreen.x, leftTopScreen.y, 0));
        var rb = cam.ScreenToWorldPoint(new Vector3(rightBottomScreen.x, rightBottomScreen.y, 0));
        var desiredSize = new Vector3(rb.x - lt.x, rb.y - lt.y, 1);
        Gizmos.DrawCube(transform.position, desiredSize);

        Gizmos.color = Color.blue;

        if (useBouncesX)
            Gizmos.DrawLine(new Vector3(MinMaxBouncesX.x, transform.position.y, 0), new Vector3(MinMaxBouncesX.y, transform.position.y, 0));

        if (useBouncesY)
            Gizmos.DrawLine(new Vector3(transform.position.x, MinMaxBouncesY.x, 0), new Vector3(transform.position.x, MinMaxBouncesY.y, 0));
    }
}
