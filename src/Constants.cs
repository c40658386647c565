/*
 * Holds the shared settings and data shapes of the GARVEFEN XML export. These are the id counters
 * and prefixes, the export, NC template and extension names, the fixed values and XSD schema of
 * the XML, and the keys of the file-name parts, along with small structs that carry attributes,
 * faces, contour points and arc polygons between the geometry code. All members are static, so the
 * two counters are state for the whole process and keep their values between exports unless code
 * resets them. PolygonHelper reads minDistance, ListBoxItems and AttributeType and fills
 * AttributeProperties and ArcPolygon, while ContourPath builds ContourPoint values from weld
 * polygons.
 */
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace CS_GARVEFEN_Export_GALSANEX
{
    public static class Constants
    {
        // counters of the ids written to the XML, the counter replaces the tail of the id string
        public static int partCounter = 0;
        public static int seamCounter = 0;
        public static readonly string partIDstring = "P0000";
        public static readonly string seamIDstring = "S0000";
        public static readonly string seamName = "SEAM";

        // export folder and file in the model folder
        public static readonly string defaultFolderName = "GARVEFEN_Export";
        public static readonly string defaultFileName = "GARVEFEN_Export.xml";
        /// <summary>
        /// Static field initializers run in textual order, so this line must stay below the two
        /// names it joins; placed above them it would pass nulls to Path.Combine. On Windows the
        /// result is the relative path GARVEFEN_Export\GARVEFEN_Export.xml.
        /// </summary>
        public static readonly string defaultFullName = System.IO.Path.Combine(defaultFolderName, defaultFileName);
        public static readonly string PROCESSED_FOLDER = "Processed";

        // NC files: the settings file written to the attributes folder of the model
        public static readonly string attributesFolderName = "attributes";
        public static readonly string templateName = "garvefen_export";
        /// <summary>
        /// This depends on declaration order as well: moved above templateName, the concatenation
        /// would see null and yield just ".nc_dstv".
        /// </summary>
        public static readonly string templateStandardName = templateName + ".nc_dstv";
        public static readonly string ncfsStandard = "FILE_EXTENSION nc";
        public static readonly string ncExtension = ".nc";
        public static readonly string nc1Extension = ".nc1";
        /// <summary>
        /// These are the nine characters that Windows does not allow in file names, with both slash
        /// forms included.
        /// </summary>
        public static readonly char[] partPositionSeparators = new char[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|' };
        public static readonly bool caseSensitiveFileName = false;

        /// <summary>
        /// The members get the implicit values 0, 1 and 2 in declaration order, so reordering them
        /// changes their numeric values.
        /// </summary>
        public enum eventTypes
        {
            INFO,
            WARNING,
            ERROR
        }

        // values written to the XML
        public static readonly string[] SeamType = new string[] { "seam" };
        /// <summary>
        /// A readonly array fixes only the reference, so its single element can still be
        /// overwritten at run time.
        /// </summary>
        public static readonly string[] PartDataType = new string[] { "DSTV" };
        public static readonly string leadType = "lead";
        public static readonly string attchType = "attachment";
        /// <summary>
        /// The schema requires a represent attribute on every middleLineSegment element.
        /// </summary>
        public static readonly string represent = "middleLine";
        public static readonly string dataType = "DSTV";
        public static readonly int precision = 2;
        /// <summary>
        /// HasClosePoints flags neighbouring contour points nearer than this. ShortenSegment keeps
        /// segments of length 2.0 or less whole and trims 0.6 from each end of longer ones, so a
        /// segment of length 10 becomes the part from 0.6 to 9.4.
        /// </summary>
        public static readonly double minDistance = 2.0;

        // parts of the export file name: the names of the buttons of FileNameForm
        public const string FILE_NAME_PARTS_unused = "null";
        /// <summary>
        /// Values declared const are copied into the code that uses them at compile time, so
        /// another assembly sees a changed value only after it is rebuilt.
        /// </summary>
        public const string FILE_NAME_PARTS_projectname = "PROJECT_NAME";
        public const string FILE_NAME_PARTS_project_number = "PROJECT_NUMBER";
        public const string FILE_NAME_PARTS_part_name = "NAME";
        public const string FILE_NAME_PARTS_part_position_number = "PART_NUMBER";
        public const string FILE_NAME_PARTS_pos_of_identical_pos = "PART_SERIAL_NUMBER";
        public const string FILE_NAME_PARTS_reference_name = "PART_POS";
        public const string FILE_NAME_PARTS_guid = "GUID";
        /// <summary>
        /// This value is a .NET custom date format string that gives eight digits: a four-digit
        /// year, then month, then day.
        /// </summary>
        public const string FILE_NAME_PARTS_datum = "yyyyMMdd";
        public const string FILE_NAME_PARTS_Hour = "HOUR";
        public const string FILE_NAME_PARTS_Minute = "MINUTE";
        public const string FILE_NAME_PARTS_counter = "COUNTER";
        public const string FILE_NAME_PARTS_user_proporty = "PROJECT_ATTRIBUTE";
        public const string FILE_NAME_PARTS_own_text = "OWN_TEXT";
        public const string FILE_NAME_PARTS_part_proporty = "TEMPLATE_ATTRIBUTE";
        public const string FILE_NAME_PARTS_part_design_drawing = "PART_ATTRIBUTE";
        public const string FILE_NAME_PARTS_alblPath = "PATH";
        public const string FILE_NAME_PARTS_alblProcessedPath = "PROCESSED_PATH";

        // the schema of the exported XML file
        public static readonly string xsdMarkup = @"<?xml version='1.0' encoding='utf-8'?>
<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>
  <xs:complexType name='coordinates'>
    <xs:attribute name='x' type='xs:double' use='required'/>
    <xs:attribute name='y' type='xs:double' use='required'/>
    <xs:attribute name='z' type='xs:double' use='required'/>
  </xs:complexType>
  <xs:complexType name='surfaceVector'>
    <xs:complexContent>
      <xs:extension base='coordinates'>
        <xs:attribute name='partID' type='xs:string' use='required'/>
      </xs:extension>
    </xs:complexContent>
  </xs:complexType>
  <xs:complexType name='attribute'>
    <xs:attribute name='name' type='xs:string' use='required'/>
    <xs:attribute name='value' type='xs:string' use='required'/>
  </xs:complexType>
  <xs:element name='cs_garvefen_stratis'>
    <xs:complexType>
      <xs:sequence>
        <xs:element name='common'>
          <xs:complexType>
            <xs:choice minOccurs='0' maxOccurs='unbounded'>
              <xs:element name='STRING' type='attribute'/>
              <xs:element name='DOUBLE' type='attribute'/>
              <xs:element name='INT' type='attribute'/>
            </xs:choice>
            <xs:attribute name='projectNumber' type='xs:string' use='required'/>
            <xs:attribute name='name' type='xs:string' use='required'/>
          </xs:complexType>
        </xs:element>
        <xs:element name='member'>
          <xs:complexType>
            <xs:sequence>
              <xs:element name='middleLineSegment' maxOccurs='unbounded'>
                <xs:complexType>
                  <xs:sequence>
                    <xs:element name='identification'>
                      <xs:complexType>
                        <xs:sequence>
                          <xs:element name='localisation' type='coordinates'/>
                          <xs:element name='globalisation' type='coordinates'/>
                          <xs:element name='orientation' type='coordinates'/>
                        </xs:sequence>
                      </xs:complexType>
                    </xs:element>
                    <xs:element name='profile'>
                      <xs:complexType>
                        <xs:attribute name='ncFile' type='xs:string' use='required'/>
                        <xs:attribute name='intervalType' type='xs:string' use='required'/>
                      </xs:complexType>
                    </xs:element>
                  </xs:sequence>
                  <xs:attribute name='name' type='xs:string' use='required'/>
                  <xs:attribute name='represent' type='xs:string' use='required'/>
                  <xs:attribute name='type' type='xs:string' use='required'/>
                  <xs:attribute name='id' type='xs:string' use='required'/>
                </xs:complexType>
              </xs:element>
            </xs:sequence>
          </xs:complexType>
        </xs:element>
        <xs:element name='partDefinitions'>
          <xs:complexType>
            <xs:sequence>
              <xs:element name='partDefinition'>
                <xs:complexType>
                  <xs:sequence>
                    <xs:element name='contourSection' minOccurs='0' maxOccurs='unbounded'>
                      <xs:complexType>
                        <xs:sequence>
                          <xs:element name='contour' minOccurs='0' maxOccurs='unbounded'>
                            <xs:complexType>
                              <xs:sequence>
                                <xs:element name='point' minOccurs='0' maxOccurs='unbounded'>
                                  <xs:complexType>
                                    <xs:complexContent>
                                      <xs:extension base='coordinates'>
                                        <xs:sequence>
                                          <xs:element name='surfaceVector' type='surfaceVector' minOccurs='2' maxOccurs='2'/>
                                        </xs:sequence>
                                      </xs:extension>
                                    </xs:complexContent>
                                  </xs:complexType>
                                </xs:element>
                              </xs:sequence>
                            </xs:complexType>
                          </xs:element>
                        </xs:sequence>
                        <xs:attribute name='name' type='xs:string' use='required'/>
                        <xs:attribute name='id' type='xs:string' use='required'/>
                        <xs:attribute name='depth' type='xs:double' use='required'/>
                        <xs:attribute name='type' type='xs:string' use='required'/>
                      </xs:complexType>
                    </xs:element>
                  </xs:sequence>
                </xs:complexType>
              </xs:element>
            </xs:sequence>
          </xs:complexType>
        </xs:element>
      </xs:sequence>
    </xs:complexType>
  </xs:element>
</xs:schema>";

        // the attribute list of the seam name: report properties of the part, but
        // 7-10 distances, 11/14/23 user-defined attributes (part, assembly, project),
        // 12/15 template attributes (part, assembly) and 24 a fixed attribute
        public static readonly string[] ListBoxItems = new string[]
        {
            "NAME", "PROFILE", "MATERIAL", "FINISH", "CLASS", "PART_POS", "ASSEMBLY_POS",
            "LENGTH", "WIDTH", "HEIGHT", "WEIGHT",
            "PART_UDA", "PART_TEMPLATE", "PART_PREFIX", "ASSEMBLY_UDA", "ASSEMBLY_TEMPLATE",
            "ASSEMBLY_PREFIX", "GUID", "ID", "PROJECT.NAME", "PROJECT.NUMBER", "ASSEMBLY.NAME", "PHASE",
            "PROJECT_UDA", "ATTRIBUTE"
        };

        /// <summary>
        /// The names match the STRING, DOUBLE and INT elements that the schema allows under common.
        /// ReadProperty tries the types in the order string, int, double, which differs from these
        /// numeric values.
        /// </summary>
        public enum AttributeType
        {
            STRING = 0,
            DOUBLE = 1,
            INT = 2
        }

        /// <summary>
        /// Because this is a struct, assigning it copies it, which is why ReadProperty and
        /// ReadProjectProperty take it by ref to fill it in. Numeric values are stored as text
        /// formatted with the invariant culture.
        /// </summary>
        public struct AttributeProperties
        {
            public string name;
            public string value;
            public AttributeType type;
        }

        /// <summary>
        /// The normal need not have unit length, because the helpers normalize it. A polygon with
        /// fewer than three points makes IsSegmentOnFace return false and GetDistanceToFace return
        /// double.MaxValue.
        /// </summary>
        public struct FaceProperties
        {
            public Vector faceNormalVector;
            public Polygon facePolygon;
        }

        /// <summary>
        /// ContourPath sets point, partID1 (main part label) and partID2 (secondary part label) and
        /// leaves both surface vectors unset. The schema pairs two surfaceVector elements, each
        /// with a partID, with every contour point.
        /// </summary>
        public struct ContourPoint
        {
            public Point point;
            public Vector surfaceVector1;
            public Vector surfaceVector2;
            public string partID1;
            public string partID2;
        }

        /// <summary>
        /// BuildArcPolygonFromShortEdges puts the same points into both polygon and
        /// polygonWithoutArc as two separate Polygon objects. AlignArcPolygons prefers
        /// polygonWithoutArc when it has more than two points.
        /// </summary>
        public struct ArcPolygon
        {
            public Polygon polygon;
            /// <summary>
            /// This list runs parallel to arcPointIndex and holds a signed radius. For example, a
            /// quarter circle drawn as four short edges turns 22.5 degrees at each of its three
            /// inner corners, giving 67.5 degrees in total. That is scaled by 4/3 to 90 degrees, so
            /// a chord of 14.14 gives a radius of 14.14 / (2 sin 45°) = 10.
            /// </summary>
            public List<double> arcPointList;
            /// <summary>
            /// Each entry is the position in polygon of the first point of an arc run; the rest of
            /// the run is removed from the polygon.
            /// </summary>
            public List<int> arcPointIndex;
            /// <summary>
            /// CheckBoltAlignment compares only the X and Y of these keys with the part's hole
            /// centres and does not read the values.
            /// </summary>
            public Dictionary<Point, double> bolts;
            public Polygon polygonWithoutArc;
        }
    }
}
