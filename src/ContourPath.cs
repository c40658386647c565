using System;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using CS_GARVEFEN_Export_GALSANEX;

/// <summary>
/// Turns one weld polygon into contour points, plus start and end points of each piece for an
/// intermittent weld. Every point created here goes to plane.Add at the end.
/// </summary>
class ContourPath
{
    /// <summary>
    /// One contour point per point of the weld polygon
    /// </summary>
    public List<Constants.ContourPoint> contourPoints;

    /// <summary>
    /// Per point of the weld polygon the start and end points of the intermittent pieces
    /// along the edge that ends at that point, empty for a continuous weld
    /// </summary>
    public List<List<Constants.ContourPoint>> intermittentPoints;

    /// <summary>
    /// Constructor for the contour of one weld polygon
    /// </summary>
    /// <param name="polygon">weld polygon in the current plane</param>
    /// <param name="mainPartLabel">label of the main part</param>
    /// <param name="secondaryPartLabel">label of the secondary part</param>
    /// <param name="weld">weld model object</param>
    /// <param name="above">boolean if the values above are needed</param>
    /// <param name="plane">plane that moves the new points back at its end</param>
    public ContourPath(Polygon polygon, string mainPartLabel, string secondaryPartLabel, BaseWeld weld, bool above, ref pelnovel.SetPlane plane)
    {
        contourPoints = new List<Constants.ContourPoint>();
        intermittentPoints = new List<List<Constants.ContourPoint>>();
        List<Point> newPoints = new List<Point>();

        for (int i = 0; i < polygon.Points.Count; i++)
        {
            Point point = polygon.Points[i] as Point;
            // The same copy goes into newPoints and into the contour point, so whatever the plane
            // does to newPoints reaches contourPoints too, while the polygon's own points stay
            // untouched.
            Point copy = new Point(point.X, point.Y, point.Z);
            newPoints.Add(copy);
            contourPoints.Add(CreateContourPoint(copy, mainPartLabel, secondaryPartLabel));
        }

        if (weld.IntermittentType != BaseWeld.WeldIntermittentTypeEnum.CONTINUOUS)
        {
            double length = above ? weld.LengthAbove : weld.LengthBelow;
            double pitch = above ? weld.PitchAbove : weld.PitchBelow;

            // Placeholder for point 0, which ends no edge, so intermittentPoints[i] lines up with
            // polygon point i. For a continuous weld the list stays empty rather than holding
            // empty entries.
            intermittentPoints.Add(new List<Constants.ContourPoint>());
            for (int i = 1; i < polygon.Points.Count; i++)
            {
                Point start = polygon.Points[i - 1] as Point;
                Point end = polygon.Points[i] as Point;
                double edgeLength = Distance.PointToPoint(start, end);
                List<Constants.ContourPoint> pieces = new List<Constants.ContourPoint>();

                // without a length or pitch the piece is the whole edge
                double pieceLength = length;
                double piecePitch = pitch;
                if (pieceLength <= 0 || piecePitch <= 0)
                {
                    pieceLength = edgeLength;
                    // A pitch one past the edge length makes the loop below run exactly once.
                    piecePitch = edgeLength + 1;
                }

                // The 0.001 margin keeps rounding from starting a piece at the very end of the
                // edge. A zero-length edge makes no pieces, so the divisions below never see zero.
                for (double distance = 0; distance < edgeLength - 0.001; distance += piecePitch)
                {
                    Point pieceStart = GetPointOnEdge(start, end, distance / edgeLength);
                    // Pieces are clipped to the edge. Example: edge 100, length 30, pitch 40 gives
                    // 0–30, 40–70 and 80–100.
                    Point pieceEnd = GetPointOnEdge(start, end, Math.Min(distance + pieceLength, edgeLength) / edgeLength);
                    newPoints.Add(pieceStart);
                    newPoints.Add(pieceEnd);
                    pieces.Add(CreateContourPoint(pieceStart, mainPartLabel, secondaryPartLabel));
                    pieces.Add(CreateContourPoint(pieceEnd, mainPartLabel, secondaryPartLabel));
                }
                intermittentPoints.Add(pieces);
            }
        }

        plane.Add(newPoints);
    }

    private static Constants.ContourPoint CreateContourPoint(Point point, string mainPartLabel, string secondaryPartLabel)
    {
        Constants.ContourPoint contourPoint = new Constants.ContourPoint();
        contourPoint.point = point;
        contourPoint.partID1 = mainPartLabel;
        contourPoint.partID2 = secondaryPartLabel;
        return contourPoint;
    }

    /// <summary>
    /// Linear interpolation: factor 0 is start, 1 is end, 0.5 the midpoint.
    /// </summary>
    private static Point GetPointOnEdge(Point start, Point end, double factor)
    {
        return new Point(start.X + (end.X - start.X) * factor, start.Y + (end.Y - start.Y) * factor, start.Z + (end.Z - start.Z) * factor);
    }
}
