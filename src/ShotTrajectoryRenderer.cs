/*
 * Draws a shot path with a LineRenderer and scrolls its texture each frame so the line appears to
 * move. Points come either evenly spaced between two ends or from a caller's array, and the stored
 * array backs the point getters, so SetPoints must run before PointsCount or GetPointByIndex.
 */
using UnityEngine;

public class ShotTrajectoryRenderer : MonoBehaviour
{
    [SerializeField]
    private LineRenderer lineRenderer;

    [SerializeField]
    private Vector2 tiling = new Vector2(6, 1);

    [SerializeField]
    private string mainTextureName = "_MainTex";

    [SerializeField]
    private int totalPoints = 10;

    private Vector3[] points;
    private int mainTextureId;

    public bool IsOnSlope { get; set; }

    public int PointsCount => points.Length;

    private void Reset()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    private void Awake()
    {
        // The name is resolved once here so the per-frame texture calls use the cached id.
        mainTextureId = Shader.PropertyToID(mainTextureName);
    }

    private void LateUpdate()
    {
        Animate();
    }

    public void SetPoints(Vector3 start, Vector3 end)
    {
        lineRenderer.positionCount = totalPoints;
        points = new Vector3[totalPoints];
        Vector3 step = GetStep(start, end);
        for (int i = 0; i < totalPoints; i++)
        {
            var point = start + step * i;
            points[i] = point;
        }

        lineRenderer.SetPositions(points);
    }

    public void SetPoints(Vector3[] points)
    {
        lineRenderer.positionCount = points.Length;
        lineRenderer.SetPositions(points);
        // The caller's array is kept by reference, so later edits to it change GetPoints results
        // but not the drawn line.
        this.points = points;
    }

    public void SetColor(Color color, float startAlpha, float endAlpha)
    {
        lineRenderer.startColor = new Color(color.r, color.g, color.b, startAlpha);
        lineRenderer.endColor = new Color(color.r, color.g, color.b, endAlpha);
    }

    public Color GetStartColor()
    {
        return lineRenderer.startColor;
    }

    public Color GetEndColor()
    {
        return lineRenderer.endColor;
    }

    public Vector3 GetStep(Vector3 start, Vector3 end)
    {
        var difference = end - start;
        // Both ends count as points, so 10 points from 0 to 9 give a step of 1 and the last point
        // lands on the end; totalPoints must be at least 2.
        var step = difference / (totalPoints - 1);
        return step;
    }

    public Vector3[] GetPoints()
    {
        return points;
    }

    public Vector3 GetPointByIndex(int index)
    {
        return points[index];
    }

    private void Animate()
    {
        lineRenderer.material.SetTextureScale(mainTextureId, tiling);
        var currentOffset = lineRenderer.material.GetTextureOffset(mainTextureId);
        // The offset falls by the frame time, about one unit per second, and wraps from 0 back to
        // 1, so 0.004 becomes 0 and then 1.
        float next = Mathf.Clamp01(currentOffset.x - Time.deltaTime);
        if (next == 0)
        {
            next = 1;
        }

        lineRenderer.material.SetTextureOffset(mainTextureId, new Vector2(next, 0));
    }
}
