/*
 * Turns a user-entered export path into a full file path, resolving it against the model folder
 * when it is empty, has no folder, or starts with a backslash. GetFullPath first runs
 * CheckWrongCharsInPath, which removes a set of resource-defined substrings and substitutes the
 * default file name when nothing usable is left.
 */
using System;
using System.IO;
using Tekla.Structures.Model;
namespace CS_GARVEFEN_Export_GALSANEX
{
    public static class FileTool
    {
        public static string GetFullPath(string exportPath, Model model)
        {
            string fullPath = string.Empty;
            // An empty entry goes straight to the default full name under the model path and skips
            // the character clean-up.
            if (exportPath == string.Empty)
            {
                fullPath = Path.Combine(model.GetInfo().ModelPath, Constants.defaultFullName);
            }
            else
            {
                CheckWrongCharsInPath(ref exportPath);
                string directory = Path.GetDirectoryName(exportPath);
                // A name with no folder, or only a root backslash, goes into the default folder
                // under the model path. Leading backslashes are removed first because Path.Combine
                // discards the earlier parts when a later part is rooted.
                if (directory == string.Empty || directory == @"\")
                {
                    while (exportPath.StartsWith(@"\"))
                    {
                        exportPath = exportPath.Substring(1);
                    }
                    fullPath = Path.Combine(model.GetInfo().ModelPath, Constants.defaultFolderName, exportPath);
                }
                else if (exportPath.StartsWith(@"\"))
                {
                    while (exportPath.StartsWith(@"\"))
                    {
                        exportPath = exportPath.Substring(1);
                    }
                    fullPath = Path.Combine(model.GetInfo().ModelPath, exportPath);
                }
                else
                {
                    fullPath = exportPath;
                }
            }
            return fullPath;
        }

        public static void CheckWrongCharsInPath(ref string path)
        {
            path = path.Replace(StringResources.GetString(934), string.Empty);
            path = path.Replace(StringResources.GetString(928), string.Empty);
            path = path.Replace(StringResources.GetString(930), string.Empty);
            path = path.Replace(StringResources.GetString(15512), string.Empty);
            path = path.Replace(StringResources.GetString(12336), string.Empty);
            path = path.Replace(StringResources.GetString(988), string.Empty);
            path = path.Replace(StringResources.GetString(4245), string.Empty);
            // If cleaning leaves nothing, or only the resource 3333 string, the whole path becomes
            // the default file name and the method returns early.
            if (path == string.Empty || path.ToLower() == StringResources.GetString(3333))
            {
                path = Constants.defaultFileName;
                return;
            }
            // When only the file-name part equals that string, its last four characters are
            // replaced by the default file name and the folder part is kept.
            if (Path.GetFileName(path).ToLower() == StringResources.GetString(3333))
            {
                path = path.Substring(0, path.Length - 4) + Constants.defaultFileName;
            }
        }
    }
}
