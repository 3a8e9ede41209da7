/*
 * Removes a fixed set of folders from the directory the application runs from. Any folder that is
 * absent is skipped, and any that cannot be deleted is left in place.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace StationMaster.Classes
{
    internal class CleanUp
    {
        /// <summary>
        /// Deletes all folders in the application startup path with the specified names (case-insensitive equivalents).
        /// </summary>
        public static void DeleteOldFolders()
        {
            // Upper- and lower-case spellings are both listed and tried in turn; where the file
            // system ignores case, the second spelling finds nothing once the first is gone, and
            // the Exists check skips it.
            var foldersToDelete = new[]
            {
                "ELSAVAN",
                "ELLETO",
                "ELSAVAN_P",
                "ELSAVAN_M",
                "DORNETIA",
                "BRAVOFEN",
                "VALDETRA",
                "ALDANEX",
                "JALVIBEX",
                "REF",
                "elsavan",
                "elleto",
                "elsavan_p",
                "elsavan_m",
                "dornetia",
                "bravofen",
                "valdetra",
                "aldanex",
                "jalvibex",
                "ref",
                "Station Master.exe.WebView2",
                "TEST"
            };

            // Each path is built from the executable's folder, not the current working directory.
            string startupPath = Application.StartupPath;

            foreach (var folderName in foldersToDelete)
            {
                string folderPath = Path.Combine(startupPath, folderName);
                if (Directory.Exists(folderPath))
                {
                    // Errors are swallowed for each folder separately, so a locked or protected
                    // folder does not stop the rest of the list from being tried.
                    try
                    {
                        // recursive: true also removes the folder's files and subfolders; without
                        // it Delete throws on a folder that is not empty.
                        Directory.Delete(folderPath, recursive: true);
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
