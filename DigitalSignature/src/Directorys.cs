/*
 * Static folder helpers that build paths under a fixed program folder, create folders on demand,
 * empty a folder's files, and choose a folder name not yet used inside a target directory.
 */
using System;
using System.IO;



namespace DigitalSignature
{
    public static class Directorys
    {

        private const string Dir = @"C:\Program Files\SignRobo\";
        /// <summary>
        /// Dir ends with a backslash, so the folder name is appended directly, and the resulting
        /// folder is created if missing.
        /// </summary>
        public static string Program_Directory(string folder) { return Create_Directory(Dir + folder);  }
        
       public static  string Create_Directory(String folderName)
        {
            // The name is returned unchanged whether or not the folder had to be created.
            if (!Directory.Exists(folderName)) Directory.CreateDirectory(folderName);
            return folderName;
        }

        public static  void Clear_Directory(string folderName)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(folderName);
                // Only files directly in the folder are deleted and subfolders are left alone; the
                // first failing delete silently stops the loop.
                foreach (var file in directory.GetFiles())
                {
                    file.Delete();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps the part of the name before the first underscore, then appends _1, _2 and so on
        /// until no such folder exists in target. Example: with "report" and "report_1" present,
        /// "report_3" gives "report", then "report_1", then "report_2". Only the name is returned,
        /// not a full path.
        /// </summary>
        public static string DuplicateFolder(String target, String folder)
        {
            String fol = "";

            try
            {

                // For a null or empty target, the name is returned as given, without stripping the
                // suffix.
                if (target != null && target != "")
                {
                    folder = folder.Split('_')[0];
                    fol = folder;

                    Boolean contuine = true;
                    int i = 0;
                   while (contuine)
                   {
                        i += 1;
                        if (!Directory.Exists(target + "//" + fol))
                        {
                            contuine = false;
                        }
                        else
                        fol = folder + "_" + i;
                   } 
                }
                else
                {
                    fol = folder;
                }
            }
            catch (Exception)
            {
                // On error, this falls back to folder, which may already hold the stripped name.
                fol = folder;
            }
            finally
            {
                if (fol == "") fol = folder;
            }
            return fol;
        }

    }
}
