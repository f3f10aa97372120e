/*
 * Keeps a JSON log of signed files under the user's application data folder. WriteFile appends
 * each entry as an object followed by a comma, and GetData wraps the file in brackets, sorts the
 * entries newest first and numbers them.
 */
using DigitalSignature.Contract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DigitalSignature
{
    public class ReadWriteData
    {
        private string folderPath { get; set;}
        private string Datapath { get; set; }
        private string JsonFile { get; set; }

        /// <summary>
        /// One LogFileData is reused by every WriteFile call, so all entries written through this
        /// instance share one Trnx.
        /// </summary>
        private LogFileData lg = new LogFileData();

        /// <summary>
        /// Create constructor reader writer
        /// </summary>
        public ReadWriteData()
        {
            folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SignRobo\\";
            Datapath = Directorys.Create_Directory(folderPath + "Data");
            JsonFile = Datapath + "\\DSCSignData.Json";
            // The timestamp written as digits forms a sortable number, so later instances get
            // larger Trnx values.
            lg.Trnx = Convert.ToInt64(DateTime.Now.ToString("yyyyMMddHHmmss"));
        }

        /// <summary>
        /// Write file entry into the log file
        /// </summary>
        public void WriteFile(string Filename, string DSCType)
        {
            lg.DateTime = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
            lg.File = Filename;
            lg.DSCType = DSCType;
          
            string data = JsonConvert.SerializeObject(lg, Formatting.Indented);
            using (StreamWriter sw = File.AppendText(JsonFile))
            {
                // The trailing comma lets GetData read the joined entries as the body of an array.
                sw.Write(data + ",");
            }

        }

        /// <summary>
        /// Get Data from logfile
        /// </summary>
        public IList<LogFileData> GetData()
        {
            var jsonFile = new FileInfo(JsonFile);

            IList<LogFileData> outData = new List<LogFileData>();

            if (jsonFile.Exists)
                outData = JsonConvert.DeserializeObject<List<LogFileData>>("[" + File.ReadAllText(JsonFile) + "]").ToList();

            var orderdata = outData.OrderByDescending(e => e.Trnx).ToList();

            for (int i = 0; i < orderdata.Count; i++)
                orderdata[i].SNo = i + 1;

            return orderdata;
        }


    }


}
