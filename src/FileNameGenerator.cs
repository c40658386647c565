/*
 * Builds an export file name for one Tekla part from a mask string made of semicolon-separated
 * segments, each holding a field kind, a text or property name, and a length field.
 * GetExportFileName walks the segments in order and resolves each segment's maximum length through
 * FileNameForm.cLength. It then asks GetPropertyValueString for the segment's text, which comes
 * from the part, the project info on MainDialog.model, the clock, or the stored counter. Each
 * piece has '/' removed and is cut to its length before the pieces are concatenated.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Text;
using Tekla.Structures.Model;

namespace CS_GARVEFEN_Export_GALSANEX
{
    public class FileNameGenerator
    {
        /// <summary>
        /// The three fields are set once by the constructor and read by GetExportFileName; the
        /// counter is written into the name unchanged whenever the counter field kind appears in
        /// the mask.
        /// </summary>
        private Part part = null;
        private string fileNameMaskPartsString = String.Empty;
        private int counter = 0;

        public FileNameGenerator(Part part, string fileNameMaskPartsString, int counter)
        {
            this.part = part;
            this.fileNameMaskPartsString = fileNameMaskPartsString;
            this.counter = counter;
        }

        /// <summary>
        /// Returns the first run of digits, or an empty string when there is none; for "L12x3" the
        /// result is "12".
        /// </summary>
        public static string ExtractNumber(string subjectString)
        {
            return Regex.Match(subjectString, @"\d+").Value;
        }

        /// <summary>
        /// Looks the name up in the string, then the integer, then the double user properties of
        /// the project, so a name present in several tables takes the string value; returns an
        /// empty string when no table has it.
        /// </summary>
        private string GetProjectInfoData(string property, ProjectInfo projInfo)
        {
            Hashtable[] htArr = new Hashtable[3];
            htArr[0] = new Hashtable();
            htArr[1] = new Hashtable();
            htArr[2] = new Hashtable();
            projInfo.GetStringUserProperties(ref htArr[0]);
            projInfo.GetIntegerUserProperties(ref htArr[1]);
            projInfo.GetDoubleUserProperties(ref htArr[2]);
            if (htArr[0].ContainsKey(property))
                return (string)htArr[0][property];
            if (htArr[1].ContainsKey(property))
                return htArr[1][property].ToString();
            if (htArr[2].ContainsKey(property))
                return htArr[2][property].ToString();
            return "";
        }

        /// <summary>
        /// The property argument carries the segment's second field, used as a report property
        /// name, a project user property name or literal text depending on fileNamePart; a field
        /// kind not listed below leaves the text empty.
        /// </summary>
        private string GetPropertyValueString(Part part, string fileNamePart, string property, int length)
        {
            string txt = String.Empty;
            switch (fileNamePart)
            {
                case Constants.FILE_NAME_PARTS_projectname:
                        txt = MainDialog.model.GetProjectInfo().Name;
                    break;

                case Constants.FILE_NAME_PARTS_part_name:
                        part.GetReportProperty(Constants.FILE_NAME_PARTS_part_name, ref txt);
                    break;

                case Constants.FILE_NAME_PARTS_part_position_number:
                        int pos = 0;
                        part.GetReportProperty(Constants.FILE_NAME_PARTS_part_position_number, ref pos);
                        txt = pos.ToString();
                    break;

                case Constants.FILE_NAME_PARTS_counter:
                        txt = counter.ToString();
                    break;

                case Constants.FILE_NAME_PARTS_datum:
                        // The constant that selects this case is also passed as the date format
                        // string.
                        txt = DateTime.Now.ToString(Constants.FILE_NAME_PARTS_datum, CultureInfo.InvariantCulture);
                    break;

                case Constants.FILE_NAME_PARTS_part_design_drawing:
                    part.GetReportProperty(property, ref txt);
                    break;

                case Constants.FILE_NAME_PARTS_user_proporty:
                    txt = GetProjectInfoData(property, MainDialog.model.GetProjectInfo());
                    break;

                case Constants.FILE_NAME_PARTS_part_proporty:
                    {
                        // The same one-name list is passed as the string, double and integer name
                        // lists, so the property is fetched whatever its type.
                        ArrayList propertyNames = new ArrayList();
                        Hashtable props = new Hashtable();
                        props.Clear();
                        propertyNames.Add(property);

                        part.GetAllReportProperties(propertyNames, propertyNames, propertyNames, ref props);

                        // When the part has no such property the table stays empty and the text
                        // remains empty.
                        if (props.Count > 0)
                        {
                            if (props[property].GetType() == typeof(double))
                            {
                                // Doubles are rounded to Constants.precision decimals and printed
                                // with the invariant culture, so the decimal separator is a dot.
                                txt = Math.Round((double)props[property], Constants.precision).ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                txt = props[property].ToString();
                            }
                        }
                    }
                    break;

                case Constants.FILE_NAME_PARTS_project_number:
                        txt = MainDialog.model.GetProjectInfo().ProjectNumber;
                    break;

                case Constants.FILE_NAME_PARTS_reference_name:
                        part.GetReportProperty(Constants.FILE_NAME_PARTS_reference_name, ref txt);
                    break;

                case Constants.FILE_NAME_PARTS_pos_of_identical_pos:
                        int pos1 = 0;
                        part.GetReportProperty(Constants.FILE_NAME_PARTS_pos_of_identical_pos, ref pos1);
                        txt = pos1.ToString();
                    break;

                case Constants.FILE_NAME_PARTS_guid:
                        txt = part.Identifier.ID.ToString();
                    break;

                case Constants.FILE_NAME_PARTS_Hour:
                        txt = DateTime.Now.ToString("HH", CultureInfo.InvariantCulture);
                    break;

                case Constants.FILE_NAME_PARTS_Minute:
                        txt = DateTime.Now.ToString("mm", CultureInfo.InvariantCulture);
                    break;

                case Constants.FILE_NAME_PARTS_own_text:
                        txt = property;
                    break;

                case Constants.FILE_NAME_PARTS_alblPath:
                        txt = @"\";
                    break;

                case Constants.FILE_NAME_PARTS_alblProcessedPath:
                        txt = Path.DirectorySeparatorChar + Constants.PROCESSED_FOLDER + Path.DirectorySeparatorChar;
                    break;

                default:
                    break;
            }

            // Slashes are stripped before the length check, so "AB/CD" with length 3 becomes
            // "ABCD" and then "ABC".
            txt = txt.Replace("/", "");
            // The loop runs at most once: text longer than length is cut to its first length
            // characters, and shorter text falls through unchanged.
            while (true)
            {
                if (txt.Length <= length)
                    break;
                else
                    return txt.Substring(0, length);
            }
            return txt;
        }

        public string GetExportFileName()
        {
            StringBuilder fileNameStringBuilder = new StringBuilder();
            fileNameStringBuilder.Clear();

            if (!String.IsNullOrEmpty(fileNameMaskPartsString))
            {
                // Segments are handled in mask order and their texts are appended directly with no
                // separator; each segment must split into at least three comma fields, or the
                // indexing below throws.
                foreach (string fileNameMaskPart in fileNameMaskPartsString.Split(new char[] { ';' }).ToList())
                {
                    var parts = fileNameMaskPart.Split(new char[] { ',' }).ToList();
                    {
                        // A field equal to the unused marker is treated as empty.
                        var fileNamePart = parts[0].Equals(Constants.FILE_NAME_PARTS_unused) ? String.Empty
                                                                                             : parts[0];

                        string customText = parts[1].Equals(Constants.FILE_NAME_PARTS_unused) ? String.Empty
                                                                                                : parts[1];

                        int maxLength = 0;
                        // Int16.MaxValue (32767) acts as no limit; it is used when the length
                        // field is unused, holds no digits, or points to a cLength entry with no
                        // digits.
                        if (parts[2].Equals(Constants.FILE_NAME_PARTS_unused))
                        {
                            maxLength = Int16.MaxValue;
                        }
                        else
                        {
                            var lengthIndex = ExtractNumber(parts[2]);
                            if (String.IsNullOrEmpty(lengthIndex))
                            {
                                maxLength = Int16.MaxValue;
                            }
                            else
                            {
                                // The digits of the length field are an index into
                                // FileNameForm.cLength, and the digits in that entry are the
                                // limit; for example "2" selects cLength[2], and if that entry
                                // reads "8 chars" the limit is 8.
                                maxLength = String.IsNullOrEmpty(ExtractNumber(FileNameForm.cLength[Int32.Parse(lengthIndex)])) ? Int16.MaxValue : Int32.Parse(ExtractNumber(FileNameForm.cLength[Int32.Parse(lengthIndex)]));
                            }
                        }

                        var propertyValue = GetPropertyValueString(part, fileNamePart, customText, maxLength);
                        fileNameStringBuilder.Append(propertyValue);
                    }
                }
            }
            return fileNameStringBuilder.ToString();
        }
    }
}
