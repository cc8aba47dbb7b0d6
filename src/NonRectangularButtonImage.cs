using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PolygonCollider2D))]
public class NonRectangularButtonImage : Image
{
    private PolygonCollider2D areaPolygon;

    protected NonRectangularButtonImage()
    {
        useLegacyMeshGeneration = true;
    }

    private PolygonCollider2D Polygon
    {
        get
        {
            if (areaPolygon != null)
                return areaPolygon;

            areaPolygon = GetComponent<PolygonCollider2D>();

            return areaPolygon;
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        // Draws no geometry; the component exists only as a raycast target.
        vh.Clear();
    }

    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        // A hit counts only inside the PolygonCollider2D, so clicks in the rectangle outside the
        // polygon pass through. On an overlay canvas there is no camera and the screen point is the
        // world point.
        return Polygon.OverlapPoint(eventCamera != null ? (Vector2)eventCamera.ScreenToWorldPoint(screenPoint) : screenPoint);
    }
}
