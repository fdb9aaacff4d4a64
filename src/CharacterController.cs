/*
 * Moves a chain of segment transforms from a fixed anchor toward a target point every frame, and
 * moves the cursor to that point. While gameStarted is set, the target is the mouse in world
 * space. While endGameStarted is set, the target glides from endStartMousePosition to
 * targetEndMousePosition. Both cases call SolveIK, which needs velocities already sized by Start.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    public Transform cursor;
    public Transform fixedSegment;
    public Transform[] segments;
    /// <summary>
    /// One SmoothDamp velocity per segment, kept between frames so the easing continues from one
    /// call to the next.
    /// </summary>
    private Vector2[] velocities;
    public bool gameStarted;
    public bool endGameStarted;
    public Vector2 targetEndMousePosition;
    public Vector2 endStartMousePosition;
    public float segmentLength = 1f;
    public float maxTotalLength = 5f;
    public int iterationCount = 10;
    public float dampening = 0.1f;
    /// <summary>
    /// Seconds spent in the end-game glide, divided by 2 below so the glide lasts two seconds.
    /// </summary>
    private float lerpTime = 0f;
    // Start is called before the first frame update
    void Start()
    {
        velocities = new Vector2[segments.Length];
    }

    // Update is called once per frame
    void Update()
    {
        if(gameStarted)
        {
            Vector2 targetPosition = GetMouseWorldPosition();
            
            cursor.position = targetPosition;

            SolveIK(targetPosition);
        }

        if(endGameStarted)
        {
            lerpTime += Time.deltaTime;
            // After 1 second t is 0.5, so the cursor sits midway. After 2 seconds t clamps to 1
            // and the glide ends.
            float t = Mathf.Clamp01(lerpTime / 2f);
            Vector2 lerpedPosition = Vector2.Lerp(endStartMousePosition, targetEndMousePosition, t);

            cursor.position = lerpedPosition;
            SolveIK(lerpedPosition);

            if (t >= 1f)
            {
                endGameStarted = false;
            }
        }
    }

    Vector2 GetMouseWorldPosition()
    {
        Vector2 mouseScreenPosition = Input.mousePosition;
        Vector2 worldPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);
        return worldPosition;
    }

    void SolveIK(Vector2 targetPosition)
    {
        float currentSegmentLength = segmentLength;
        int segmentCount = segments.Length;

        Vector2 fixedSegmentPosition = fixedSegment.position;
        // Clamps the target to the chain's reach: with maxTotalLength 5 and a target 8 units away,
        // it moves to 5 units along the same direction.
        if (Vector2.Distance(fixedSegmentPosition, targetPosition) > maxTotalLength)
        {
            targetPosition = fixedSegmentPosition + (targetPosition - fixedSegmentPosition).normalized * maxTotalLength;
        }

        // Index 0 is the anchor and is never moved, and index i+1 mirrors segments[i].
        Vector2[] positions = new Vector2[segmentCount + 1];

        positions[0] = fixedSegmentPosition;

        for (int i = 0; i < segmentCount; i++)
        {
            positions[i + 1] = segments[i].position;
        }

        for (int i = 0; i < iterationCount; i++)
        {
            // Eases the tip toward the target instead of snapping to it, with dampening used as
            // the smooth time.
            positions[positions.Length - 1] = Vector2.SmoothDamp(
                        positions[positions.Length - 1],
                        targetPosition, ref velocities[segmentCount - 1],
                        dampening
            );

            // Backward pass: working inward from the tip, each joint is pulled to segmentLength
            // from its outer neighbour along their current direction.
            for(int j = positions.Length - 2; j > 0; j--)
            {
                Vector2 currentPosition = positions[j + 1] + (positions[j] - positions[j + 1]).normalized * currentSegmentLength;
                positions[j] = Vector2.SmoothDamp(positions[j], currentPosition, ref velocities[j - 1], dampening);                
            }
            

            // Forward pass: working outward from the anchor, this restores segmentLength spacing
            // so the chain stays attached to the anchor.
            for (int j = 1; j < positions.Length; j++)
            {
                Vector2 currentPosition = positions[j - 1] + (positions[j] - positions[j - 1]).normalized * currentSegmentLength;
                positions[j] = Vector2.SmoothDamp(positions[j], currentPosition, ref velocities[j - 1], dampening);
            }
        }

        for (int i = 0; i < segmentCount; i++)
        {
            segments[i].position = positions[i + 1];

            if (i > 0)
            {
                // Turns each segment to face the next joint, so its right axis runs along the
                // segment.
                segments[i - 1].right = (positions[i + 1] - positions[i]).normalized;
            }
        }
    }
}
