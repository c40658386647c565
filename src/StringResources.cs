/*
 * Maps integer ids to the fixed texts the program uses: form and control names, captions,
 * attribute and property names, format strings, file patterns, NC file keywords and XML names. The
 * table is built once, when the class is first used, and GetString looks a text up by its id. An
 * id carries no meaning of its own, so callers must use the exact id of the entry they want.
 * Several ids hold equal text, and editing one of those entries leaves the others unchanged. The
 * table also holds the verbatim regular expression \d+, which matches a run of digits such as the
 * 12 in Length 12, and the .NET date format yyyyMMdd, which gives a four-digit year followed by a
 * two-digit month and day with no separators.
 */
using System;
using System.Collections.Generic;
using System.IO;

// the string table of the application
internal static class StringResources
{
    /// <summary>
    /// Each key may appear only once. A repeated key makes the collection initializer throw
    /// ArgumentException, which surfaces as TypeInitializationException the first time any member
    /// of the class is used. Two entries are computed when the table is built: the line break comes
    /// from Environment.NewLine and the folder separator from Path.DirectorySeparatorChar, so both
    /// follow the running platform. The entries holding {0}, {1} and {2} are composite format
    /// strings: txtFileNamePart{0} with 3 gives txtFileNamePart3, {0}({1}) with Name and 2 gives
    /// Name(2), and {0},{1},{2}; with a, b and c gives a,b,c;.
    /// </summary>
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        // program, licence, help, language file
        { 1142, "GARVEFEN Export GALSANEX" }, { 3328, "GARVEFEN_Export_GALSANEX" }, { 13919, "1.0" },
        { 3196, "https://www.example.com/help/garvefen-export-galsanex" }, { 3498, "GARVEFEN_Export_GALSANEX.txt" },
        { 3190, "No connection to a Tekla Structures model." }, { 3515, "Error" },

        // MainDialog control names
        { 1149, "MainDialog" }, { 2628, "saveLoad" }, { 2686, "btnClose" }, { 2668, "tabPageAbout" }, { 2967, "lblVersion" },
        { 2948, "lblVersionTitle" }, { 13263, "lblProgram" }, { 13288, "pictureBoxLogo" }, { 2993, "tabControl" },
        { 2981, "tabPageExport" }, { 13252, "lblSeamName" }, { 2924, "textBox0" }, { 2882, "textBox1" }, { 2896, "textBox2" },
        { 2854, "textBox3" }, { 2868, "textBox4" }, { 2826, "textBox5" }, { 2840, "textBox6" }, { 2205, "btnDown" },
        { 2186, "btnUp" }, { 2231, "btnDel" }, { 2264, "btnAdd" }, { 2247, "listbDefined" }, { 2289, "listb_avail" },
        { 2272, "lblDefined" }, { 2055, "lblAvailable" }, { 1745, "btnFileName" }, { 1780, "lblFilename" }, { 1567, "textBox10" },
        { 1555, "btnSelect" }, { 1540, "labelF" }, { 1588, "labelP" }, { 1608, "tabPageSettings" }, { 1965, "comboBox1" },
        { 2015, "lblOutput" }, { 2037, "lblPlateNC" }, { 1821, "btnSelectPlatePath" }, { 1851, "txtNCExtPlate" },
        { 1826, "lblPlateExt" }, { 1914, "txtPlatePath" }, { 1890, "lblPlatePath" }, { 1156, "lblProfileNC" },
        { 1198, "btnSelectPath" }, { 1216, "txtNCExtProf" }, { 1253, "lblProfileExt" }, { 1043, "txtProfilePath" },
        { 1077, "lblProfilePath" }, { 1074, "lblErrorMessage" }, { 1060, "progressBarExport" }, { 1115, "btnStart" },

        // the file name mask boxes: the attribute name is the control name
        { 3348, "txtFileNamePart{0}" },
        { 2081, "txtFileNamePart0" }, { 2132, "txtFileNamePart0" }, { 2123, "txtFileNamePart1" }, { 2169, "txtFileNamePart1" },
        { 2159, "txtFileNamePart2" }, { 2461, "txtFileNamePart2" }, { 2451, "txtFileNamePart3" }, { 2433, "txtFileNamePart3" },
        { 2487, "txtFileNamePart4" }, { 2469, "txtFileNamePart4" }, { 2523, "txtFileNamePart5" }, { 2505, "txtFileNamePart5" },
        { 2559, "txtFileNamePart6" }, { 2546, "txtFileNamePart6" }, { 2529, "txtFileNamePart7" }, { 2324, "txtFileNamePart7" },
        { 2315, "txtFileNamePart8" }, { 2366, "txtFileNamePart8" }, { 2349, "txtFileNamePart9" }, { 2336, "txtFileNamePart9" },
        { 2391, "txtFileNamePart10" }, { 2378, "txtFileNamePart10" }, { 2425, "txtFileNamePart11" }, { 2412, "txtFileNamePart11" },
        { 2403, "txtFileNamePart12" }, { 1686, "txtFileNamePart12" }, { 1669, "txtFileNamePart13" }, { 1720, "txtFileNamePart13" },
        { 1711, "txtFileNamePart14" }, { 1698, "txtFileNamePart14" },

        // attribute names, attribute types and bind properties
        { 2935, "seamName0" }, { 2885, "seamName1" }, { 2907, "seamName2" }, { 2857, "seamName3" }, { 2879, "seamName4" },
        { 2829, "seamName5" }, { 3050, "seamName6" }, { 1770, "exportPath" }, { 3529, "fileNameMask" }, { 1638, "outputMode" },
        { 1802, "plateExtension" }, { 1863, "platePath" }, { 1233, "profileExtension" }, { 1250, "profilePath" },
        { 3043, "String" }, { 1940, "Integer" }, { 16310, "Text" }, { 1932, "SelectedIndex" },

        // MainDialog captions
        { 12743, "Cancel" }, { 12759, "OK" }, { 12308, "..." }, { 2658, "About" }, { 3004, "Version:" }, { 3695, "Program" },
        { 3030, "Export" }, { 3071, "Seam name:" }, { 2192, "Down" }, { 2239, "Up" }, { 2212, "Delete" }, { 2252, "Add" },
        { 2072, "Defined attributes:" }, { 2111, "Available attributes:" }, { 1734, "File name" }, { 3578, "Export file:" },
        { 3712, "File name mask" }, { 1570, "" }, { 1656, "Settings" }, { 1922, "Use existing NC folders" },
        { 1978, "Create NC files" }, { 1998, "Output mode:" }, { 2034, "Plate NC files" }, { 1213, "Profile NC files" },
        { 1883, "Extension:" }, { 1179, "Folder:" }, { 2797, "Ready" }, { 1097, "Start" },

        // resource keys
        { 13172, "$this.Icon" }, { 13309, "pictureBoxLogo.Image" },

        // keys of the language file
        { 3557, "albl_Export_folder" }, { 3365, "albl_Exporting" }, { 3416, "albl_No_NC_folder" }, { 2706, "albl_Export_failed" },
        { 2746, "albl_No_welds" }, { 2778, "albl_Part_ID" }, { 2756, "albl_Nothing_selected" }, { 2791, "albl_User_defined_attribute" },
        { 599, "albl_Part_name" }, { 952, "albl_Error" },

        // message parts
        { 2782, ": " }, { 641, ", " }, { 579, ", " }, { 602, " (" }, { 636, ")" }, { 15528, Environment.NewLine },

        // seam name list: list separator and field separator
        { 3194, "|" }, { 15589, ";" },

        // FileNameForm names, captions and formats
        { 3929, "FileNameForm" }, { 4527, "Export file name" }, { 4531, "GARVEFEN Export GALSANEX - {0}" },
        { 3730, "groupBoxProjectProperties" }, { 3756, "flowLayoutPanelProjectProperties" }, { 3805, "DialogOKButton" },
        { 3803, "CancelButton" }, { 3819, "flowLayoutPanelSelectedProperties" }, { 3849, "groupBoxSelectedProperties" },
        { 3895, "groupBoxPreview" }, { 4040, "flowLayoutPanel1" }, { 3613, "panel1" }, { 3610, "panel2" }, { 3603, "panel3" },
        { 3592, "panel4" }, { 3585, "panel5" }, { 3634, "panel6" }, { 3677, "panel7" }, { 3656, "panel8" }, { 3703, "panel9" },
        { 3681, "panel10" }, { 3987, "panel11" }, { 4024, "panel12" }, { 4016, "panel13" }, { 4002, "panel14" },
        { 13097, "panel15" }, { 13094, "panel16" }, { 4081, "panel17" }, { 4067, "panel18" },
        { 3840, "Properties" }, { 3881, "Fixed" },
        { 4175, "{0},{1},{2};" }, { 4176, "null" }, { 4462, "{0}{1}" }, { 4454, "btn" }, { 4450, "cb" }, { 3732, "Text" },
        { 3743, "Length" }, { 4546, "panelPreview" }, { 4471, "{0}({1})" }, { 4604, @"\d+" },
        { 3916, "Length 1" }, { 3912, "Length 2" }, { 3908, "Length 3" }, { 3904, "Length 4" }, { 3964, "Length 5" },
        { 3960, "Length 6" }, { 3956, "Length 7" }, { 3952, "Length 8" }, { 3948, "Length 9" }, { 3944, "Length 10" },
        { 3943, "Length 11" }, { 3938, "Length 12" }, { 3225, "Length 13" },

        // file name parts: the button names are the Constants.FILE_NAME_PARTS_* values
        { 4355, "PROJECT_NAME" }, { 3839, "Project name" }, { 4600, "PROJECT_NUMBER" }, { 3789, "Project number" },
        { 4402, "NAME" }, { 11853, "Name" }, { 4585, "PART_NUMBER" }, { 11898, "Position" },
        { 4386, "PART_SERIAL_NUMBER" }, { 3641, "Serial number" }, { 4377, "PART_POS" }, { 3626, "Reference" },
        { 4437, "GUID" }, { 3669, "ID" }, { 4374, "yyyyMMdd" }, { 3648, "Date" }, { 4427, "button10" },
        { 4363, "HOUR" }, { 3993, "Hour" }, { 4419, "MINUTE" }, { 3979, "Minute" },
        { 4162, "PROJECT_ATTRIBUTE" }, { 11482, "Project attribute" }, { 4208, "OWN_TEXT" }, { 4008, "Own text" },
        { 4200, "TEMPLATE_ATTRIBUTE" }, { 4058, "Template attribute" }, { 4508, "PART_ATTRIBUTE" }, { 12228, "Part attribute" },
        { 4493, "PATH" }, { 4095, "Path" }, { 4485, "PROCESSED_PATH" }, { 4078, "Processed" },
        { 4540, "COUNTER" }, { 3864, "Counter" },

        // paths and files
        { 3333, ".xml" }, { 11807, ".nc1" }, { 13929, Path.DirectorySeparatorChar.ToString() }, { 13931, "." }, { 13906, " " },
        { 4549, "{0}{1}" }, { 934, "*" }, { 928, "?" }, { 930, "\"" }, { 15512, "<" }, { 12336, ">" }, { 988, "|" }, { 4245, "\t" },
        { 2577, "*.nc1" }, { 2572, "*.nc" }, { 2570, "*profile*" }, { 2619, "*Profile*" }, { 2599, "*plate*" }, { 2650, "*Plate*" },

        // NC files: report properties, settings, file name patterns, DSTV keywords
        { 4664, "ASSEMBLY_POS" }, { 4681, "PART_POS" }, { 4655, "standard" }, { 4697, "standard" },
        { 4672, "_*" }, { 4733, ".nc" }, { 4731, ".NC1" }, { 4721, ".NC" },
        { 4713, "B" }, { 4715, "," }, { 4709, "AK" }, { 4704, "BO" }, { 5023, "SC" }, { 15542, "v" }, { 4710, "o" }, { 5021, "u" },

        // XML names
        { 1377, "partDefinition" }, { 716, "id" }, { 767, "orientation" }, { 760, "ncFile" }, { 541, "type" },

        // welds
        { 5016, "SEAM_NAME" }, { 16037, "unknown" }
    };

    /// <summary>
    /// Returns the stored text exactly as written in the table, with no trimming, formatting or
    /// localization. Format strings come back with their placeholders still in them, so the caller
    /// must fill those placeholders itself.
    /// </summary>
    public static string GetString(int id)
    {
        // An id that is not in the table throws KeyNotFoundException and there is no fallback
        // text, so a new id must be added to the table before any code asks for it.
        return strings[id];
    }
}
