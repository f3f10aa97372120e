/*
 * Collects the settings for a signing run: source files, output naming, certificate details,
 * signature text and look, placement, page choice and document metadata. The constructor fills
 * most strings with empty text and sets the starting layout. GetMetaData turns the six metadata
 * properties into a dictionary, which GetStreamedMetaData serializes as an XMP packet. The
 * Rectangle property derives the signature box from Left, Bottom, Width and Height each time it is
 * read, so changing those four is enough to move or resize it.
 */
using iTextSharp.text;
using iTextSharp.text.xml.xmp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DigitalSignature.Contract
{
    public class Parameters
    {
        /// <summary>
        /// Most strings start empty rather than null; txtTargetpath, pdffile and Template are not
        /// set here and start null, and every flag not set below starts false.
        /// </summary>
        public Parameters()
        {
            // Both properties get the same list instance, so an item added through one is seen
            // through the other until either is assigned a new list.
            FiilterDocumetFile = Sourcefile = new List<FileDoamin>();
            Txtfolder = "SignRobo";
            DSCType = Enumeration.CertificateType.PFX;
            Chkfolder = true;
            TxtSuffix = "";
            txtPrefix = "";
            txtPdfPassword = "";
            txtIssueTo = "";
            txtIssueBy = "";
            txtSerialno = "";
            txtExpiredate = "";
            pfxpassword = "";
            SignImage = "";
            chk_Reason = true;
            chk_Location = true;
            chk_Contact = true;
            Txt_Reason = "I agree";
            Txt_Location = "";
            Txt_Contact = "";
            Author = "";
            Title = "";
            Subject = "";
            Keywords = "";
            Producer = "";
            Creator = "";
            isVarifySign = true;
            isVisibleSign = true;
            Postion_Type = Enumeration.AttrType.Default;
            Setting_Type = Enumeration.AttrType.Default;
            // These four defaults feed Rectangle, which halves them; see the worked example there.
            Left = 885;
            Bottom = 1346;
            Width = 250;
            Height = 150;
            ImageAlign = Enumeration.imgAlign.Left;
            ImagePosition = Enumeration.imgPosition.AutoFit;
            Page = Enumeration.PageNumber.First;
            SignatureHeading = "Digitally signed by";
            CerNameFont = "";
            Serialno = "";
            Date = "";
            Reason = "";
            Location = "";
            Contact = "";
            distName = "";
            CustomePageNumber = "";
            AdvancePageNumber = "";
            ImagePath = "";
            CertificationLevel = 0;
            Page_List = new List<PageLists>();
            Signfilepath = "";            
            PDFQuality = 10;
        }
        public IList<FileDoamin> Sourcefile { get; set; }
        /// <summary>
        /// Starts as its own empty list, separate from the page lists on each FileDoamin.
        /// </summary>
        public IList<PageLists> Page_List { get; set; }

        public IList<FileDoamin> FiilterDocumetFile { get; set; }
        public string txtTargetpath { get; set; }
        public Boolean ChkSuffix { get; set; }
        public Boolean ChkPrefix { get; set; }
        public Boolean Chkfolder { get; set; }
        public Boolean ChkPdfPassword { get; set; }
        public String TxtSuffix { get; set; }
        public String Txtfolder { get; set; }
        public String txtPrefix { get; set; }
        public String txtPdfPassword { get; set; }

        public Enumeration.CertificateType DSCType { get; set; }
        public String SignImage { get; set; }
        public String txtIssueTo { get; set; }
        public String txtIssueBy { get; set; }
        public String txtSerialno { get; set; }
        public String txtExpiredate { get; set; }

        public String pfxpassword { get; set; }
        public string Signfilepath { get; set; }

        /// <summary>
        /// Builds a new dictionary on each call with six fixed keys; Add throws on a repeated key,
        /// so any further entry needs a new key name. Values are passed as they are, so a property
        /// set to null gives a null value.
        /// </summary>
        public Dictionary<String, String> GetMetaData()
        {
            Dictionary<String, String> metaData = new Dictionary<string, string>();
            metaData.Add("Author", Author);
            metaData.Add("Title", Title);
            metaData.Add("Subject", Subject);
            metaData.Add("Keywords", Keywords);
            metaData.Add("Producer", Producer);
            metaData.Add("Creator", Creator);
            return metaData;
        }
        public String Author { get; set; }
        public String Title { get; set; }
        public String Subject { get; set; }
        public String Keywords { get; set; }
        public String Producer { get; set; }
        public String Creator { get; set; }
        /// <summary>
        /// Writes the six entries from GetMetaData into an in-memory XMP packet and returns its
        /// bytes; the array is taken only after Close so the packet is complete.
        /// </summary>
        public byte[] GetStreamedMetaData()
        {
            MemoryStream baos = new MemoryStream();//XmpWriter must close this stream before reading
            XmpWriter xmp = new XmpWriter(baos, new System.util.NullValueDictionary<string, string>(GetMetaData()));
            xmp.Close();
            return baos.ToArray();
        }
        public Boolean chk_Reason { get; set; }
        public Boolean chk_Location { get; set; }
        public Boolean chk_Contact { get; set; }
        public String Txt_Reason { get; set; }
        public String Txt_Location { get; set; }
        public String Txt_Contact { get; set; }

        public Int32 CertificationLevel { get; set; }
        public Enumeration.PageNumber Page { get; set; }
        public string CustomePageNumber { get; set; }
        public string AdvancePageNumber { get; set; }
        public Boolean isVarifySign { get; set; }
        public Boolean VersionA { get; set; }
        public Boolean VersionB { get; set; }
        public Boolean VersionC { get; set; }
        public Boolean VersionD { get; set; }


        public Boolean isVisibleSign { get; set; }
        public Enumeration.AttrType Postion_Type { get; set; }
        public Enumeration.AttrType Setting_Type { get; set; }
        /// <summary>
        /// Layout values in the units that Rectangle halves; they may hold fractions, but Rectangle
        /// rounds each half to a whole number.
        /// </summary>
        public float Left { get; set; }
        public float Bottom { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public string pdffile { get; set; }

        /// <summary>
        /// Computed on each read, returning a new Rectangle: each of the four values is halved and
        /// rounded with Convert.ToInt32, which rounds halves to the even number, then the halved
        /// width and height are added to the left and bottom edges. With the defaults, 885 / 2 =
        /// 442.5 rounds to 442, 1346 / 2 = 673, 250 / 2 = 125 and 150 / 2 = 75, giving corners
        /// (442, 673) and (567, 748).
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return new Rectangle(Convert.ToSingle(Convert.ToInt32(Left / 2)),
                                     Convert.ToSingle(Convert.ToInt32(Bottom / 2)),
                                     Convert.ToSingle(Convert.ToInt32(Left / 2) + Convert.ToInt32(Width / 2)),
                                     Convert.ToSingle(Convert.ToInt32(Bottom / 2) + Convert.ToInt32(Height / 2)));
            }
        }

        public Boolean isVisibleCertificateName { get; set; }
        public Boolean isVisibleSerialNo { get; set; }
        public Boolean isVisibleDate { get; set; }
        public Boolean isVisibleTime { get; set; }
        public Boolean isVisibleReason { get; set; }
        public Boolean isVisibleLocation { get; set; }
        public Boolean isVisibleContact { get; set; }
        public Boolean isVisibleDistinguishedName { get; set; }
        public Boolean isVisibleBackImage { get; set; }
        public string ImagePath { get; set; }
        public Boolean isImageAsBackground { get; set; }
        public Enumeration.imgAlign ImageAlign { get; set; }
        public Enumeration.imgPosition ImagePosition { get; set; }
        public string CerNameFont { get; set; }

        public string SignatureHeading { get; set; }
        public string Serialno { get; set; }
        public string Date { get; set; }
        public string Reason { get; set; }
        public string Location { get; set; }
        public string Contact { get; set; }
        public string distName { get; set; }
        public bool FreeVersion { get; set; }
        public bool Blocked { get; set; }
        public int TrailCount { get; set; }
        public bool EnablePaidVersion { get; set; }
        public bool ExpireKey { get; set; }
        public int IndexPdfFile { get; set; }
        public Int32 PrimryFileIndex { get; set; }
        public bool SecurePdf { get; set; }
        public int PDFQuality { get; set; }
        public TemplateModel Template { get; set; }
        public int Selected_TemplateValue { get; set; }
    }
}
