/*
 * Holds a set of signing options: every property of Risk other than RiskRects has a same-named,
 * same-typed counterpart on Parameters, covering metadata, reason, location and contact, page
 * choice, placement, field visibility and image layout. RiskRects keeps per-page rectangle data
 * and viewer selections. Neither class copies values itself, and Risk has no constructor, so its
 * list and strings start null and its flags false.
 */
using System;
using System.Collections.Generic;

namespace DigitalSignature.Contract
{
    public class Risk
    {
        /// <summary>
        /// Null until assigned, unlike the page lists on Parameters and FileDoamin, which their
        /// constructors create.
        /// </summary>
        public IList<RiskRects> RiskRects { get; set; }

        public int IndexPdfFile { get; set; }
        public Int32 PrimryFileIndex { get; set; }


        public string Author { get; set; }
        public string Title { get; set; }
        public string Subject { get; set; }
        public string Keywords { get; set; }
        public string Producer { get; set; }
        public string Creator { get; set; }

        public  bool chk_Reason { get; set; }
        public  bool chk_Location { get; set; }
        public  bool chk_Contact { get; set; }
        public  string Txt_Reason { get; set; }
        public  string Txt_Location { get; set; }
        public  string Txt_Contact { get; set; }
        public  Contract.Enumeration.PageNumber Page { get; set; }
        public  string CustomePageNumber { get; set; }
        public  string AdvancePageNumber { get; set; }
        public  bool isVarifySign { get; set; }
        public  bool isVisibleSign { get; set; }
        public  Contract.Enumeration.AttrType Postion_Type { get; set; }
        public  Contract.Enumeration.AttrType Setting_Type { get; set; }
        public  float Left { get; set; }
        public  float Bottom { get; set; }
        public  float Width { get; set; }
        public  float Height { get; set; }
        public  bool isVisibleCertificateName { get; set; }
        public  bool isVisibleSerialNo { get; set; }
        public  bool isVisibleDate { get; set; }
        public  bool isVisibleTime { get; set; }
        public  bool isVisibleReason { get; set; }
        public  bool isVisibleLocation { get; set; }
        public  bool isVisibleContact { get; set; }
        public  bool isVisibleDistinguishedName { get; set; }
        public  string ImagePath { get; set; }
        public  bool isImageAsBackground { get; set; }
        public  Contract.Enumeration.imgAlign ImageAlign { get; set; }
        public  Contract.Enumeration.imgPosition ImagePosition { get; set; }


    }
    /// <summary>
    /// Combines the page fields of PageLists, without name, path or Rectangle, with the viewer
    /// fields of FileDoamin; only rects is created in the constructor.
    /// </summary>
    public class RiskRects
    {
        public RiskRects()
        {
            rects = new List<Rects>();
        }
        public int PageNumber { get; set; }
        public int Index { get; set; }
        public bool Added { get; set; }
        public IList<Rects> rects { get; set; }
        public Boolean Enable { get; set; }
        /// <summary>
        /// These start null or 0, not the "All" and 1 that FileDoamin sets, so values carried over
        /// must be assigned explicitly.
        /// </summary>
        public string Pdfviewrbpagebutton { get; set; }
        public string pdfviewtextboxvalue { get; set; }
        public int ddldefaultsign { get; set; }
        public string txtDefaultpageno { get; set; }
    }
}
