using UnityEngine;

/// <summary>
/// The data struct the blocks' GetPoints fill from their collider's world bounds: the size, the
/// centres of the top and bottom faces and the eight corners. Point1 is the max corner and
/// Point7 the min corner; Point1 to Point4 lie on the top face, Point5 to Point8 on the bottom.
/// </summary>
public struct BlockPoints
{
    public Vector3 Size;
    public Vector3 TopCenter;
    public Vector3 BottomCenter;
    public Vector3 Point1, Point2, Point3, Point4;
    public Vector3 Point5, Point6, Point7, Point8;
}
