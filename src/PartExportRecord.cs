/*
 * Builds one export record per model part. It gives the part a sequential position label, finds
 * its NC file on disk by trying several name variants across the plate, profile and all NC
 * folders, and works out an origin and a pair of unit axes. Leading parts keep a zero origin and
 * the part's own axes. Other parts are cut with planes to get section polygons, which are aligned
 * with the contour that ReadNCFile parses from the matched file; axis swaps and flips are then
 * tried until CheckBoltAlignment accepts the hole layout. MatchFileName writes NcFileName and
 * hands back the full path that ReadNCFile later opens, so the file lookup has to finish before
 * the geometry work starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;
using CS_GARVEFEN_Export_GALSANEX;

/// <summary>
/// Holds the exported values for one part. Every setter is protected, so outside code sees them as
/// read-only and the constructor fills them all in one pass.
/// </summary>
class PartExportRecord
{
    private string _name;
    private string _partType;
    private string _positionLabel;
    /// <summary>
    /// Zero for leading parts. Otherwise it is the origin left by the bolt-alignment search, or the
    /// solid's minimum point when no alignment ran.
    /// </summary>
    private Point _Origin;
    private Vector _AxisX;
    private Vector _AxisY;
    /// <summary>
    /// Holds only the file name without its folder. Each MatchFileName call clears it first, so it
    /// keeps the result of the last attempt, and that is empty when the last attempt failed.
    /// </summary>
    private string _ncFileName;
    private string _dataType;
    /// <summary>
    /// The main contour read from the NC file. It stays null for leading parts and for parts with
    /// no matched file.
    /// </summary>
    private Polygon _outline;
    public string Name
    {
        get { return _name; }
        protected set { _name = value; }
    }
    public string PartType
    {
        get { return _partType; }
        protected set { _partType = value; }
    }
    public string PositionLabel
    {
        get { return _positionLabel; }
        protected set { _positionLabel = value; }
    }
    public Point Origin
    {
        get { return _Origin; }
        protected set { _Origin = value; }
    }
    public Vector AxisX
    {
        get { return _AxisX; }
        protected set { _AxisX = value; }
    }
    public Vector AxisY
    {
        get { return _AxisY; }
        protected set { _AxisY = value; }
    }
    public string NcFileName
    {
        get { return _ncFileName; }
        protected set { _ncFileName = value; }
    }
    public string DataType
    {
        get { return _dataType; }
        protected set { _dataType = value; }
    }
    public Polygon Outline
    {
        get { return _outline; }
        protected set { _outline = value; }
    }
    /// <summary>
    /// Increments the shared Constants.partCounter once per call, so the order in which parts are
    /// constructed decides their labels. At the end the part id is added to both caller
    /// collections; Dictionary.Add throws ArgumentException if the same id is already in
    /// positionMarks, so a part must not be recorded twice into one dictionary.
    /// </summary>
    public PartExportRecord(Part part, ref Dictionary<string, string> positionMarks,ref List<int> exportedPartIds, bool isLeading,string outputFolder)
    {
        Constants.partCounter++;
        string nextPartID= Constants.partCounter.ToString();
        string idPrefix= Constants.partIDstring;
        string exceptCustomPartPosition = string.Empty;

        // Removes as many characters from the end of the template as the counter has digits, so
        // that prefix plus counter keeps the template's length. For example, a six-character
        // template and counter 42 leave four template characters followed by "42". A counter with
        // more digits than the template has characters makes Remove throw.
        idPrefix= idPrefix.Remove(idPrefix.Length-nextPartID.Length);
        // Select reloads the part from the model, so the name, report properties and part number
        // read below are current.
        part.Select();

        this.Name = part.Name;
        this.PositionLabel = idPrefix + Constants.partCounter.ToString();

        if (isLeading)
        {
            this.PartType = Constants.leadType;
        }
        else
        {
            this.PartType = Constants.attchType;
        } 

        
        //matching NC file name with part
        bool nameMatch = false;
        // The profile extension is the default for the all-folder search further down; only
        // contour plates switch it to the plate extension.
        string FileExtension = MainDialog.profileExtension;
        string stdPartPosition = "";
        string ccPartPosition = "";

        // The return value is ignored, so ccPartPosition stays empty when the property cannot be
        // read. Later steps test for that empty value.
        part.GetReportProperty(StringResources.GetString(4664), ref ccPartPosition);
        // stdPartPosition is normalised only when the property exists. Otherwise it stays empty,
        // and MatchFileName returns false at once for an empty position.
        if (part.GetReportProperty(StringResources.GetString(4681), ref stdPartPosition))
        {
            string ccPrefix = part.PartNumber.Prefix;

            // Substring drops as many leading characters as ccPartPosition is long, which treats
            // the cc position as a prefix of the std position. An empty ccPartPosition passes
            // Contains and removes nothing.
            if (stdPartPosition.Contains(ccPartPosition))
            {
                if (ccPrefix == String.Empty || (ccPrefix != String.Empty && !ccPartPosition.Contains(ccPrefix)))
                    stdPartPosition = stdPartPosition.Substring(ccPartPosition.Length);
            }
            // Cuts everything up to and including the first occurrence of the prefix; the prefix
            // is added back in front after the separators are replaced. For example, "A-B12" with
            // prefix "B" becomes "12" here and "B12" at the end.
            if (ccPrefix != String.Empty && stdPartPosition.Contains(ccPrefix))
                stdPartPosition = stdPartPosition.Substring(stdPartPosition.IndexOf(ccPrefix) + ccPrefix.Length);

            // Turns every configured separator character into an underscore, so the position
            // matches the underscore form that MatchFileName tries first.
            for (int i = 0; i < Constants.partPositionSeparators.Length; i++)
            {
                stdPartPosition = 
                    stdPartPosition.Replace(Constants.partPositionSeparators[i], '_');
            }
            
            stdPartPosition = ccPrefix + stdPartPosition;
        }


        // Contour plates look in the plate folder first and then the profile folder; all other
        // parts use the reverse order. The std position is tried before the cc position.
        if (part is ContourPlate)
        {
            if (!MatchFileName(stdPartPosition, NcFileExporter.PlateFolder, 
                NcFileExporter.PlateExtension, out exceptCustomPartPosition))
            {
                nameMatch = MatchFileName(stdPartPosition, NcFileExporter.ProfileFolder,
                    NcFileExporter.ProfileExtension, out exceptCustomPartPosition);

                //a special case where we need to replace the seperator used in cc part pos with the one used for std part pos
                if ((!nameMatch) && (ccPartPosition != String.Empty) && isLeading)
                {
                    // Changes ccPartPosition itself, so the all-folder search below also uses the
                    // underscore form. MatchFileName tries the hyphen form again on its own.
                    ccPartPosition = ccPartPosition.Replace('-', '_');

                    //Lets match the filename created based only on cc part position and constants value
                    nameMatch = MatchFileName(ccPartPosition, 
                        NcFileExporter.PlateFolder, NcFileExporter.PlateExtension, out exceptCustomPartPosition);
                    
                    if (!nameMatch)
                        nameMatch = MatchFileName(ccPartPosition, 
                            NcFileExporter.ProfileFolder, NcFileExporter.ProfileExtension, out exceptCustomPartPosition);
                }
            }
            else
            {
                nameMatch = true;
            }
            // Set whether or not a match was found, so any all-folder search for a plate uses the
            // plate extension.
            FileExtension = NcFileExporter.PlateExtension;
        }

        else
        {
            if (!MatchFileName(stdPartPosition, NcFileExporter.ProfileFolder, 
                NcFileExporter.ProfileExtension, out exceptCustomPartPosition))
            {
                nameMatch = MatchFileName(stdPartPosition, NcFileExporter.PlateFolder, 
                    NcFileExporter.PlateExtension, out exceptCustomPartPosition);

                //a special case where we need to replace the seperator used in cc part pos with the one used for std part pos
                if ((!nameMatch) && (ccPartPosition != String.Empty) && isLeading)
                {
                    ccPartPosition = ccPartPosition.Replace('-', '_');

                    //Lets match the filename created based only on cc part position and constants value
                    nameMatch = MatchFileName(ccPartPosition,
                        NcFileExporter.ProfileFolder, NcFileExporter.ProfileExtension, out exceptCustomPartPosition);

                    if (!nameMatch)
                        nameMatch = MatchFileName(ccPartPosition,
                            NcFileExporter.PlateFolder, NcFileExporter.PlateExtension, out exceptCustomPartPosition);
                }
            }
            else
            {
                nameMatch = true;
            }
        }

        //If no match was found in the profile and plate folders, search all nc folders
        if (!nameMatch)
        {
            // Uses only the single FileExtension and stops at the first folder that yields a file.
            // Because every attempt resets NcFileName, a full miss leaves it empty.
            for (int i = 0; i < MainDialog.allNCFolders.Count; i++)
            {
                if (MatchFileName(stdPartPosition, MainDialog.allNCFolders[i], FileExtension,out exceptCustomPartPosition) == true)
                    break;
            }
       
            //If NcFileName is still empty we want to search for nc file using ccPartPosition,
            //but only for Lead type and not for attachments
            if (NcFileName == string.Empty && isLeading)
            {
                for (int i = 0; i < MainDialog.allNCFolders.Count; i++)
                {
                    if (MatchFileName(ccPartPosition, MainDialog.allNCFolders[i], FileExtension, out exceptCustomPartPosition) == true)
                        break;
                }
            }
        }

        // Always the first entry of Constants.PartDataType, whatever the part type.
        DataType = Constants.PartDataType[0];
       
        // The part's local axes are normalised copies; they span the section planes below and are
        // the exported axes unless alignment replaces them.
        Tekla.Structures.Geometry3d.CoordinateSystem cs = part.GetCoordinateSystem();
        Vector globalX = cs.AxisX;
        globalX.Normalize();
        Vector globalY = cs.AxisY;
        globalY.Normalize();
        
        int signY = 1;

        if (isLeading)
        {
            // Leading parts skip all geometry: origin (0,0,0) and the part's own normalised X and
            // Y axes.
            this.Origin = new Point();
        }
        else
        {
            ArrayList unionGroup = new ArrayList();
            ArrayList intersect = new ArrayList();
            Polygon stdPolyProf = null;
            Polygon ccPolyProf = null;
            Polygon ccPolygon = null;
            Tekla.Structures.Geometry3d.Vector beamPositionGlobalAxisX = null;
            Tekla.Structures.Geometry3d.Vector beamPositionGlobalAxisY = null;


            pelnovel.Intersect.PlaneSolidIntersect intersector = new pelnovel.Intersect.PlaneSolidIntersect(MainDialog.model);
            // The plane passes through the part origin and is spanned by the X and Y axes. The
            // factor 100 only gives three distinct points on that plane. The result is nested
            // lists, and only the first entry of the first group becomes the polygon.
            unionGroup = intersector.PlaneIntersectPolygonsWithHoles(part, cs.Origin, cs.Origin + 100 * globalX, cs.Origin + 100 * globalY, Solid.SolidCreationTypeEnum.FITTED);
            Point testPoint = new Point();
            bool IsBeamHorizontal = false;
            Tekla.Structures.Model.Model model = new Tekla.Structures.Model.Model();


            //As part of beam erection, only some of the beams are in their final orientation (rotated)
            //Many may not have rotated or some may be under rotaion in progress. Anyway we need to identify 
            // the polygon incollision corresponding to the beam final orientation
            if ((unionGroup.Count > 0) && ((unionGroup[0] as ArrayList).Count > 0))
            {
                stdPolyProf = PolygonHelper.CreatePolygon((unionGroup[0] as ArrayList)[0] as ArrayList);
                // More than one group from the first cut leads to a new cut through the solid's
                // minimum point. This also moves cs.Origin, which the distance test and later
                // plane setups then use.
                if (unionGroup.Count > 1)
                {
                    cs.Origin = part.GetSolid().MinimumPoint;
                    unionGroup = intersector.PlaneIntersectPolygonsWithHoles(part, cs.Origin, cs.Origin + 100 * globalX, cs.Origin + 100 * globalY, Solid.SolidCreationTypeEnum.FITTED);

                    if ((unionGroup.Count > 0) && ((unionGroup[0] as ArrayList).Count > 0))
                    {
                        stdPolyProf = PolygonHelper.CreatePolygon((unionGroup[0] as ArrayList)[0] as ArrayList);
                    }
                } 
                PolygonHelper.AlignPolygonStartToSolid(part, ref stdPolyProf, model);

                // Finds the smallest distance from cs.Origin to the line through each edge, where
                // edge i joins vertex i-1 to vertex i and vertex 0 pairs with the last vertex. A
                // four-point polygon gives the edges (3,0), (0,1), (1,2) and (2,3).
                int origin = stdPolyProf.Points.Count - 1;
                // Int32.MaxValue is the starting value, so an empty polygon leaves it unchanged
                // and passes the threshold test below.
                double minDistance = Int32.MaxValue;
                for (int i = 0; i < stdPolyProf.Points.Count; i++)
                {
                    if (i > 0)
                    {
                        origin = i - 1;
                    }
                    else
                    {
                        origin = stdPolyProf.Points.Count - 1;
                    }

                    double newDistance = pelnovel.Geo.GetDistancePointFromLine(cs.Origin, stdPolyProf.Points[origin] as Point, stdPolyProf.Points[i] as Point);

                    if (pelnovel.Compare.LT(newDistance,minDistance))
                    {
                        minDistance = newDistance;
                    }
                }
                
                // When the origin is at least Constants.minDistance from every edge line, a second
                // section through the solid's minimum point is tried. That point is taken while
                // setPlane is begun on cs and is registered with Add before End, so it is handled
                // with the rest of that SetPlane's objects.
                if (pelnovel.Compare.GE(minDistance, Constants.minDistance))
                {
                    pelnovel.SetPlane setPlane = new pelnovel.SetPlane(model);
                    setPlane.Add(new ModelObject[] { part });
                    setPlane.Begin(cs);
                    Point pmin = part.GetSolid().MinimumPoint;
                    setPlane.Add(new Point[]{pmin});
                    setPlane.End();

                    // The spanning points are given Y first and X second, the reverse of the first
                    // cut's order.
                    ArrayList unionGroup2 = intersector.PlaneIntersectPolygonsWithHoles(part, pmin, pmin + 100 * globalY, pmin + 100 * globalX, Solid.SolidCreationTypeEnum.FITTED);

                    if ((unionGroup2.Count > 0) && ((unionGroup2[0] as ArrayList).Count > 0))
                    {
                        Polygon newProfile = PolygonHelper.CreatePolygon((unionGroup2[0] as ArrayList)[0] as ArrayList);
                        double newMinDist = Int32.MaxValue;
                        for (int i = 0; i < newProfile.Points.Count; i++)
                        {
                            if (i > 0)
                            {
                                origin = i - 1;
                            }
                            else
                            {
                                origin = newProfile.Points.Count - 1;
                            }

                            double newDistance = pelnovel.Geo.GetDistancePointFromLine(pmin, newProfile.Points[origin] as Point, newProfile.Points[i] as Point);

                            if (pelnovel.Compare.LT(newDistance, newMinDist))
                            {
                                newMinDist = newDistance;
                            }
                        }

                        // The new section replaces the old one only if its reference point lies
                        // strictly closer to an edge line. The part origin then moves to pmin.
                        if (pelnovel.Compare.LT(newMinDist, minDistance))
                        {
                            PolygonHelper.AlignPolygonStartToSolid(part, ref newProfile, model);
                            stdPolyProf = newProfile;

                            Vector dist = new Vector(pmin - cs.Origin);
                            cs.Origin = pmin;
                            // A non-zero X shift between the old and new origins marks the beam as
                            // horizontal. Later that allows the bounding-box origin step when the
                            // NC file gives a positive thickness.
                            if (pelnovel.Compare.NZ(dist.X))
                            {
                                IsBeamHorizontal = true;
                            }
                        }
                    }
                }

                //As part of beam erection, only some of the beams are in their final orientation (rotated)
                //Many may not have rotated or some may be under rotaion in progress. Anyway we need to identify 
                // the polygon incollision corresponding to the beam final orientation
                pelnovel.SetPlane setPlaneForCCProf = new pelnovel.SetPlane(model);
                setPlaneForCCProf.Add(new ModelObject[] { part });
                setPlaneForCCProf.Begin(cs);
                testPoint = part.GetSolid().MinimumPoint;
                setPlaneForCCProf.Add(new Point[] { testPoint });
                setPlaneForCCProf.End();

                // This cut passes through the solid's minimum point and is spanned by X and the
                // cross product of X and Y. The result is a section perpendicular to the first cut
                // plane, which serves as the alternative profile.
                intersect = intersector.PlaneIntersectPolygonsWithHoles(part, testPoint, testPoint + 100 * globalX, testPoint + 100 * Tekla.Structures.Geometry3d.Vector.Cross(globalX,globalY), Solid.SolidCreationTypeEnum.PLANECUTTED);

                if ((intersect.Count > 0) && ((intersect[0] as ArrayList).Count > 0))
                {
                    ccPolyProf = PolygonHelper.CreatePolygon((intersect[0] as ArrayList)[0] as ArrayList);
                }

            }
            else if (part is ContourPlate)
            {
                // Used only when the first plane cut returned nothing. In that case the plate's
                // own contour points form the profile, and no perpendicular section is made.
                stdPolyProf = PolygonHelper.CreatePolygon((part as ContourPlate).Contour.ContourPoints);
            }


            // Without a profile the origin stays null and falls back to the solid's minimum point
            // at the end.
            if (stdPolyProf != null)
            {
                double width = 0, length = 0, thickness = 0;
                bool isTrimTop = false;
                PolygonHelper.RemoveCollinearPoints(ref stdPolyProf);

                // ccPolygon starts as the same object as stdPolyProf and is passed by ref to
                // AlignArcPolygons below.
                ccPolygon = stdPolyProf;

                Constants.ArcPolygon stdArcPoints = PolygonHelper.BuildArcPolygonFromShortEdges(part, ref stdPolyProf, true);
                Constants.ArcPolygon ccArcPoints;
                ccArcPoints = new Constants.ArcPolygon();
                Constants.ArcPolygon ccArcPoints2;
                ccArcPoints2= new Constants.ArcPolygon();
                Constants.ArcPolygon exceptArcPoints = new Constants.ArcPolygon();

                // The alternative profile is prepared only when the perpendicular cut produced a
                // polygon. The fallback alignment checks its polygon for null.
                if (ccPolyProf != null)
                {
                    PolygonHelper.RemoveCollinearPoints(ref ccPolyProf);
                    ccArcPoints2 = PolygonHelper.BuildArcPolygonFromShortEdges(part, ref ccPolyProf, true);
                    exceptArcPoints = new Constants.ArcPolygon();
                }

                // The NC file is read only when a lookup stored a full path. ReadNCFile returns an
                // empty polygon when parsing fails, so the next test also covers unreadable files.
                if (exceptCustomPartPosition!=string.Empty)
                {
                    //This function returns length, top, width and plate thickness
                    ccArcPoints = ReadNCFile(exceptCustomPartPosition, out length, out width, out exceptArcPoints,out isTrimTop, out thickness);
                    Outline = ccArcPoints.polygon;
                } 

                // Alignment needs the NC contour to have at least one point; otherwise Origin
                // remains unset and falls back to the solid's minimum point.
                if ((Outline != null) && (Outline.Points.Count > 0) && (stdPolyProf != null))
                {
                    Vector newXGlobal, newYGlobal;
                    int originPointInNC;
                    bool useAlternatePolyProf = false;

                    // A negative return value means no match. Callers use only non-negative
                    // results as indexes into ccPolygon's points. The returned axes are the
                    // candidate X and Y directions.
                    int originPointInCC = PolygonHelper.AlignArcPolygons(ref stdArcPoints, ccArcPoints, cs, false, part,
                        out newXGlobal, out newYGlobal, out originPointInNC, ref ccPolygon, thickness);

                    // After the first alignment, both ccPolygon and stdPolyProf refer to the
                    // aligned std polygon, so the returned index points into it.
                    ccPolygon = stdArcPoints.polygon;
                    stdPolyProf = ccPolygon;

                    if ((ccArcPoints2.polygon != null)  && (exceptArcPoints.polygon != null) )
                    {
                        //If partposition values in NC file and Tekla where not equal (or part shifted during 3D mdel operations)
                        // then we ideally still should find a match. Hence the code below, which does matching for origin 
                        // point based on profile
                        if ((originPointInCC < 0) || (ccArcPoints2.polygon.Points.Count > stdArcPoints.polygon.Points.Count) ||
                            ((ccArcPoints.bolts.Count == 0) && (exceptArcPoints.bolts.Count > 0)))
                        {
                            //Lets store the x and y axes
                            beamPositionGlobalAxisX = newXGlobal;
                            beamPositionGlobalAxisY = newYGlobal;
                            // The first result and its axes are kept so they can be restored if
                            // the fallback also fails.
                            int tempOriginPointInCC = originPointInCC;

                            // The alternative section is matched against the except contour with
                            // thickness 0.
                            originPointInCC = PolygonHelper.AlignArcPolygons(ref ccArcPoints2, exceptArcPoints, cs, true, part,
                                out newXGlobal, out newYGlobal, out originPointInNC, ref ccPolyProf, 0);

                            if (originPointInCC >= 0)
                            {
                                // Choosing the alternative profile also selects the branch below
                                // that builds axes from the saved first-alignment axes.
                                useAlternatePolyProf = true;
                                ccPolygon = ccArcPoints2.polygon;
                            }
                            else
                            {
                                newXGlobal = beamPositionGlobalAxisX;
                                newYGlobal = beamPositionGlobalAxisY;
                                originPointInCC = tempOriginPointInCC;
                            }
                        }
                    }
                        
                    if (originPointInCC>=0)
                    {
                        // The origin starts at the matched vertex and is refined in the aligned
                        // plane below.
                        Origin = ccPolygon.Points[originPointInCC] as Point;
                        globalX = newXGlobal;
                        globalY = newYGlobal;
                        
                        MainDialog.PolygonProperties bounds;
                        pelnovel.SetPlane setPlane = new pelnovel.SetPlane(model);
                        setPlane.Add(new Polygon[] { ccPolygon });
                        setPlane.Add(new ModelObject[] { part });


                        if (!useAlternatePolyProf)
                        {
                            // When the NC file marks a trimmed top or the beam is horizontal, and
                            // the thickness is positive, the origin moves to the lower-left corner
                            // of the polygon's bounding box. The box is measured while the plane
                            // is begun on the matched vertex and axes.
                            if ((isTrimTop || IsBeamHorizontal) && (thickness > 0))
                            {
                                setPlane.Begin(Origin,globalX,globalY);
                                bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                                Origin = new Point(bounds.minX, bounds.minY, 0);
                                setPlane.Add(new Point[] { Origin });
                                setPlane.End();
                            }

                            setPlane.Begin(Origin, globalX, globalY);
                            ArrayList polygonPoints = ccPolygon.Points;
                            double minYY, maxYY;
                            minYY = (polygonPoints[0] as Point).Y;
                            maxYY = minYY;
                            // Records the lowest and highest Y. An else-if is enough because both
                            // start at the first point's Y, so one point cannot lower the minimum
                            // and raise the maximum together.
                            for (int k = 1; k < polygonPoints.Count; k++)
                            {
                                if (pelnovel.Compare.LT((polygonPoints[k] as Point).Y, minYY))
                                {
                                    minYY = (polygonPoints[k] as Point).Y;
                                }
                                else if (pelnovel.Compare.GT((polygonPoints[k] as Point).Y, maxYY))
                                {
                                    maxYY = (polygonPoints[k] as Point).Y;
                                }
                            }
                            // Y is reversed when the polygon reaches further below the axis than
                            // above it. For example, minYY -300 and maxYY 20 give signY -1, so the
                            // polygon then lies mostly on the positive side.
                            if (pelnovel.Compare.GT(Math.Abs(minYY), Math.Abs(maxYY)))
                            {
                                signY = -1;
                            }
                            setPlane.End();

                            globalY = globalY * signY;

                            setPlane.Begin(Origin, globalX, globalY);

                            bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                            // The origin is the bounding box's minimum X together with whichever Y
                            // bound is closer to zero. Bounds -200 and 5 give Y = 5, while bounds
                            // -5 and 200 keep -5.
                            Origin = new Tekla.Structures.Geometry3d.Point(bounds.minX, bounds.minY, 0);
                            if (pelnovel.Compare.LT(Math.Abs(bounds.maxY), Math.Abs(bounds.minY)))
                                Origin.Y = bounds.maxY;                            
                            setPlane.Add(new Point[] { Origin});
                            setPlane.End();
                        }
                        else
                        {
                            // The alternative branch also registers the std profile, because its
                            // extents are measured later in the saved axes.
                            setPlane.Add(new Polygon[] { stdPolyProf});

                            setPlane.Begin(Origin, globalX, globalY);

                            //To identify Orientation
                            ArrayList polygonPoints = ccPolygon.Points;
                            double minYY, maxYY;
                            minYY = (polygonPoints[0] as Point).Y;
                            maxYY = minYY;
                            signY = 1;

                            for (int k = 1; k < polygonPoints.Count; k++)
                            {
                                if (pelnovel.Compare.LT((polygonPoints[k] as Point).Y, minYY))
                                {
                                    minYY = (polygonPoints[k] as Point).Y;
                                }
                                else if (pelnovel.Compare.GT((polygonPoints[k] as Point).Y, maxYY))
                                {
                                    maxYY = (polygonPoints[k] as Point).Y;
                                }
                            }

                            if (pelnovel.Compare.GT(Math.Abs(minYY), Math.Abs(maxYY)))
                            {
                                signY = -1;
                            }

                            setPlane.End();

                            globalY = globalY * signY;
                            // Replaces Y with the cross product of X and the sign-corrected Y,
                            // which is perpendicular to both. Its direction follows signY.
                            globalY = Tekla.Structures.Geometry3d.Vector.Cross(globalX,globalY);

                            // Only reachable after the fallback alignment, so these hold the axes
                            // saved from the first alignment.
                            if (beamPositionGlobalAxisX == new Vector())
                            {
                                beamPositionGlobalAxisX = globalX;
                            }
                            if (beamPositionGlobalAxisY == new Vector())
                            {
                                beamPositionGlobalAxisY = globalY;
                            }

                            setPlane.Begin(Origin, beamPositionGlobalAxisX, beamPositionGlobalAxisY);

                            // Measures the std profile's X and Y extents in the first-alignment
                            // axes. Each axis is then reversed where the negative extent is
                            // larger, so the profile ends up mostly on the positive side of both.
                            polygonPoints = stdPolyProf.Points;
                            minYY = (polygonPoints[0] as Point).Y;
                            maxYY = minYY;
                            double minX = (polygonPoints[0] as Point).X;
                            double maxX = minX;
                            signY = 1;
                            int signX = 1;

                            for (int k = 1; k < polygonPoints.Count; k++)
                            {
                                if (pelnovel.Compare.LT((polygonPoints[k] as Point).Y, minYY))
                                {
                                    minYY = (polygonPoints[k] as Point).Y;
                                }
                                else if (pelnovel.Compare.GT((polygonPoints[k] as Point).Y, maxYY))
                                {
                                    maxYY = (polygonPoints[k] as Point).Y;
                                }

                                if (pelnovel.Compare.LT((polygonPoints[k] as Point).X, minX))
                                {
                                    minX = (polygonPoints[k] as Point).X;
                                }
                                else if (pelnovel.Compare.GT((polygonPoints[k] as Point).X, maxX))
                                {
                                    maxX = (polygonPoints[k] as Point).X;
                                }
                            }

                            if (pelnovel.Compare.GT(Math.Abs(minYY), Math.Abs(maxYY)))
                            {
                                signY = -1;
                            }
                            if (pelnovel.Compare.GT(Math.Abs(minX), Math.Abs(maxX)))
                            {
                                signX = -1;
                            }

                            setPlane.End();

                            globalX = beamPositionGlobalAxisX * signX;
                            globalY = beamPositionGlobalAxisY * signY;
                        }
                        // From here on newOrigin is the working origin: (0,0) in the plane with Z
                        // at the solid's lowest point. It is registered with setPlane and every
                        // retry updates it.
                        setPlane.Begin(Origin, globalX, globalY);
                        Vector newOrigin = new Vector(0, 0, part.GetSolid().MinimumPoint.Z);
                        setPlane.Add(new Point[]{newOrigin});
                        
                        part.Select();

                        pelnovel.SetPlane setPlaneCS = new pelnovel.SetPlane(model);
                        // Bolt positions are collected again, with the current plane begun, before
                        // each CheckBoltAlignment call below.
                        PolygonHelper.GetBoltPositions(part);

                        // Holes from the main NC contour come first. When it has none, the except
                        // contour's holes are used instead.
                        Dictionary<Point, double> bolts = ccArcPoints.bolts;
                        
                        if (ccArcPoints.bolts.Count == 0)
                        {
                            bolts = exceptArcPoints.bolts;
                            
                            // On the non-alternate path, using except holes replaces Y with a
                            // Z-direction vector. That vector is registered before End, so the
                            // axis taken is the value End leaves in temp3, normalised.
                            if (!useAlternatePolyProf && bolts.Count > 0)
                            {
                                Tekla.Structures.Geometry3d.Vector temp3 = new Tekla.Structures.Geometry3d.Vector(0, 0, 100);
                                setPlane.Add(new Point[] { temp3 });
                                setPlane.End();
                                globalY = temp3;
                                globalY.Normalize();
                                setPlane.Begin(newOrigin, globalX, globalY);
                                newOrigin.Z = part.GetSolid().MinimumPoint.Z;
                                PolygonHelper.GetBoltPositions(part);
                            }
                        }

                        bool flipY, flipX, swapAxes;

                        // Besides success, the check returns hints (flip Y, flip X or swap axes)
                        // that decide which retry comes next.
                        bool solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);
                        if (!solutionFound)
                        {
                            //to change orientation of x and y axis
                            if (swapAxes)
                            {
                                Vector temp4 = globalX;
                                globalX = globalY;
                                globalY = temp4;

                                setPlane.End();

                                setPlane.Begin(newOrigin, globalX, globalY);
                                newOrigin.Z = part.GetSolid().MinimumPoint.Z;
                                solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);

                            }

                            // If it still fails, the origin moves to the bounding box's maximum
                            // corner and both axes reverse, which turns the frame half a turn in
                            // the plane. A swap hint after that exchanges the axes once more.
                            if (!solutionFound)
                            {

                                bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                                newOrigin.X = bounds.maxX;
                                newOrigin.Y = bounds.maxY;

                                setPlane.End();

                                globalX*=-1;
                                globalY*=-1;
                                setPlane.Begin(newOrigin, globalX, globalY);

                                PolygonHelper.GetBoltPositions(part);

                                solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);

                                if (swapAxes)
                                {
                                    //change x and y

                                    Vector temp3 = globalX;
                                    globalX = globalY;
                                    globalY = temp3;

                                    setPlane.End();

                                    setPlane.Begin(newOrigin, globalX, globalY);
                                    newOrigin.Z = part.GetSolid().MinimumPoint.Z;
                                    solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);
                                }
                            }
                        }
                        
                        else if (flipY)
                        {
                            bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                            
                            newOrigin.Y = bounds.maxY;                            
                            

                            setPlane.End();

                            globalY*=-1;
                            setPlane.Begin(newOrigin, globalX, globalY);

                            PolygonHelper.GetBoltPositions(part);

                            solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);
                            if (solutionFound && flipY)
                            {
                                setPlane.End();

                                globalY *= -1;
                                setPlane.Begin(newOrigin, globalX, globalY);
                            }
                                
                            newOrigin.Z = part.GetSolid().MinimumPoint.Z;
                        }
                        else if (flipX)
                        {
                            bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                            
                            newOrigin.X = bounds.maxX;
                           

                            setPlane.End();
                            globalX*=-1;
                            setPlane.Begin(newOrigin, globalX, globalY);
                            newOrigin.Z = part.GetSolid().MinimumPoint.Z;

                            PolygonHelper.GetBoltPositions(part);

                            solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);
                            
                            if (solutionFound && flipX)
                            {
                                bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);

                                newOrigin.X = bounds.maxX;
                               

                                setPlane.End();
                                globalX*=-1;
                                setPlane.Begin(newOrigin, globalX, globalY);
                            }
                            newOrigin.Z = part.GetSolid().MinimumPoint.Z;                            

                        }
                        setPlane.End();
                        
                        // Last-resort sequence: start from the top of the solid (maximum Z) with Y
                        // reversed, then swap the axes, then rotate half a turn or follow a flip
                        // hint. Whatever frame this ends with is kept.
                        if (!(solutionFound))
                        {
                            bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                            newOrigin.Y = bounds.maxY;
                            newOrigin.Z = part.GetSolid().MaximumPoint.Z;
                            globalY*=-1;

                            setPlane.Begin(newOrigin, globalX, globalY);
                            PolygonHelper.GetBoltPositions(part);

                            solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);

                            if (!(solutionFound))
                            {


                                setPlane.End();
                                Vector temp3 = globalX;
                                globalX = globalY;
                                globalY = temp3;

                                setPlane.Begin(newOrigin, globalX, globalY);
                                newOrigin.Z = part.GetSolid().MinimumPoint.Z;
                                PolygonHelper.GetBoltPositions(part);

                                solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);
                                
                                if (!(solutionFound))
                                {
                                    bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                                    newOrigin.X = bounds.maxX;
                                    newOrigin.Y = bounds.maxY;

                                    setPlane.End();
                                    globalX*=-1;
                                    globalY*=-1;
                                    setPlane.Begin(newOrigin, globalX, globalY);
                                }
                                else if (flipY)
                                {
                                    bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                                    newOrigin.Y = bounds.maxY;

                                    setPlane.End();
                                    // This restart keeps globalY as it is; only the origin moves
                                    // to maximum Y before the recheck.
                                    setPlane.Begin(newOrigin, globalX, globalY);

                                    PolygonHelper.GetBoltPositions(part); 

                                    solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);
                                }
                                else if (flipX)
                                {
                                    bounds = PolygonHelper.GetBoundingBox(ccPolygon.Points);
                                    newOrigin.X = bounds.maxX;

                                    setPlane.End();
                                    globalX*=-1;
                                    setPlane.Begin(newOrigin, globalX, globalY);
                                    newOrigin.Z = part.GetSolid().MinimumPoint.Z;

                                    PolygonHelper.GetBoltPositions(part);

                                    solutionFound = PolygonHelper.CheckBoltAlignment(part, bolts, out flipY, out flipX, out swapAxes);
                                }
                            }
                            setPlane.End();
                        }
                        
                        // The origin is taken from the last retry even when no bolt check
                        // succeeded.
                        Origin = newOrigin;
                    }
                }                
            }

            // The origin is still null when no profile or no NC contour was available.
            if (Origin==null)
                Origin = part.GetSolid().MinimumPoint;
        }

        this.AxisX = globalX;
        this.AxisY = globalY;
        // AxisX and AxisY refer to the same vector objects as globalX and globalY, so normalising
        // them in place also changes those locals.
        this.AxisX.Normalize();
        this.AxisY.Normalize();


        // The key is the part id as a string and the value is the new label. Together with the id
        // list, this is how the caller learns about each exported part.
        positionMarks.Add(part.Identifier.ID.ToString(), this.PositionLabel);
        exportedPartIds.Add(part.Identifier.ID);
    }

    /// <summary>
    /// Tries up to twelve patterns in a fixed order: the position, then its hyphen form, each with
    /// the extension, then with the extension preceded by a resource suffix, and then with four
    /// further resource suffixes that replace the extension. It stops at the first pattern that
    /// finds a file. Returns true only when a file was found. Directory.GetFiles throws if the
    /// folder does not exist.
    /// </summary>
    private bool MatchFileName(string partPosition, string folder,string ext, out string exceptCustomPartPosition)
    {
        // Cleared on every call, so a failed lookup always leaves NcFileName empty, which the
        // constructor's fallback tests rely on.
        NcFileName = "";
        exceptCustomPartPosition = string.Empty;

        //post file part pos is same as partPosition if no seperator translation occurs
        string postfilePartPos = partPosition.Replace('_', '-');

        // An empty position never touches the disk and returns false.
        if (partPosition != string.Empty)
        {
            //first search with just PP in the Tekla object as compare string
            string[] files;

            files = MatchFullFileName(folder, partPosition + ext);

            if (files.Length == 0)
                files = MatchFullFileName(folder, postfilePartPos + ext);

            if (files.Length == 0)
                files = MatchFullFileName(folder, partPosition + StringResources.GetString(4672) + ext);

            if (files.Length == 0)
                files = MatchFullFileName(folder, postfilePartPos + StringResources.GetString(4672) + ext);

            if (files.Length == 0)
                files = MatchFullFileName(folder, partPosition + StringResources.GetString(11807));

            if (files.Length == 0)
                files = MatchFullFileName(folder, postfilePartPos + StringResources.GetString(11807));

            if (files.Length == 0)
                files = MatchFullFileName(folder, partPosition + StringResources.GetString(4733));

            if (files.Length == 0)
                files = MatchFullFileName(folder, postfilePartPos + StringResources.GetString(4733));

            if (files.Length == 0)
                files = MatchFullFileName(folder, partPosition + StringResources.GetString(4731));

            if (files.Length == 0)
                files = MatchFullFileName(folder, postfilePartPos + StringResources.GetString(4731));

            if (files.Length == 0)
                files = MatchFullFileName(folder, partPosition + StringResources.GetString(4721));

            if (files.Length == 0)
                files = MatchFullFileName(folder, postfilePartPos + StringResources.GetString(4721));

            if (files.Length == 0)
                return false;
            
            // Only the first file returned is used. Directory.GetFiles does not guarantee any
            // order when several files match.
            NcFileName = Path.GetFileName(files[0]);
            // The out value is the full path, which the constructor later passes to ReadNCFile.
            exceptCustomPartPosition = files[0];
        }
        return NcFileName != "";
    }

    /// <summary>
    /// Directory.GetFiles matches names case-insensitively on Windows. With caseSensitiveFileName
    /// set, only a result whose name equals the pattern in exact case is kept, and only the first
    /// two results are checked. For example, pattern "ab.nc" with results "AB.nc" and "ab.nc"
    /// returns just "ab.nc".
    /// </summary>
    private string[] MatchFullFileName(string folder, string pattern)
    {
        string[] files = Directory.GetFiles(folder, pattern);

        if (Constants.caseSensitiveFileName && files.Length != 0)
        {
            if (string.Compare(pattern, Path.GetFileName(files[0]), false) != 0)
            {
                if (files.Length == 1)
                {
                    files = new string[0];
                }
                else
                {
                    if (string.Compare(pattern, Path.GetFileName(files[1]), false) == 0)
                        files = new string[] { files[1] };
                    else
                        files = new string[0];
                }
            }
        }
        return files;
    }
    
    /// <summary>
    /// Parses the NC file line by line. Fixed header lines give the marker, length, width and
    /// thickness; after that, sections are recognised by their first token (contour, holes, trim).
    /// The main contour is returned, and the except contour and its holes are returned through
    /// exceptArcPoints. Any exception ends parsing quietly and returns whatever was collected.
    /// </summary>
    private Constants.ArcPolygon ReadNCFile(string filePath, out double length, out double width, out Constants.ArcPolygon exceptArcPoints, 
        out bool isTrimTop, out double thickness)
    {
        //add a empty polygon to prevent null refference exception
        Polygon polygon=new Polygon();
        
        // Holes are keyed by centre point, with the diameter as the value. Main-contour holes and
        // except holes are kept apart.
        Dictionary<Point, double> bolts = new Dictionary<Point, double>();
        Dictionary<Point, double> except_bolts = new Dictionary<Point, double>();

        string[] lines;

        char[] delimiterChars ={' '};
        string line;
        int counter = -1;

        length = 0;
        width = 0;
        isTrimTop = false;
        thickness = 0;

        Constants.ArcPolygon arcPolygon = new Constants.ArcPolygon();

        List<double> arcPointList = new List<double>();
        List<int> arcPointIndex = new List<int>();
        Polygon polygonWitoutArc= new Polygon();

        Polygon except_poly= new Polygon();
        exceptArcPoints = new Constants.ArcPolygon();
        List<double> except_arcPointList = new List<double>();
        List<int> except_arcPointIndex = new List<int>();
        Polygon except_polygonWitoutArc = new Polygon();

        // The current culture is switched to invariant for parsing and restored just before
        // returning. Because the catch swallows exceptions, the restore also runs after a parse
        // failure.
        System.Globalization.CultureInfo backUpculture= new System.Globalization.CultureInfo(Application.CurrentCulture.LCID);
        Application.CurrentCulture= System.Globalization.CultureInfo.InvariantCulture;

        // Read after the switch, so this is the invariant culture's separator, '.'.
        char originalDecimalSeprator=Application.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];

        bool isPrimaryFile = false;
        bool isProfileRotated = true;

        StreamReader reader = null;
        try
        {
            reader = new StreamReader(filePath);
            while ((line = reader.ReadLine()) != null)
            {
                // The counter is zero-based, so 9 is the file's tenth line. The inner section
                // loops advance it too.
                counter++;

                if (counter == 9)
                {
                    // The file is primary unless the first token of its tenth line equals that
                    // resource string. A blank tenth line makes indexing throw, which ends
                    // parsing.
                    isPrimaryFile = (line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries)[0] != StringResources.GetString(4713));
                }
                if (counter == 10)
                {
                    lines = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

                    if (lines[0].Contains(StringResources.GetString(4715)))
                    {
                        lines[0] = lines[0].Substring(0, lines[0].IndexOf(','));
                    }
                    lines[0] = lines[0].Replace('.', originalDecimalSeprator);
                    
                    // A value that fails to parse leaves the out parameter at 0.
                    Double.TryParse(lines[0], out length);
                }
                else if (counter == 11)
                {
                    lines = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    lines[0] = lines[0].Replace('.', originalDecimalSeprator);
                    Double.TryParse(lines[0], out width);
                }
                else if (counter == 13)
                {
                    lines = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    lines[0] = lines[0].Replace('.', originalDecimalSeprator);
                    Double.TryParse(lines[0], out thickness);
                }
                else if (line != string.Empty && line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries)[0] == StringResources.GetString(4709))
                {
                    bool firstLine = true;
                    double x = 0;
                    double y = 0;
                    int arcFieldIndex = 2;
                    double arc = 0;
                    bool isExceptProfile= false;
                    string arcWitInLength = string.Empty;
                    double prevArc = 0;

                    while ((line = reader.ReadLine()) != null)
                    {
                        counter++;

                        lines = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        string setArcPointWithinLength = string.Empty;

                        arc = 0;

                        if (lines.Length <= 2)
                            break;

                        if (firstLine)
                        {
                            if ((lines[0] != StringResources.GetString(15542)) && (lines[0] != StringResources.GetString(4710)))
                                break;

                            isExceptProfile = lines[0] == StringResources.GetString(4710);

                            if (isExceptProfile && !isPrimaryFile)
                                break;

                            lines[1] = lines[1].Replace('.', originalDecimalSeprator);
                            lines[2] = lines[2].Replace('.', originalDecimalSeprator);

                            // On the marker line, X is in field 1 with one trailing character that
                            // is removed before parsing. Y is in field 2 and is parsed as written,
                            // or without its last character if that fails. The arc value is in
                            // field 3.
                            Double.TryParse(lines[1].Substring(0, lines[1].Length - 1), out x);
                            if (!Double.TryParse(lines[2], out y))
                                Double.TryParse(lines[2].Substring(0, lines[2].Length - 1), out y);
                            
                            firstLine = false;
                            arcFieldIndex = 3;
                        }
                        else
                        {
                            lines[0] = lines[0].Replace('.', originalDecimalSeprator);
                            lines[1] = lines[1].Replace('.', originalDecimalSeprator);

                            if (!Double.TryParse(lines[0], out x))
                                Double.TryParse(lines[0].Substring(0, lines[0].Length - 1), out x);

                            // When Y only parses after dropping its last character, the point goes
                            // only into the arc-free polygon and that character is remembered.
                            // isProfileRotated is cleared, so the arc handling is skipped for this
                            // line and the flag turns back on.
                            if (!Double.TryParse(lines[1], out y))
                            {
                                isProfileRotated = false;
                                Double.TryParse(lines[1].Substring(0, lines[1].Length - 1), out y);
                                setArcPointWithinLength = lines[1].Substring(lines[1].Length - 1, 1);

                                if (!isExceptProfile)
                                    polygonWitoutArc.Points.Add(new Point(x, y));
                                else
                                    except_polygonWitoutArc.Points.Add(new Point(x, y));

                            }
                            arcFieldIndex = 2;
                        }                        
                        
                        if (isProfileRotated)
                        {
                            if (!isExceptProfile)
                            {
                                lines[arcFieldIndex] = lines[arcFieldIndex].Replace('.', originalDecimalSeprator);
                                Double.TryParse(lines[arcFieldIndex], out arc);

                                // A non-zero arc value adds a point only when the arc differs from
                                // the previous line's. Consecutive points with the same arc
                                // collapse to the first one; for example, arcs 0, 5, 5, 0 keep the
                                // first 5 and drop the second. The point's index and arc value are
                                // recorded together.
                                if (pelnovel.Compare.NZ(arc))
                                {
                                    if ((arcWitInLength == string.Empty) ||
                                        (arcPointIndex.Count == 0) || (arcPointIndex[arcPointIndex.Count - 1] != (polygon.Points.Count - 1)))
                                    {
                                        if (prevArc != arc)
                                        {
                                            polygon.Points.Add(new Point(x, y));
                                            polygonWitoutArc.Points.Add(new Point(x, y));

                                            if (setArcPointWithinLength == string.Empty)
                                            {
                                                arcPointIndex.Add(polygon.Points.Count - 1);
                                                arcPointList.Add(arc);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Points with a zero arc always go into both the contour and
                                    // the arc-free polygon.
                                    polygon.Points.Add(new Point(x, y));
                                    polygonWitoutArc.Points.Add(new Point(x, y));
                                }
                            }
                            else
                            {
                               lines[arcFieldIndex] = lines[arcFieldIndex].Replace('.', originalDecimalSeprator);
                               Double.TryParse(lines[arcFieldIndex], out arc);

                                if (pelnovel.Compare.NZ(arc))
                                {
                                    if ((arcWitInLength == string.Empty) ||
                                        (except_arcPointIndex.Count == 0) || (except_arcPointIndex[except_arcPointIndex.Count - 1] != (except_poly.Points.Count - 1)))
                                    {
                                        // The except contour uses a different rule: an arc point
                                        // is kept only when the previous line's arc was zero. So
                                        // arcs 0, 5, 7 keep both 5 and 7 in the main contour but
                                        // only 5 in the except contour.
                                        if (prevArc == 0)
                                        {
                                            except_poly.Points.Add(new Point(x, y));
                                            except_polygonWitoutArc.Points.Add(new Point(x, y));

                                            if (setArcPointWithinLength == string.Empty)
                                            {
                                                except_arcPointIndex.Add(except_poly.Points.Count - 1);
                                                except_arcPointList.Add(arc);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    except_poly.Points.Add(new Point(x, y));
                                    except_polygonWitoutArc.Points.Add(new Point(x, y));
                                }
                            }
                        }
                        else
                            isProfileRotated = true;

                        // Carries this line's trailing character and arc value over to the next
                        // line's tests.
                        arcWitInLength = setArcPointWithinLength;
                        prevArc=arc ;
                    }
                }
                // This test runs on the same line that ended the contour loop, so a holes header
                // directly after the contour is still recognised.
                if (line != string.Empty && line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries)[0] == StringResources.GetString(4704))
                {
                    double xx = 0, yy = 0, diameter = 0;

                    while ((line = reader.ReadLine()) != null)
                    {
                        counter++;
                        string[] tempExceptLine = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

                        // A hole line must have a one-character first token and at least three
                        // fields. The first line that breaks this ends the section.
                        if (tempExceptLine.Length <= 2 || tempExceptLine[0].Length != 1)
                            break;

                        tempExceptLine[1] = tempExceptLine[1].Replace('.', originalDecimalSeprator);
                        tempExceptLine[2] = tempExceptLine[2].Replace('.', originalDecimalSeprator);

                        Double.TryParse(tempExceptLine[1].Substring(0, tempExceptLine[1].Length - 1), out xx);
                        
                        if (!Double.TryParse(tempExceptLine[2], out yy))
                            Double.TryParse(tempExceptLine[2].Substring(0, tempExceptLine[2].Length - 1), out yy);

                        tempExceptLine[3] = tempExceptLine[3].Replace('.', originalDecimalSeprator);
                        Double.TryParse(tempExceptLine[3], out diameter);
                        if (tempExceptLine.Length > 5)
                        {
                            //In case of swapped holes we need to shift the hole center
                            tempExceptLine[5] = tempExceptLine[5].Replace('.', originalDecimalSeprator);
                            double displacement;
                            Double.TryParse(tempExceptLine[5], out displacement);
                            // A positive field-5 displacement moves the centre by half its value
                            // along X; for example, X 100 with displacement 40 gives 120.
                            if (displacement > 0)
                                xx += displacement / 2;
                        }
                        // Holes whose first token is one of the two except markers go to the
                        // except set; all others belong to the main contour.
                        if ((tempExceptLine[0] != StringResources.GetString(4710)) && (tempExceptLine[0] != StringResources.GetString(5021)))
                            bolts.Add(new Point(xx, yy), diameter);
                        else
                            except_bolts.Add(new Point(xx, yy), diameter);
                    }
                }
                // Only the line right after the trim header is read, and only when it has exactly
                // six tokens. The pairs (0,1) and (2,3) replace contour points 1 and 2, and tokens
                // 4 and 5 are not read. A contour with fewer than three points makes the
                // assignment throw.
                if (line != string.Empty && line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries)[0] == StringResources.GetString(5023))
                {
                    double xx=0, yy=0;

                    if ((line = reader.ReadLine()) != null)
                    {
                        counter++;
                        string[] tempExceptLine = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        if (tempExceptLine.Length == 6)
                        {
                            isTrimTop = true;
                            for (int k = 0; k < tempExceptLine.Length - 2; k++)
                            {
                                tempExceptLine[k] = tempExceptLine[k].Replace('.', originalDecimalSeprator);
                                tempExceptLine[k + 1] = tempExceptLine[k + 1].Replace('.', originalDecimalSeprator);

                                if (!Double.TryParse(tempExceptLine[k], out xx))
                                    Double.TryParse(tempExceptLine[k].Substring(0, tempExceptLine[k].Length - 1), out xx);

                                if (!Double.TryParse(tempExceptLine[k + 1], out yy))
                                    Double.TryParse(tempExceptLine[k + 1].Substring(0, tempExceptLine[k + 1].Length - 1), out yy);

                                switch (k)
                                {
                                    case 0:
                                        polygon.Points[1] = new Point(xx, yy);
                                        // The extra increment, together with the loop's own step,
                                        // moves k from 0 to 2 and then out of the loop, so each
                                        // case takes one pair of tokens.
                                        k++;
                                        break;
                                    case 2:
                                        polygon.Points[2] = new Point(xx, yy);
                                        k++;
                                        break;
                                }
                            }
                        }
                    }
                }

                // A non-primary file stops once the main contour has points. A primary file keeps
                // reading until both contours have points or the file ends.
                if (((polygon.Points.Count > 0) && !isPrimaryFile) || ((polygon.Points.Count > 0) &&(except_poly.Points.Count > 0)))
                    break;
            }
            reader.Close();
        }
        catch
        {

        }
        finally
        {
            if (reader != null)
                reader.Close();
        }


        arcPolygon.polygon = polygon;
        arcPolygon.arcPointList = arcPointList;
        arcPolygon.arcPointIndex = arcPointIndex;
        arcPolygon.bolts = bolts;
        // Collinear points are removed only from the arc-free polygons. The returned contour keeps
        // every point that was read.
        PolygonHelper.RemoveCollinearPoints(ref polygonWitoutArc);
        arcPolygon.polygonWithoutArc = polygonWitoutArc;
        
        //i.e the file have both profiles
        if (except_poly.Points.Count>0)
        {
            exceptArcPoints.polygon = except_poly;
            exceptArcPoints.arcPointList = except_arcPointList;
            exceptArcPoints.arcPointIndex = except_arcPointIndex ;
            exceptArcPoints.bolts = except_bolts;
            PolygonHelper.RemoveCollinearPoints(ref except_polygonWitoutArc);
            exceptArcPoints.polygonWithoutArc = except_polygonWitoutArc;
            
        }
        else
        {
            // A null except polygon is how callers tell that the file had no except contour.
            exceptArcPoints.polygon = null;
            exceptArcPoints.arcPointList = null;
            exceptArcPoints.arcPointIndex = null;
            exceptArcPoints.polygonWithoutArc = null;
        }

        // The except holes are set in both cases, so they are available even without an except
        // contour; the constructor falls back to them when the main contour has no holes.
        exceptArcPoints.bolts=except_bolts;
            
        System.Windows.Forms.Application.CurrentCulture= backUpculture;
        return arcPolygon;
    }

}
