using UnityEngine;

/// <summary>
/// 扇形: a view cone drawn by DrawHelper from its origin's position and facing, opening degree
/// wide to radius R, in color. vertices holds the end points of the cone's edge.
/// </summary>
public class Sector
{
    public Transform origin;
    public float degree;
    public float R;
    public float startAngle;
    public Color color;
    public Vector3[] vertices;

    public Sector(Transform origin, float degree, float R) : this(origin, degree, R, 0)
    {
    }

    public Sector(Transform origin, float degree, float R, int vertexCount)
    {
        this.origin = origin;
        this.degree = degree;
        this.R = R;
        this.vertices = new Vector3[vertexCount];
    }
}
