using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Welding;
using CS_GARVEFEN_Export_GALSANEX;
using pelnovel;
using Constants = CS_GARVEFEN_Export_GALSANEX.Constants;
using Tekla.Structures.Catalogs;

/// <summary>
/// One weld seam for the GARVEFEN export. It holds an ID, name, size and one contour path per
/// polygon that has points.
/// </summary>
class WeldSeam
{
    private string _name;
    private string _id;
    private double _size;
    private string _type;
    private List<ContourPath> _segments;
    private List<Polygon> _polygons;
    private bool _hasClosePoints;

    #region getter and setter
    public string Name
    {
        get { return _name; }
        protected set { _name = value; }
    }
    public string Id
    {
        get { return _id; }
        protected set { _id = value; }
    }
    public double Size
    {
        get { return _size; }
        protected set { _size = value; }
    }
    public string Type
    {
        get { return _type; }
        protected set { _type = value; }
    }
    public List<ContourPath> Segments
    {
        get { return _segments; }
        protected set { _segments = value; }
    }
    public List<Polygon> Polygons
    {
        get { return _polygons; }
        protected set { _polygons = value; }
    }
    public bool HasClosePoints
    {
        get { return _hasClosePoints; }
        protected set { _hasClosePoints = value; }
    }
    #endregion

    /// <summary>
    /// Constructor for Seam
    /// </summary>
    /// <param name="weld">weld model object</param>
    /// <param name="weldGeometry">weld geometry</param>
    /// <param name="mainPartLabel">label of the main part</param>
    /// <param name="secondaryPartLabel">label of the secondary part</param>
    /// <param name="above">boolean if size above needed</param>
    /// <param name="plane">plane that moves the new points back at its end</param>
    public WeldSeam(BaseWeld weld, WeldGeometry weldGeometry, string mainPartLabel, string secondaryPartLabel, bool above, ref SetPlane plane)
    {
        // select weld
        weld.Select();

        // seam counter for IDs in GARVEFEN reports
        Constants.seamCounter++;
        string nextSeamID = Constants.seamCounter.ToString();
        string idPrefix = Constants.seamIDstring;
        // Trims as many trailing characters from the prefix as the counter has digits, so the ID
        // keeps the prefix's length. For example, a 6-character prefix with counter 12 keeps 4
        // characters and adds "12". A counter longer than the prefix makes Remove throw.
        idPrefix = idPrefix.Remove(idPrefix.Length - nextSeamID.Length);
        Id = idPrefix + Constants.seamCounter.ToString();
        string name = Constants.seamName;
        weld.GetUserProperty(StringResources.GetString(5016), ref name);
        Name = name;

        // Uses the above size by default and the below size when above is false.
        Size = weld.SizeAbove;

        if (!above)
        {
            Size = weld.SizeBelow;
        }

        Type = Constants.SeamType[0];
        Segments = new List<ContourPath>();
        ArrayList weldPolygons = weldGeometry.Polygons;
        Polygons = new List<Polygon>();

        // loop for polygons
        for (int i = 0; i < weldPolygons.Count; i++)
        {
            // cast arraylist element to polygon
            Polygon poly = weldPolygons[i] as Polygon;
            // Every polygon, even an empty one, goes to the plane and to Polygons. Segments gets
            // only polygons with points, so the two lists can differ in count and index.
            plane.Add(new Polygon[] { poly });
            Polygons.Add(poly);

            // check if there are points in the polygon
            // if no points exist there will be no report in the garvefen export because of no coordinates
            if (poly.Points.Count > 0)
            {

                // create new part with parameters
                ContourPath contourPath = new ContourPath(poly, mainPartLabel, secondaryPartLabel, weld, above, ref plane);

                Segments.Add(contourPath);

                // Once one segment has close points the flag stays true and later segments are not
                // checked.
                if (!HasClosePoints)
                {
                    HasClosePoints = PolygonHelper.HasClosePoints(contourPath.contourPoints);
                }
            }
        }
    }
}
