using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tekla.Structures.Model;
using Tekla.Structures.Solid;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Model.Operations;
using System.Windows.Forms;
using CS_GARVEFEN_Export_GALSANEX;
using Point = Tekla.Structures.Geometry3d.Point;
using Polygon = Tekla.Structures.Model.Polygon;
using LineSegment = Tekla.Structures.Geometry3d.LineSegment;
using ArrayList = System.Collections.ArrayList;

/// <summary>
/// Collects the data of one part for export. It picks the part that carries the welds and builds
/// its member data through NcFileExporter. Every weld geometry becomes a WeldSeam whose contour
/// points get the face normals of the two welded parts as surface vectors.
/// </summary>
class PartWeldExporter
{
	public Dictionary<string, double> NumericValues { get; protected set; }
	public Dictionary<string, string> StringValues { get; protected set; }
	public Dictionary<string, int> IntValues { get; protected set; }
	public Dictionary<string, string> PositionMarks;
	public List<BaseWeld> MainWelds;
	public List<BaseWeld> SecondaryWelds;
	public List<List<Point>> PartFacePoints;
	public List<List<Point>> PartFacePointsFull;
	public Model CurrentModel { get; protected set; }
	public Part WorkPart { get; protected set; }
	public string ProjectNumber { get; protected set; }
	public string ProjectName { get; protected set; }
	public NcFileExporter DataBuilder { get; protected set; }
	public List<WeldSeam> Seams { get; protected set; }

	public PartWeldExporter(Part mainPart, Model model, ref List<int> progressBarCounter)
	{
		NumericValues = new Dictionary<string, double>();
		StringValues = new Dictionary<string, string>();
		IntValues = new Dictionary<string, int>();
		PositionMarks = new Dictionary<string, string>();

		// The static counters are reset for every part, so numbering starts again with each
		// exported part.
		Constants.partCounter = 0;
		Constants.seamCounter = 0;

		MainWelds = new List<BaseWeld>();
		SecondaryWelds = new List<BaseWeld>();

		WorkPart = mainPart;
		CurrentModel = model;
		ProjectInfo projectInfo = CurrentModel.GetProjectInfo();
		ProjectNumber = projectInfo.ProjectNumber;
		ProjectName = projectInfo.Name;

		mainPart.Select();

		//Set the main part correctly:
		ModelObjectEnumerator weldingCheck = WorkPart.GetWelds();
		// If every weld of the part is a Weld whose main object is another part, the last such
		// main object becomes WorkPart. The first weld that is not a Weld, or that has WorkPart as
		// main object, stops the search and keeps the original part. A part without welds is kept
		// as well.
		Part newMainPart = null;
		bool hasAny = false;
		while (weldingCheck.MoveNext())
		{
			ModelObject currentWeldObj = weldingCheck.Current;
			if (currentWeldObj is Weld &&
				WorkPart.Identifier.ID != ((currentWeldObj as Weld).MainObject).Identifier.ID)
			{
				newMainPart = (currentWeldObj as Weld).MainObject as Part;
			}
			else
			{
				hasAny = true;
				break;
			}
		}
		if (!hasAny && newMainPart != null)
		{
			WorkPart = newMainPart;
			WorkPart.Select();
		}

		string title = string.Empty;
		// The report property overrides the project name only when it is found. Otherwise title
		// stays empty and is passed on to NcFileExporter that way.
		if (WorkPart.GetReportProperty(StringResources.GetString(4664), ref title))
		{
			ProjectName = title;
		}

		//Set the coordinate system of the part and get the bottom left point of the part in absolute coordinates
		pelnovel.SetPlane modelPlane = new pelnovel.SetPlane(CurrentModel);
		modelPlane.Add(new ModelObject[] { WorkPart });
		CoordinateSystem partCoord = WorkPart.GetCoordinateSystem();
		modelPlane.Begin(partCoord);
		Point partBL = WorkPart.GetSolid().MinimumPoint;
		modelPlane.Add(new Point[] { partBL });
		modelPlane.End();

		//Make the relative coordinate system
		modelPlane.Begin(partBL, partCoord.AxisX, partCoord.AxisY);

		//Get the faces of the part
		PartFacePointsFull = pelnovel.Intersect.GetPartFacesPoints(WorkPart, Solid.SolidCreationTypeEnum.PLANECUTTED);
		PartFacePoints = pelnovel.Intersect.GetPartFacesPoints(WorkPart, Solid.SolidCreationTypeEnum.FITTED);

		//Get the contours of the main part.
		DataBuilder = new NcFileExporter(WorkPart, title, ref PositionMarks, ref progressBarCounter, ref MainWelds, ref SecondaryWelds);

		Seams = new List<WeldSeam>();
		//Get the contour of the welds.
		ProcessWelds(true, MainWelds);
		ProcessWelds(false, SecondaryWelds);

		modelPlane.End();
	}
	/// <summary>
	/// Turns every weld in allWelds into seams and adds them to Seams. For main welds the faces of
	/// WorkPart are computed once; for the others the faces of each weld's main part are computed
	/// per weld.
	/// </summary>
	private void ProcessWelds(bool isMainPart, List<BaseWeld> allWelds)
	{
		List<Constants.FaceProperties> currentFaces = new List<Constants.FaceProperties>();
		List<Constants.FaceProperties> mainPartFaces = new List<Constants.FaceProperties>();
		Part weldMainPart = WorkPart;

		//For the main part, get its faces from both solid types once, they are the same for all of its welds.
		if (isMainPart)
		{
			currentFaces = GetFaces(WorkPart, CurrentModel, true, Seams, WorkPart, isMainPart);
			mainPartFaces = GetFaces(WorkPart, CurrentModel, true, Seams, WorkPart, isMainPart, true);
		}

		//Go through all the welds to get the welds from their plates
		foreach (BaseWeld curWeld in allWelds)
		{
			//New weld points list to get the points and combine them into one single Points collection
			List<WeldSeam> weldSeams = new List<WeldSeam>();

			curWeld.Select();
			ArrayList weldGeometries = curWeld.GetWeldGeometries();

			//Get the parts of the weld
			string mainID;
			mainID = curWeld.MainObject.Identifier.ID.ToString();
			string secondaryID;
			secondaryID = curWeld.SecondaryObject.Identifier.ID.ToString();

			string mainName;
			// A part without a position mark gets the fallback name from resource 16037.
			if (!PositionMarks.TryGetValue(mainID, out mainName))
			{
				mainName = StringResources.GetString(16037);
			}
			string secondName;
			if (!PositionMarks.TryGetValue(secondaryID, out secondName))
			{
				secondName = StringResources.GetString(16037);
			}

			Part secondaryPart = curWeld.SecondaryObject as Part;
			// When WorkPart is the secondary object of a main weld, the names and the other part
			// are swapped so that mainName always refers to WorkPart.
			if (isMainPart && curWeld.MainObject.Identifier.ID != WorkPart.Identifier.ID)
			{
				string trans = mainName;
				mainName = secondName;
				secondName = trans;

				secondaryPart = curWeld.MainObject as Part;
			}

			//Get the faces of the main part of the weld.
			if (!isMainPart)
			{
				// For secondary welds the weld's own main part takes the role that WorkPart has
				// for main welds.
				weldMainPart = curWeld.MainObject as Part;
				currentFaces = GetFaces(curWeld.MainObject as Part, CurrentModel, true, Seams, weldMainPart, isMainPart);
			}

			//If the main part isn't some sort of "edge", which means that it's not the secondary part and
			//it's not the main part of the weld:
			if (isMainPart || (isMainPart == false && curWeld.MainObject.Identifier.ID != WorkPart.Identifier.ID &&
				curWeld.SecondaryObject.Identifier.ID != WorkPart.Identifier.ID))
			{
				bool chosenSolid = false;
				pelnovel.SetPlane weldPlane = new pelnovel.SetPlane(CurrentModel);
				// The weld plane is passed to each WeldSeam by reference and ended once all
				// geometries of this weld are read.
				weldPlane.Begin(curWeld.GetCoordinateSystem());

				//Go through all the weld points and split them according to their surface vectors.
				for (int i = 0; i < weldGeometries.Count; i++)
				{
					Tekla.Structures.Model.Welding.WeldGeometry weldGeo = weldGeometries[i] as Tekla.Structures.Model.Welding.WeldGeometry;

					//If the welding isn't empty:
					if (weldGeo != null)
					{
						//If there is at least one point, check it
						if (weldGeo.Polygons.Count > 0 && (weldGeo.Polygons[0] as Polygon).Points.Count > 0)
						{
							WeldSeam weldSeam = new WeldSeam(curWeld, weldGeo, mainName, secondName,
								weldGeo.Position == Tekla.Structures.Model.Welding.WeldSeamPositionEnum.WELD_POSITION_SYMMETRIC, ref weldPlane);
							weldSeams.Add(weldSeam);
							// One seam with close points switches the whole weld to PLANECUTTED
							// faces.
							if (!chosenSolid) chosenSolid = weldSeam.HasClosePoints;
						}
					}
				}
				weldPlane.End();

				//Make the current face of the weld of the opposite face of the main part that it was so we would know the surface vectors
				List<Constants.FaceProperties> currentFacesCheck = new List<Constants.FaceProperties>();
				if (!chosenSolid) currentFacesCheck.AddRange(currentFaces);
				else
				{
					if (isMainPart) currentFacesCheck.AddRange(mainPartFaces);
					else currentFacesCheck = GetFaces(curWeld.MainObject as Part, CurrentModel, true, Seams, weldMainPart, isMainPart, true);
				}
				List<Constants.FaceProperties> secondaryPartFaces = GetFaces(secondaryPart, CurrentModel, false, weldSeams, weldMainPart, isMainPart, chosenSolid);
				List<Constants.FaceProperties> mainPartFacesCheck = CheckIfFaceHasArea(currentFacesCheck, weldSeams, chosenSolid);

				//If the weld is valid:
				if (secondaryPartFaces.Count > 0 && mainPartFacesCheck.Count > 0)
				{
					//Get all segments of current main part's faces
					List<List<Point>> currentFaceSegments;
					if (!chosenSolid)
					{
						// The face segments of the other part use the same solid type as the faces
						// chosen above.
						currentFaceSegments = pelnovel.Intersect.GetPartFacesPoints(secondaryPart, Solid.SolidCreationTypeEnum.FITTED);
					}
					else
					{
						currentFaceSegments = pelnovel.Intersect.GetPartFacesPoints(secondaryPart, Solid.SolidCreationTypeEnum.PLANECUTTED);
					}

					//Set the data for contours
					for (int k = 0; k < weldSeams.Count; k++)
					{
						List<Polygon> seamPolygons = weldSeams[k].Polygons;
						for (int o = 0; o < seamPolygons.Count; o++)
						{
							// The contour path is passed by reference and stored back, so a
							// reassigned value reaches the seam's list.
							ContourPath contourPath = weldSeams[k].Segments[o];
							GetContourPoint(seamPolygons[o], secondaryPartFaces, mainPartFacesCheck, secondaryPart, currentFaceSegments,
								ref contourPath, weldMainPart, isMainPart);
							weldSeams[k].Segments[o] = contourPath;
						}
					}
				}

				Seams.AddRange(weldSeams);
			}
		}
	}

	/// <summary>
	/// Returns the faces of originalPart from the FITTED solid, or from the PLANECUTTED one when
	/// usePlaneCutSolid is set. With goThroughAll every face is returned. Otherwise only faces
	/// covered by the given seams are kept, and only if CheckFaceIfCorner does not report them
	/// covered by nativeMainPart. A null part gives an empty list.
	/// </summary>
	private List<Constants.FaceProperties> GetFaces(Part originalPart, Model model, bool goThroughAll, List<WeldSeam> newWeldPoints,
		Part nativeMainPart, bool isMainPart,
		bool usePlaneCutSolid = false)
	{
		//Instantiate the object to return.
		List<Constants.FaceProperties> faces = new List<Constants.FaceProperties>();

		//Check whether the original part is the main part or not, and get the face arrays correspondingly.
		//If the original main part isn't the main part of the prepared weld we're getting the points for,
		//the faces of the main part of the weld are taken from the matching solid type.
		List<List<Point>> partPoints = PartFacePoints;
		if (usePlaneCutSolid) partPoints = PartFacePointsFull;

		// The stored face points belong to WorkPart. For another main part they are computed from
		// nativeMainPart, but only when the corner check below will use them.
		if (!isMainPart && !goThroughAll)
		{
			if (usePlaneCutSolid)
			{
				partPoints = pelnovel.Intersect.GetPartFacesPoints(nativeMainPart, Solid.SolidCreationTypeEnum.PLANECUTTED);
			}
			else
			{
				partPoints = pelnovel.Intersect.GetPartFacesPoints(nativeMainPart, Solid.SolidCreationTypeEnum.FITTED);
			}
		}

		if (originalPart != null)
		{
			originalPart.Select();

			//Instantiate what we need
			List<Point> partFPoints = new List<Point>();
			List<List<Point>> partPointsPass = new List<List<Point>>();
			Solid originalSolid = originalPart.GetSolid();
			if (usePlaneCutSolid) originalSolid = originalPart.GetSolid(Solid.SolidCreationTypeEnum.PLANECUTTED);
			ArrayList originalSolidSides = new ArrayList();
			FaceEnumerator originalSolidFaceEnumerator = originalSolid.GetFaceEnumerator();

			//Go through the solid, then the faces, and then the loops in order to get the points in a List<List<Point>>
			while (originalSolidFaceEnumerator.MoveNext())
			{
				Face originalSolidFace = originalSolidFaceEnumerator.Current;
				if (originalSolidFace != null)
				{
					//So we'll know the vector of the face for the check later on
					originalSolidSides.Add(originalSolidFace.Normal);

					LoopEnumerator sidePointEnumerator = originalSolidFace.GetLoopEnumerator();
					while (sidePointEnumerator.MoveNext())
					{
						Loop tempLoop = sidePointEnumerator.Current;
						if (tempLoop != null)
						{
							VertexEnumerator sidePointEnumeratorVertex = tempLoop.GetVertexEnumerator();
							while (sidePointEnumeratorVertex.MoveNext())
							{
								Point tempPoint = sidePointEnumeratorVertex.Current;
								if (tempPoint != null)
								{
									// The points of all loops of a face go into one list, which
									// becomes the face polygon.
									partFPoints.Add(tempPoint);
								}
							}
						}
					}

					Constants.FaceProperties newProps = new Constants.FaceProperties();
					newProps.faceNormalVector = originalSolidFace.Normal;
					newProps.facePolygon = pelnovel.Geo.ConvertPolygon(partFPoints);

					//Check whether to get all faces or only the compatible faces (with the check list)
					if (goThroughAll || PolygonHelper.IsCoveredByGroups(newProps.facePolygon, newWeldPoints, originalSolidFace.Normal, usePlaneCutSolid))
					{//If yes, check whether to check them against the original main part or not
						if (!goThroughAll)
						{
							if (!CheckFaceIfCorner(nativeMainPart, model, newProps, partPoints))
							{
								faces.Add(newProps);
								partPointsPass.Add(partFPoints);
							}
						}
						else
						{
							//If not, add the face to the list and add the points of that face to partPointsPass
							faces.Add(newProps);
							partPointsPass.Add(partFPoints);
						}
					}
				}

				//Reset the list
				partFPoints = new List<Point>();
			}
		}

		//Return the faces
		return faces;
	}
	/// <summary>
	/// Keeps only faces covered by at least one of the seams. hasClosePoints is passed in the same
	/// position where GetFaces passes its plane-cut flag.
	/// </summary>
	private List<Constants.FaceProperties> CheckIfFaceHasArea(List<Constants.FaceProperties> faces, List<WeldSeam> newWeldPoints, bool hasClosePoints)
	{
		//Instantiate the object to return.
		List<Constants.FaceProperties> curFaces = new List<Constants.FaceProperties>();

		//Go through all the faces
		for (int i = 0; i < faces.Count; i++)
		{
			//If the face can contribute at least a side to any of the weld points, add it to the list
			if (PolygonHelper.IsCoveredByGroups(faces[i].facePolygon, newWeldPoints, faces[i].faceNormalVector, hasClosePoints))
			{
				curFaces.Add(faces[i]);
			}
		}

		//Return the faces
		return curFaces;
	}
	//Get all the contour points of a specific weld
	private void GetContourPoint(Polygon currentWeld, List<Constants.FaceProperties> mainPartFaces,
		List<Constants.FaceProperties> currentPartFaces, Part secondaryPart, List<List<Point>> currentFaceSegments,
		ref ContourPath newContours, Part mainPart, bool isMainPart)
	{
		//Select the part to check
		secondaryPart.Select();

		secondaryPart.GetSolid();

		// Sets the surface vectors for the points of one weld polygon. As passed by ProcessWelds,
		// currentPartFaces holds the faces of the weld's main part and give vector1. mainPartFaces
		// holds the faces of the other part and give vector2. offsetZ is used both to shorten each
		// side and to shift it off a face for the free-space tests.
		double offsetZ = 0.6;
		List<List<Point>> faceSegments = PartFacePoints;
		bool hasClosePoints = PolygonHelper.HasClosePoints(newContours.contourPoints);
		// With close points, the tolerance passed to IsSegmentOnFace drops from 1 to 0.6 and the
		// plane-cut face points are used.
		double offsetCorrection = 1;
		if (hasClosePoints)
		{
			offsetCorrection = 0.6;
			faceSegments = PartFacePointsFull;
		}

		// For secondary welds the face points come from the weld's own main part instead of
		// WorkPart.
		if (!isMainPart)
		{
			if (hasClosePoints)
			{
				faceSegments = pelnovel.Intersect.GetPartFacesPoints(mainPart, Solid.SolidCreationTypeEnum.PLANECUTTED);
			}
			else
			{
				faceSegments = pelnovel.Intersect.GetPartFacesPoints(mainPart, Solid.SolidCreationTypeEnum.FITTED);
			}
		}

		//Go through all the sides of the welding polygon
		for (int q = 1; q < currentWeld.Points.Count; q++)
		{
			//If there is any length:
			bool found = false;

			// Side q runs from point q-1 to point q and sets the vectors of point q and of
			// intermittent list q. The first side also sets point 0 and list 0. A polygon with
			// fewer than two points gets no vectors.
			LineSegment currentWeldSegment = new LineSegment(currentWeld.Points[q - 1] as Point,
				currentWeld.Points[q] as Point);

			//Shorten the segment on both ends so that its end points don't touch the neighbouring faces
			Vector normalizedLine = new Vector(currentWeldSegment.Point2 - currentWeldSegment.Point1);
			normalizedLine.Normalize();
			// A side of length 10 becomes 8.8 long after shortening by 0.6 at each end. Sides not
			// longer than Constants.minDistance are kept as they are.
			if (pelnovel.Compare.GT(Distance.PointToPoint(currentWeldSegment.Point1, currentWeldSegment.Point2), Constants.minDistance))
			{
				currentWeldSegment.Point1 += offsetZ * normalizedLine;
				currentWeldSegment.Point2 -= offsetZ * normalizedLine;
			}

			// With exactly one face, vector1 is set up front, so the point keeps at least that
			// vector when no pair is found below.
			if (currentPartFaces.Count == 1)
			{
				Constants.ContourPoint contourPoint = newContours.contourPoints[q];
				contourPoint.surfaceVector1 = new Vector(currentPartFaces[0].faceNormalVector);
				newContours.contourPoints[q] = contourPoint;
				if (newContours.intermittentPoints.Count > q)
				{
					for (int w = 0; w < newContours.intermittentPoints[q].Count; w++)
					{
						Constants.ContourPoint piecePoint = newContours.intermittentPoints[q][w];
						piecePoint.surfaceVector1 = new Vector(currentPartFaces[0].faceNormalVector);
						newContours.intermittentPoints[q][w] = piecePoint;
					}
				}
				if (q == 1)
				{
					Constants.ContourPoint startPoint = newContours.contourPoints[0];
					startPoint.surfaceVector1 = new Vector(currentPartFaces[0].faceNormalVector);
					newContours.contourPoints[0] = startPoint;
					if (newContours.intermittentPoints.Count > 0)
					{
						for (int w = 0; w < newContours.intermittentPoints[0].Count; w++)
						{
							Constants.ContourPoint piecePoint = newContours.intermittentPoints[0][w];
							piecePoint.surfaceVector1 = new Vector(currentPartFaces[0].faceNormalVector);
							newContours.intermittentPoints[0][w] = piecePoint;
						}
					}
				}
			}

			//Get the face we're working with in this iteration
			Constants.FaceProperties partSideFaceAfter;
			// The nearest face and, through partSideFaceAfter, the next one are used only by the
			// fallback below.
			Constants.FaceProperties partSideFace = PolygonHelper.FindNearestFace(currentPartFaces, currentWeldSegment, out partSideFaceAfter);

			bool stop = false;
			//Go through all the normal vectors
			for (int i = 0; i < currentPartFaces.Count; i++)
			{
				Vector currentNormal = currentPartFaces[i].faceNormalVector;

				Polygon belowFacePolygon = new Polygon();
				belowFacePolygon.Points.AddRange(currentPartFaces[i].facePolygon.Points);
				if (PolygonHelper.IsSegmentOnFace(belowFacePolygon, currentWeldSegment, currentNormal, offsetCorrection, hasClosePoints, false))
				{

					//Go through all the surface vectors of the other part
					for (int j = 0; j < mainPartFaces.Count; j++)
					{
						Polygon abovePolygon = new Polygon();
						abovePolygon.Points.AddRange(mainPartFaces[j].facePolygon.Points);
						Vector mainPartNormalVector = mainPartFaces[j].faceNormalVector;

						// A pair whose normals are exactly opposite is not accepted; the vector
						// components are compared as points.
						if ((Point)mainPartNormalVector != (Point)(currentNormal * -1f) &&
							PolygonHelper.IsSegmentOnFace(abovePolygon, currentWeldSegment, mainPartNormalVector, offsetCorrection, hasClosePoints, false))
						{
							//We found the surface vectors we needed
							found = true;

							// found is already set at this point, so a face pair that fails the
							// two free-space tests still skips the fallback below. The segment is
							// shifted off each face along its normal. Each copy must lie outside
							// the sections of that part's faces in the shifted plane.
							Vector offset1 = new Vector(offsetZ * currentNormal);
							LineSegment newIntersect = new LineSegment(currentWeldSegment.Point1 + offset1, currentWeldSegment.Point2 + offset1);
							if (IsSegmentFree(mainPart, faceSegments, belowFacePolygon, offset1, newIntersect))
							{
								Vector offset2 = new Vector(offsetZ * mainPartNormalVector);
								newIntersect = new LineSegment(currentWeldSegment.Point1 + offset2, currentWeldSegment.Point2 + offset2);
								if (IsSegmentFree(secondaryPart, currentFaceSegments, abovePolygon, offset2, newIntersect))
								{
									Constants.ContourPoint contourPoint = newContours.contourPoints[q];
									contourPoint.surfaceVector1 = new Vector(currentNormal);
									contourPoint.surfaceVector2 = new Vector(mainPartNormalVector);
									newContours.contourPoints[q] = contourPoint;
									if (newContours.intermittentPoints.Count > q)
									{
										for (int a = 0; a < newContours.intermittentPoints[q].Count; a++)
										{
											Constants.ContourPoint piecePoint = newContours.intermittentPoints[q][a];
											piecePoint.surfaceVector1 = new Vector(currentNormal);
											piecePoint.surfaceVector2 = new Vector(mainPartNormalVector);
											newContours.intermittentPoints[q][a] = piecePoint;
										}
									}
									if (q == 1)
									{
										contourPoint = newContours.contourPoints[0];
										contourPoint.surfaceVector1 = new Vector(currentNormal);
										contourPoint.surfaceVector2 = new Vector(mainPartNormalVector);
										newContours.contourPoints[0] = contourPoint;
										if (newContours.intermittentPoints.Count > 0)
										{
											for (int a = 0; a < newContours.intermittentPoints[0].Count; a++)
											{
												Constants.ContourPoint piecePoint = newContours.intermittentPoints[0][a];
												piecePoint.surfaceVector1 = new Vector(currentNormal);
												piecePoint.surfaceVector2 = new Vector(mainPartNormalVector);
												newContours.intermittentPoints[0][a] = piecePoint;
											}
										}
									}
									// The first accepted pair wins; stop ends the outer face loop
									// as well.
									stop = true;
									break;
								}
							}
						}
					}
				}

				//Stop loops if found
				if (stop)
				{
					break;
				}
			}

			//If not found, take the nearest face of the part and look for a matching face of the other part:
			if (!found)
			{
				//Get the face normal vector
				Vector normalVector = partSideFace.faceNormalVector;
				Polygon belowFacePolygon = new Polygon();
				belowFacePolygon.Points.AddRange(partSideFace.facePolygon.Points);
				for (int i = 0; i < mainPartFaces.Count; i++)
				{
					Polygon abovePolygon = new Polygon();
					abovePolygon.Points.AddRange(mainPartFaces[i].facePolygon.Points);
					Vector mainPartNormalVector = mainPartFaces[i].faceNormalVector;
					// If a face of the other part opposes the nearest face, the next nearest face
					// is used instead, for this and all later faces of the loop.
					if ((Point)mainPartNormalVector == (Point)(normalVector * -1))
					{
						normalVector = partSideFaceAfter.faceNormalVector;
						belowFacePolygon = new Polygon();
						belowFacePolygon.Points.AddRange(partSideFaceAfter.facePolygon.Points);
					}
					if ((Point)mainPartNormalVector != (Point)(normalVector * -1))
					{
						if (PolygonHelper.IsSegmentOnFace(abovePolygon, currentWeldSegment, mainPartNormalVector, offsetCorrection, hasClosePoints, false))
						{
							Vector offset1 = new Vector(offsetZ * normalVector);
							LineSegment newIntersect = new LineSegment(currentWeldSegment.Point1 + offset1, currentWeldSegment.Point2 + offset1);
							if (IsSegmentFree(mainPart, faceSegments, belowFacePolygon, offset1, newIntersect))
							{
								Vector offset2 = new Vector(offsetZ * mainPartNormalVector);
								newIntersect = new LineSegment(currentWeldSegment.Point1 + offset2, currentWeldSegment.Point2 + offset2);
								if (IsSegmentFree(secondaryPart, currentFaceSegments, abovePolygon, offset2, newIntersect))
								{
									//Set the vectors of all contour points
									Constants.ContourPoint contourPoint = newContours.contourPoints[q];
									contourPoint.surfaceVector1 = new Vector(normalVector);
									contourPoint.surfaceVector2 = new Vector(mainPartNormalVector);
									newContours.contourPoints[q] = contourPoint;
									if (newContours.intermittentPoints.Count > q)
									{
										for (int f = 0; f < newContours.intermittentPoints[q].Count; f++)
										{
											Constants.ContourPoint piecePoint = newContours.intermittentPoints[q][f];
											piecePoint.surfaceVector1 = new Vector(normalVector);
											piecePoint.surfaceVector2 = new Vector(mainPartNormalVector);
											newContours.intermittentPoints[q][f] = piecePoint;
										}
									}
									if (q == 1)
									{
										contourPoint = newContours.contourPoints[0];
										contourPoint.surfaceVector1 = new Vector(normalVector);
										contourPoint.surfaceVector2 = new Vector(mainPartNormalVector);
										newContours.contourPoints[0] = contourPoint;
										if (newContours.intermittentPoints.Count > 0)
										{
											for (int f = 0; f < newContours.intermittentPoints[0].Count; f++)
											{
												Constants.ContourPoint piecePoint = newContours.intermittentPoints[0][f];
												piecePoint.surfaceVector1 = new Vector(normalVector);
												piecePoint.surfaceVector2 = new Vector(mainPartNormalVector);
												newContours.intermittentPoints[0][f] = piecePoint;
											}
										}
									}
									stop = true;
									// Leaves the face loop after the first accepted pair.
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	//Check whether the segment isn't covered by any section of the faces in the plane of the offset face
	private bool IsSegmentFree(Part part, List<List<Point>> faceSegments, Polygon facePolygon, Vector offset, LineSegment segment)
	{
		// True when no section of faceSegments, cut by the plane of the offset face, contains the
		// segment. No intersection at all counts as free. So do sections with fewer than three
		// points after collinear points are removed. The face polygon needs at least two points.
		bool isFree = false;

		Polygon offsetPolygon = PolygonHelper.OffsetPolygon(facePolygon, offset, false);
		LineSegment baseSegment = new LineSegment(new Point(offsetPolygon.Points[0] as Point), new Point(offsetPolygon.Points[1] as Point));
		Point lastPoint = offsetPolygon.Points[offsetPolygon.Points.Count - 1] as Point;
		Point planeAxisXPoint = baseSegment.Point2;
		Point planeOrigin = new Point(baseSegment.Point1);

		//Make the third point of the plane perpendicular to the first side of the polygon
		Vector direction = new Vector(baseSegment.Point2 - baseSegment.Point1);
		double projection = direction.Dot(new Vector(lastPoint - baseSegment.Point1));
		direction.Normalize();
		Vector perpendicular = new Vector(lastPoint - (baseSegment.Point1 + projection * direction));
		perpendicular.Normalize();
		// The third plane point lies 1000 units from the origin; only its direction sets the
		// plane.
		Point planeAxisYPoint = new Point(baseSegment.Point1 + 1000d * perpendicular);

		pelnovel.SetPlane checkPlane = new pelnovel.SetPlane(CurrentModel);
		checkPlane.Add(faceSegments);
		checkPlane.Add(new Point[] { planeOrigin, planeAxisXPoint, planeAxisYPoint, segment.Point2, segment.Point1 });
		checkPlane.Begin(new CoordinateSystem(planeOrigin, new Vector(planeAxisXPoint - planeOrigin), new Vector(planeAxisYPoint - planeOrigin)));

		pelnovel.Intersect.PlaneSolidIntersect intersector = new pelnovel.Intersect.PlaneSolidIntersect(CurrentModel);
		ArrayList intersections = intersector.PlaneIntersectPolygonsWithHoles(faceSegments, planeOrigin, planeAxisXPoint, planeAxisYPoint);

		if (intersections.Count > 0)
		{
			for (int i = 0; i < intersections.Count; i++)
			{
				ArrayList sections = intersections[i] as ArrayList;
				for (int j = 0; j < sections.Count; j++)
				{
					Polygon section = PolygonHelper.CreatePolygon(sections[j] as ArrayList);
					PolygonHelper.RemoveCollinearPoints(ref section);

					if (section.Points.Count > 2) isFree = !PolygonHelper.IsSegmentWithinPolygon(section, segment);
					else isFree = true;

					// The first covering section ends both loops with false.
					if (!isFree) break;
				}

				if (!isFree) break;
			}
		}
		else isFree = true;

		checkPlane.End();

		return isFree;
	}

	private static bool CheckFaceIfCorner(Part mainPart, Model model, Constants.FaceProperties partSideFace, List<List<Point>> partPoints)
	{
		// Returns true when a section of mainPart contains the face and IsIntersectionValid
		// confirms it. The section is taken in the plane of the face, shifted along its normal.
		// GetFaces then drops that face. Only the first group of intersections is examined, and
		// the first section that contains the face decides the result.
		bool isCovered = false;

		mainPart.Select();

		Polygon facePolygon = new Polygon()
		{
			Points = new ArrayList(partSideFace.facePolygon.Points)
		};

		//Project the points
		Polygon remadePolygon = PolygonHelper.OffsetPolygon(facePolygon, partSideFace.faceNormalVector, true);

		LineSegment baseSegment = new LineSegment(new Point(remadePolygon.Points[0] as Point), new Point(remadePolygon.Points[1] as Point));
		Point lastPoint = remadePolygon.Points[remadePolygon.Points.Count - 1] as Point;
		Point checkEnd = baseSegment.Point2;
		mainPart.GetSolid(Solid.SolidCreationTypeEnum.NORMAL);
		Point checkStart = new Point(baseSegment.Point1);

		//Make the third point of the plane perpendicular to the first side of the polygon
		Vector direction = new Vector(baseSegment.Point2 - baseSegment.Point1);
		double projection = direction.Dot(new Vector(lastPoint - baseSegment.Point1));
		direction.Normalize();
		Vector perpendicular = new Vector(lastPoint - (baseSegment.Point1 + projection * direction));
		perpendicular.Normalize();
		Point checkTop = new Point(baseSegment.Point1 + 1000d * perpendicular);

		pelnovel.SetPlane compPlane = new pelnovel.SetPlane(model);
		compPlane.Add(new Point[] { checkStart, checkEnd, checkTop });
		compPlane.Add(partPoints);
		compPlane.Add(new ModelObject[] { mainPart });
		compPlane.Add(remadePolygon.Points);
		compPlane.Begin(new CoordinateSystem(checkStart, new Vector(checkEnd - checkStart), new Vector(checkTop - checkStart)));

		//Go through all the sections of the main part in the plane of the face and check whether any of them covers the face
		pelnovel.Intersect.PlaneSolidIntersect intersector = new pelnovel.Intersect.PlaneSolidIntersect(model);
		ArrayList intersections = intersector.PlaneIntersectPolygonsWithHoles(partPoints, checkStart, checkEnd, checkTop);

		if (intersections.Count > 0)
		{
			ArrayList sections = intersections[0] as ArrayList;
			for (int q = 0; q < sections.Count; q++)
			{
				Polygon sectionPolygon = PolygonHelper.CreatePolygon(sections[q] as ArrayList);
				PolygonHelper.RemoveCollinearPoints(ref sectionPolygon);

				// Sections with fewer than three points after removing collinear points are
				// skipped.
				if (sectionPolygon.Points.Count >= 3)
				{
					isCovered = PolygonHelper.IsPolygonInside(sectionPolygon, remadePolygon, true);

					if (isCovered)
					{
						//Check if the results are not valid (found in multiple times)
						isCovered = PolygonHelper.IsIntersectionValid(sectionPolygon, remadePolygon, true);
						break;
					}
				}
			}
		}

		compPlane.End();

		return isCovered;
	}
}
