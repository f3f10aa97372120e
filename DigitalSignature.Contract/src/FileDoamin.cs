/*
 * Describes one source PDF in a job, with its names, paths and page count, plus viewer selections
 * and a list of PageLists for its pages; Parameters keeps lists of these in Sourcefile and
 * FiilterDocumetFile.
 */
using System;
using System.Collections.Generic;

namespace DigitalSignature.Contract
{
    public class FileDoamin
    {
        /// <summary>
        /// Sets the viewer fields to "All" and 1 and creates an empty page list so pages can be
        /// added at once; names, paths and indexes stay null or zero.
        /// </summary>
        public FileDoamin()
        {
            Page_List = new List<PageLists>();
            Pdfviewrbpagebutton = "All";
            pdfviewtextboxvalue = "";
            ddldefaultsign = 1;
            txtDefaultpageno = "";
            Primary_Custome_File = 0;
        }
        public Int32 Srno { get; set; }
        public Int32 Index { get; set; }
        public string FullName { get; set; }
        public string TempFullName { get; set; }
        public string FileName { get; set; }
        public String FilePath { get; set; }
        public String TempFilePath { get; set; }
        public Int32 MaxPageNumber { get; set; }
        public string Pdfviewrbpagebutton { get; set; }
        public string pdfviewtextboxvalue { get; set; }
        public int ddldefaultsign { get; set; }
        public string txtDefaultpageno { get; set; }
        public int CurIndex { get; set; }
        public int Primary_Custome_File { get; set; }
        public IList<PageLists> Page_List { get; set; }
    }
}
