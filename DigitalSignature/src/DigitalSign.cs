/*
 * Signs PDF files with a certificate, or stamps a signature image onto them. SignPdfFile opens the
 * source (with its password if one is set) and builds the signature boxes through PdfRectangle.
 * For each shown box it draws a layer with the lines Attr selects: signer name, serial number,
 * date, reason, location, contact and subject, plus an optional image. SetSigCryptoFromX509 then
 * reserves the signature space, signs the byte range with the card certificate and closes the
 * file. SignImage uses the same boxes but only draws Para.SignImage onto the pages. Para must be
 * assigned before either call, and each call rebuilds Rects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using DigitalSignature.Contract;
using DigitalSignature.Contract.Enumeration;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace DigitalSignature
{
    public class DigitalSign : IDisposable
    {
        /// <summary>
        /// Holds every signing setting and the certificate reader tCR. It is never created here, so
        /// callers must assign it before signing.
        /// </summary>
        public DSCParameters Para { get; set; }
        /// <summary>
        /// Chooses which text lines the signature box shows. The constructor creates it.
        /// </summary>
        public Attributes Attr { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Filled by PdfRectangle on each signing call, one entry per signature box, with ShowSign
        /// telling whether that box is drawn.
        /// </summary>
        public IList<PdfRectangleSignatureAppearance> Rects { get; set; }
        /// <summary>
        /// Set to true after SignPdfFile completes; nothing here sets it to false.
        /// </summary>
        public bool status = true;

        public DigitalSign()
        {
            Attr = new Attributes();
        }

        /// <summary>
        /// Empty: disposing releases nothing.
        /// </summary>
        public void Dispose()
        {

        }
        /// <summary>
        /// Stamps the image file Para.SignImage onto each shown box without any cryptographic
        /// signature. The field name text is passed as empty, so the boxes carry no signer name.
        /// </summary>
        public void SignImage(string sourceDocument, string destinationPath, FileDoamin fd)
        {
            // An empty or null password opens the file without one. Otherwise the password's chars
            // become bytes through ConvertToByte.
            PdfReader reader = (Para.txtPdfPassword != "" && Para.txtPdfPassword != null) ? new PdfReader(sourceDocument, ConvertToByte(Para.txtPdfPassword)) : new PdfReader(sourceDocument);
            System.IO.Stream ImageSource = new System.IO.FileStream(Para.SignImage, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            FileStream fout = new FileStream(destinationPath, FileMode.Create, FileAccess.ReadWrite);
            PdfRectangle(reader.NumberOfPages, "", fd);
            PdfStamper stamper = new PdfStamper(reader, fout);
            var image = iTextSharp.text.Image.GetInstance(ImageSource);
            foreach (PdfRectangleSignatureAppearance r in this.Rects)
            {
                if (r.ShowSign)
                {
                    // The same image object is rescaled for each box, so every box gets the image
                    // fitted to its own rectangle at its bottom-left corner.
                    image.ScaleToFit(r.Rect);
                    PdfContentByte cb = stamper.GetOverContent(r.PageNumber);
                    image.SetAbsolutePosition(r.Rect.Left, r.Rect.Bottom);                    
                    cb.AddImage(image);
                }
            }
            // Closing the stamper writes the output. The reader, the output stream and the image
            // stream are closed after it.
            stamper.Close();
            reader.Close();
            fout.Close();
            ImageSource.Close();
        }
        private float GetFontSize(float Height, float Width, Dictionary<string, string> DSCSubject) // DSC Subject value
        {
            float fontsize = (Width - Convert.ToSingle(MaxLenght(DSCSubject))) / 10;
            if (fontsize < 1)
            {
                fontsize = 1;
            }
            float heightfontsize = Height / 100 * 9;
            if (heightfontsize<fontsize)
                fontsize = heightfontsize;
            
            return fontsize;
        }
        /// <summary>
        /// Line spacing is 90 % of the font size, e.g. 9 gives 8.1.
        /// </summary>
        private float GetHeight(float fontsize)
        {
            return fontsize * 0.9f;
        }
        private float GetLengthFontSize(float Width,float fontsize, string text)
        {
            float idealfontsize = Width / 100 + text.Length / 100 ;
            if(idealfontsize> fontsize)
            {
                idealfontsize = fontsize;
            }
            return 1;
        }

        /// <summary>
        /// Certificate-signs sourceDocument into destinationPath. The order matters: the stamper is
        /// created, metadata and reason fields are set, and all visible layers are drawn. Only then
        /// does SetSigCryptoFromX509 close the signature, because its PreClose writes out the
        /// document except for the signature contents.
        /// </summary>
        public void SignPdfFile(string sourceDocument, string destinationPath, FileDoamin fd)
        {
            //reader            
            PdfReader reader = (Para.txtPdfPassword != "" && Para.txtPdfPassword!=null)? new PdfReader(sourceDocument, ConvertToByte(Para.txtPdfPassword)) : new PdfReader(sourceDocument);
            //stemer and output
            FileStream fout = new FileStream(destinationPath, FileMode.Create, FileAccess.ReadWrite);
            // With append set to true, the signature is added as an incremental update, so any
            // signatures already in the file are kept.
            PdfStamper stamper = PdfStamper.CreateSignature(reader, fout, '\0', null, true);
            
            // The document info and XMP metadata are replaced only when at least one of the six
            // fields differs from "".
            if (Para.Author != "" || Para.Title != "" || Para.Subject != "" || Para.Keywords != "" || Para.Creator != "" || Para.Producer != "")
            {
                stamper.MoreInfo = new System.util.NullValueDictionary<string, string>(Para.GetMetaData());
                stamper.XmpMetadata = Para.GetStreamedMetaData();
            }
            AcroFields fields = reader.AcroFields;
            PdfSignatureAppearance signatureAppearance = stamper.SignatureAppearance;
            if (Para.isVarifySign)
                signatureAppearance.Acro6Layers = false;
            if (Para.Txt_Reason.Length > 0)
                signatureAppearance.Reason = Para.Txt_Reason;
            if (Para.Txt_Location.Length > 0)
                signatureAppearance.Location = Para.Txt_Location;
            if (Para.Txt_Contact.Length > 0)
                signatureAppearance.Contact = Para.Txt_Contact;
            // The certificate's common name appears in the box heading, in every field name and as
            // the signature's Name.
            string fieldValue = Para.tCR.GetFieldValue("CN");

            //Rectangle Selection
            PdfRectangle(reader.NumberOfPages, fieldValue, fd);

            //Signature
            BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
            // Parsed once, then used both to size the font and to add the state/country and
            // street/postal code lines.
            Dictionary<string, string> DSCSubject = Subject();
            foreach(PdfRectangleSignatureAppearance r in this.Rects)
            {               
                if (r.ShowSign)
                {
                    // Each shown box gets its own field, named by Pagefiled. Layer 2 of that
                    // appearance is where its text and image are drawn.
                    signatureAppearance.SetVisibleSignature(r.Rect, r.PageNumber, r.Pagefiled);
                    PdfTemplate tp = signatureAppearance.GetLayer2(2);
                    // top starts at the layer height and is lowered to the text block height when
                    // that is smaller. Text is then laid out from the top of the block rather than
                    // from the top of a tall box.
                    var top = tp.Height;
                    float Extraleft = 1;
                    float fontsize = GetFontSize(tp.Height, tp.Width, DSCSubject);
                    
                    float seperateheigth = GetHeight(fontsize);
                    Font rect_font = FontFactory.GetFont(FontFactory.HELVETICA, fontsize, iTextSharp.text.Font.NORMAL);
                    signatureAppearance.Layer2Font = rect_font;
                    // Four line spacings are always reserved, plus one for each visible item; date
                    // and time share one line. E.g. spacing 8.1 with name and date visible gives
                    // 8.1 × 6 = 48.6, so a box 75 high is laid out from 48.6.
                    float totalheight = (seperateheigth * 4 + (Attr.isVisibleCertificateName ? seperateheigth : 0) + (Attr.isVisibleSerialNo ? seperateheigth : 0) + ((Attr.isVisibleDate || Attr.isVisibleTime) ? seperateheigth : 0) + (Attr.isVisibleReason ? seperateheigth : 0) + (Attr.isVisibleLocation ? seperateheigth : 0) + (Attr.isVisibleContact ? seperateheigth : 0) + (Attr.isVisibleDistinguishedName ? seperateheigth : 0));
                    if (totalheight < top)
                        top = totalheight;
                    // An image on the left or behind the text is drawn first, so the text added
                    // later lies on top of it. A centred or right-aligned image is drawn after the
                    // text, in the block further down.
                    if (Para.isVisibleBackImage && Para.ImagePath != "" && (Para.isImageAsBackground || Para.ImageAlign == imgAlign.Left) && System.IO.File.Exists(Para.ImagePath))
                    {
                        iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(Para.ImagePath);
                        // Stretch fits the image into the width and the text height less 10.
                        // AutoFit fits it into a square of the smaller box side. Any other mode
                        // keeps the natural size.
                        if (Para.ImagePosition == imgPosition.Stretch)
                            image.ScaleToFit(tp.Width, top - 10);
                        else if (Para.ImagePosition == imgPosition.AutoFit)
                        {
                            float minValue = Math.Min(tp.Width, tp.Height);
                            image.ScaleToFit(minValue, minValue);
                        }
                        else
                            image.ScalePercent(100f);
                        if (Para.ImageAlign == imgAlign.Left)
                            image.SetAbsolutePosition(0, 0);
                        else if(Para.ImageAlign == imgAlign.Center)
                            image.SetAbsolutePosition((tp.Width - image.ScaledWidth) / 2, 0);
                        else
                            image.SetAbsolutePosition(tp.Width - image.ScaledWidth, 0);

                        image.Alignment = Element.ALIGN_CENTER;
                        tp.AddImage(image);
                        // Text starts 1 unit from the left edge, or 5 units right of a
                        // left-aligned image that is not a background.
                        Extraleft = Para.isImageAsBackground ? 1 : image.ScaledWidth + 5;
                    }
                    // The first line sits one spacing below top, and the name line drops two
                    // spacings more. With spacing 8.1 and top 48.6, the name is drawn at 48.6 −
                    // 8.1 − 16.2 = 24.3.
                    var line = top - seperateheigth;
                    tp.BeginText();
                    
                    if (Attr.isVisibleCertificateName)
                    {
                        tp.SetFontAndSize(bf, fontsize);
                        tp.SetTextMatrix(1, 1);
                        line = line - (seperateheigth * 2);
                        tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, Para.SignatureHeading.Trim() + " " + fieldValue, Extraleft, line, 0);
                        // The state/country line and the street/postal code line each appear only
                        // when both keys of their pair are in the subject.
                        if(DSCSubject.ContainsKey("S") && DSCSubject.ContainsKey("C") )
                        {
                            string state = "C=" + DSCSubject["C"] + ",S=" + DSCSubject["S"];
                            tp.SetFontAndSize(bf, fontsize);
                            tp.SetTextMatrix(1, 1);
                            line = line -  seperateheigth;
                            tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, state, Extraleft, line, 0);
                        }
                        if (DSCSubject.ContainsKey("STREET") && DSCSubject.ContainsKey("PostalCode"))
                        {
                            string SerialNoPostalCode = "ST =" + DSCSubject["STREET"] + ",PostalCode=" + DSCSubject["PostalCode"];
                            tp.SetFontAndSize(bf, fontsize);
                            tp.SetTextMatrix(1, 1);
                            line = line - seperateheigth;
                            tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, SerialNoPostalCode, Extraleft, line, 0);
                        }
                    }
                    if (Attr.isVisibleSerialNo)
                    {
                        tp.SetFontAndSize(bf, fontsize);
                        tp.SetTextMatrix(1, 1);
                        line = line - seperateheigth;
                        tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "SerialNumber:" + Para.tCR.GetFieldValue("serialnumber"), Extraleft, line, 0);
                    }

                    // Date and time share one line, and its format follows which of the two flags
                    // are on. The time is read at the moment of drawing.
                    if (Attr.isVisibleDate || Attr.isVisibleTime)
                    {
                        tp.SetFontAndSize(bf, fontsize);
                        tp.SetTextMatrix(1, 1);
                        line = line - seperateheigth;
                        if (Attr.isVisibleDate && Attr.isVisibleTime)
                            tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "Date: " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss zzz"), Extraleft, line, 0);
                        else if (Attr.isVisibleDate)
                            tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "Date: " + System.DateTime.Now.ToString("yyyy-MM-dd zzz"), Extraleft, line, 0);
                        else if (Attr.isVisibleTime)
                            tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "Date: " + System.DateTime.Now.ToString("HH:mm:ss zzz"), Extraleft, line, 0);
                    }

                    // The reason, location and contact lines each need both their flag and a
                    // non-empty text, matching the checks in MaxLenght.
                    if (Attr.isVisibleReason && Para.Txt_Reason.Length > 0)
                    {
                        tp.SetFontAndSize(bf, fontsize);
                        tp.SetTextMatrix(1, 1);
                        line = line - seperateheigth;
                        tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "Reason:" + Para.Txt_Reason, Extraleft, line, 0);
                    }

                    if (Attr.isVisibleLocation && Para.Txt_Location.Length > 0)
                    {
                        tp.SetFontAndSize(bf, fontsize);
                        tp.SetTextMatrix(1, 1);
                        line = line - seperateheigth;
                        tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "Location:" + Para.Txt_Location, Extraleft, line, 0);
                    }

                    if (Attr.isVisibleContact && Para.Txt_Contact.Length > 0)
                    {
                        tp.SetFontAndSize(bf, fontsize);
                        tp.SetTextMatrix(1, 1);
                        line = line - seperateheigth;
                        tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "Contact:" + Para.Txt_Contact, Extraleft, line, 0);
                    }

                    // The full subject string goes on one last line, drawn at the size from
                    // GetLengthFontSize. It is moved down by the line spacing or by 1 unit,
                    // whichever is smaller.
                    if (Attr.isVisibleDistinguishedName)
                    {
                        string subjectDetails = Para.tCR.Card.Subject;
                        tp.SetFontAndSize(bf, GetLengthFontSize(tp.Width,fontsize, subjectDetails));
                        tp.SetTextMatrix(1, 1);
                        if (seperateheigth < 1)
                            line -= seperateheigth;
                        else
                            line -= 1;
                        tp.ShowTextAligned(PdfContentByte.ALIGN_LEFT, subjectDetails ?? "", Extraleft, line, 0);
                    }
                    tp.EndText();

                    //image
                    if (Para.isVisibleBackImage && Para.ImagePath != "" && !Para.isImageAsBackground && Para.ImageAlign != imgAlign.Left)
                    {
                        var topleft = tp.Height;
                        // The centred or right-aligned image takes 20 plus one spacing per visible
                        // item as its height limit, capped at the box height. The four reserved
                        // spacings are not counted here.
                        var topheight = 20 + (Attr.isVisibleCertificateName ? seperateheigth : 0) + (Attr.isVisibleSerialNo ? seperateheigth : 0) + ((Attr.isVisibleDate || Attr.isVisibleTime) ? seperateheigth : 0) + (Attr.isVisibleReason ? seperateheigth : 0) + (Attr.isVisibleLocation ? seperateheigth : 0) + (Attr.isVisibleContact ? seperateheigth : 0) + (Attr.isVisibleDistinguishedName ? seperateheigth : 0);
                        if (topheight < topleft)
                            topleft = topheight;
                        if (System.IO.File.Exists(Para.ImagePath))
                        {
                            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(Para.ImagePath);
                            if (Para.ImagePosition == imgPosition.Stretch)
                                image.ScaleToFit(tp.Width, topleft - 10);
                            else if (Para.ImagePosition == imgPosition.AutoFit)
                            {
                                float minValue = Math.Min(tp.Width, tp.Height);
                                image.ScaleToFit(minValue, minValue);
                            }
                            else
                                image.ScalePercent(100f);
                            if (Para.ImageAlign == imgAlign.Left)
                                image.SetAbsolutePosition(0, 0);
                            else if (Para.ImageAlign == imgAlign.Center)
                                image.SetAbsolutePosition((tp.Width - image.ScaledWidth) / 2, 0);
                            else
                                image.SetAbsolutePosition(tp.Width - image.ScaledWidth, 0);
                            image.Alignment = Element.ALIGN_CENTER;
                            tp.AddImage(image);
                        }
                    }
                    // The finished layer is kept on its rectangle and travels with the list handed
                    // to the appearance below.
                    r.layer = tp;
                }
            }
            signatureAppearance.Rects = this.Rects;
            // The card certificate and chain held by Para.tCR perform the actual signing here.
            SetSigCryptoFromX509(signatureAppearance, Para.tCR.Card, Para.tCR.Chain);
            reader.Close();
            fout.Close();
            stamper.Close();
            this.status = true;
            // These are reached only when nothing above threw. An exception leaves Message and
            // status as they were.
            this.Message = "Selected file(s) signed successfully. Please check output folder.";
        }
        /// <summary>
        /// Splits the certificate subject at commas, then each part at '=', into trimmed key/value
        /// pairs. The first value of a repeated key wins, and parts without '=' are dropped. E.g.
        /// "CN=Test, C=XX" gives CN → Test and C → XX. A value containing a comma is cut at that
        /// comma.
        /// </summary>
        private Dictionary<string, string> Subject()
        {
            Dictionary<string, string> retValue = new Dictionary<string, string>();
            string[] subrow = Para.tCR.Card.Subject.Split(new char[] { ',' });
            for (int i = 0; i < subrow.Length; i++)
            {
                string[] subject = subrow[i].Split(new char[] { '=' });
                if (subject.Length > 1 && !retValue.ContainsKey(subject[0].Trim()))
                {
                    retValue.Add(subject[0].Trim(), subject[1].Trim());
                }
            }
            return retValue;
        }
        /// <summary>
        /// Returns the character count of the longest text line that will be shown. It starts from
        /// the heading plus common name whether or not the name is visible. GetFontSize subtracts
        /// this count from the box width.
        /// </summary>
        private int MaxLenght(System.Collections.Generic.Dictionary<string, string> DSCSubject)
        {
            int maxlength = 0;
            string maxString = "";
             maxString = Para.SignatureHeading.Trim() + " " + Para.tCR.GetFieldValue("CN");
            maxlength = maxString.Length;
            if (Attr.isVisibleCertificateName)
            {
                string cnfield = Para.SignatureHeading.Trim() + " " + Para.tCR.GetFieldValue("CN");
                if (cnfield.Length > maxlength)
                {
                    maxString = cnfield;
                    maxlength = cnfield.Length;
                }
            }
            if (Attr.isVisibleSerialNo)
            {
                string SerialNumber = "SerialNumber:" + Para.tCR.GetFieldValue("serialnumber");
                if (SerialNumber.Length > maxlength)
                {
                    maxString = SerialNumber;
                    maxlength = SerialNumber.Length;
                }
                if (DSCSubject.ContainsKey("STREET") && DSCSubject.ContainsKey("PostalCode") && DSCSubject.ContainsKey("S") && DSCSubject.ContainsKey("C"))
                {
                    string SerialNoPostalCode = "SerialNumber:" + Para.tCR.GetFieldValue("serialnumber");
                    if (SerialNoPostalCode.Length > maxlength)
                    {
                        maxString = SerialNoPostalCode;
                        maxlength = SerialNoPostalCode.Length;
                    }
                }
            }
            // The date string is built with the same formats as the drawn line, so both have the
            // same length.
            if (Attr.isVisibleDate || Attr.isVisibleTime)
            {
                string Date = "";
                if (Attr.isVisibleDate && Attr.isVisibleTime)
                    Date = "Date: " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss zzz");
                else if (Attr.isVisibleDate)
                    Date = "Date: " + System.DateTime.Now.ToString("yyyy-MM-dd zzz");
                else if (Attr.isVisibleTime)
                    Date = "Date: " + System.DateTime.Now.ToString("HH:mm:ss zzz");
                if (Date.Length > maxlength)
                {
                    maxString = Date;
                    maxlength = Date.Length;
                }
            }

            if (Attr.isVisibleReason && Para.Txt_Reason.Length > 0)
            {
                string Reason = "Reason:" + Para.Txt_Reason;
                if (Reason.Length > maxlength)
                {
                    maxString = Reason;
                    maxlength = Reason.Length;
                }
            }

            if (Attr.isVisibleLocation && Para.Txt_Location.Length > 0)
            {
                string Location = "Location:" + Para.Txt_Location;
                if (Location.Length > maxlength)
                {
                    maxString = Location;
                    maxlength = Location.Length;
                }
            }
            if (Attr.isVisibleContact && Para.Txt_Contact.Length > 0)
            {
                string Contact = "Contact:" + Para.Txt_Contact;
                if (Contact.Length > maxlength)
                {
                    maxString = Contact;
                    maxlength = Contact.Length;
                }
            }
            return maxlength;
        }
        /// <summary>
        /// Builds Rects. Boxes chosen in the viewer come from fd.Page_List, with the canvas
        /// coordinates halved to PDF points, and boxes on pages beyond the document are skipped.
        /// When no box remains, every page gets a box at Para.Rectangle, shown only on the pages
        /// MultiPages picks.
        /// </summary>
        private void PdfRectangle(int NumberOfPages, string fieldValue, FileDoamin fd) // fd -> pdf filed files
        {
            this.Rects = new List<PdfRectangleSignatureAppearance>();

            foreach (PageLists item in fd.Page_List)
            {
                if (NumberOfPages >= item.PageNumber) {
                    // Only rects[0] of each page is used. E.g. Left 885, Bottom 1346, Width 250
                    // and Height 150 become 442, 673, 125 and 75 after halving and conversion to
                    // int, so the rectangle runs from (442, 673) to (567, 748).
                    this.Rects.Add(new PdfRectangleSignatureAppearance()
                    {
                        PageNumber = item.PageNumber,
                        Index = item.Index,
                        Pagefiled = fieldValue + " Page " + item.PageNumber.ToString() + " " + System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"),
                        ShowSign = item.Enable,
                        Rect = new Rectangle(Convert.ToSingle(Convert.ToInt32(item.rects[0].Left / 2)), Convert.ToSingle(Convert.ToInt32(item.rects[0].Bottom / 2)), Convert.ToSingle(Convert.ToInt32(item.rects[0].Left / 2) + Convert.ToInt32(item.rects[0].Width / 2)), Convert.ToSingle(Convert.ToInt32(item.rects[0].Bottom / 2) + Convert.ToInt32(item.rects[0].Height / 2))),
                        IsInvisible = Para.isVisibleSign
                    });
                }
            }
            // This fallback also applies when Page_List has entries but all of them lie past the
            // last page.
            if (this.Rects.Count == 0)
            {
                // MultiPages returns a comma list, e.g. "1,5" for Both in a five-page file. A page
                // is shown when its number appears in that list as an exact string.
                string[] pages = MultiPages(NumberOfPages).Split(',');
                for (int PageNumber = 0; PageNumber < NumberOfPages; PageNumber++)
                {
                    this.Rects.Add(new PdfRectangleSignatureAppearance()
                    {
                        PageNumber = PageNumber + 1,
                        Index = PageNumber,
                        Pagefiled = fieldValue + " Page " + (PageNumber + 1).ToString() + " " + System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"),
                        ShowSign = pages.Contains((PageNumber + 1).ToString()),
                        Rect = Para.Rectangle,
                        IsInvisible = Para.isVisibleSign
                    });
                }
            }

        }
        /// <summary>
        /// Completes the signature. It sets a PdfSignature dictionary with date, name, reason,
        /// location and contact, and PreClose reserves space for /Contents and writes the rest. The
        /// byte range from GetRangeStream is read fully into memory and signed. Close then writes
        /// the signature bytes as hex into the reserved space.
        /// </summary>
        private void SetSigCryptoFromX509(PdfSignatureAppearance sigAppearance, X509Certificate2 card, Org.BouncyCastle.X509.X509Certificate[] chain)
        {
            PdfSignature sig = new PdfSignature(PdfName.ADOBE_PPKMS, PdfName.ADBE_PKCS7_DETACHED)
            {
                Date = new PdfDate(sigAppearance.SignDate),
                Name = Para.tCR.GetFieldValue("CN"),
                Reason = sigAppearance.Reason,
                Location = sigAppearance.Location,
                Contact = sigAppearance.Contact
            };
            sigAppearance.CryptoDictionary = sig;
            Dictionary<PdfName, int> excluded = new Dictionary<PdfName, int>();
            excluded[PdfName.CONTENTS] = 40962;
            sigAppearance.PreClose(excluded);

            Stream s = sigAppearance.GetRangeStream();
            int read = 0;
            byte[] buff = new byte[8192];
            MemoryStream ms = new MemoryStream();
            // The range stream is copied in 8192-byte chunks until Read returns 0.
            while ((read = s.Read(buff, 0, 8192)) > 0)
            {
                ms.Write(buff, 0, read);
            }
            // The signed range itself is signed, detached, with a SHA-256 digest.
            byte[] signdata = Para.tCR.SignMsg(ms.ToArray(), card, true);
            // Unused trailing bytes stay zero. A signature longer than this buffer makes
            // Array.Copy throw.
            byte[] paddedSig = new byte[20480];
            System.Array.Copy(signdata, 0, paddedSig, 0, signdata.Length);
            PdfDictionary dic = new PdfDictionary();
            dic.Put(PdfName.CONTENTS, new PdfString(paddedSig).SetHexWriting(true));
            sigAppearance.Close(dic);
        }
        /// <summary>
        /// Each char becomes one byte by a plain cast that keeps only its low 8 bits, e.g. 'A'
        /// gives 65. It turns PDF passwords into bytes here and in ConvertImgToPdf.
        /// </summary>
        public byte[] ConvertToByte(string cVal)
        {
            byte[] bVal = new byte[cVal.Length];
            for (int i = 0; i < cVal.Length; i++)
            {
                char value = cVal[i];
                bVal[i] = (byte)value;
            }
            return bVal;
        }

    /// <summary>
    /// Builds the comma list of pages to sign from Para.Page: first, last, both or all pages. For
    /// Customize and Advanced it takes a range from CustomePageNumber plus the single numbers in
    /// AdvancePageNumber, keeps each only within 1..NumberOfPages and drops duplicates. Any other
    /// value gives "", so no page is shown.
    /// </summary>
    private string MultiPages(int NumberOfPages)
        {
            string multiplePageNumber = "";
            switch (Para.Page)
            {
                case PageNumber.First:
                    multiplePageNumber = "1";
                    break;

                case PageNumber.Last:
                    multiplePageNumber = Convert.ToString(NumberOfPages);
                    break;

                case PageNumber.Both:
                    multiplePageNumber = "1," + Convert.ToString(NumberOfPages);
                    break;

                case PageNumber.All:
                    multiplePageNumber = "";
                    for (int i = 1; i <= NumberOfPages; i++)
                        multiplePageNumber = multiplePageNumber + (multiplePageNumber == "" ? "" : ",") + i.ToString();
                    break;

                case PageNumber.Customize:
                case PageNumber.Advanced:
                    string pageNumber = "";
                    // A range "a-b" runs from a to b, and a missing or non-numeric end falls back
                    // to 1 or to the last page, so "-3" gives 1 to 3. A single value is one page,
                    // and an empty text gives page 1. Three or more parts add no range.
                    string[] pageArrayCustom = Para.CustomePageNumber.Split(new char[] { '-' });
                    if (pageArrayCustom.Length == 2)
                    {
                        int start = 1;
                        int end = NumberOfPages;
                        if (IsNumber(pageArrayCustom[0]))
                            start = Convert.ToInt32(pageArrayCustom[0]);
                        if (IsNumber(pageArrayCustom[1]))
                            end = Convert.ToInt32(pageArrayCustom[1]);
                        for (int i = start; i <= end; i++)
                        {
                            if (i > 0 && i <= NumberOfPages)
                                pageNumber = pageNumber + (pageNumber == "" ? "" : ",") + i.ToString();
                        }
                    }
                    else if(pageArrayCustom.Length == 1)
                    {
                        int start = 1;
                        if (IsNumber(pageArrayCustom[0]))
                            start = Convert.ToInt32(pageArrayCustom[0]);
                        if(start>0 && start<=NumberOfPages)
                            pageNumber = pageNumber + (pageNumber == "" ? "" : ",") + start.ToString();
                    }
                    // E.g. with five pages, range "2-4" and numbers "4,7": the range gives 2,3,4,
                    // the 4 is added again, and 7 is out of range and skipped.
                    string[] pageArray = Para.AdvancePageNumber.Split(new char[] { ',' });
                    foreach (string siPageNumber in pageArray)
                    {
                        if (IsNumber(siPageNumber))
                        {
                            int pNo = Convert.ToInt32(siPageNumber);
                            if (pNo > 0 && pNo <= NumberOfPages)
                                pageNumber = pageNumber + (pageNumber == "" ? "" : ",") + pNo.ToString();
                        }
                    }

                    // Distinct keeps the order of first occurrence, so "2,3,4,4" becomes "2,3,4".
                    multiplePageNumber = string.Join(",",pageNumber.ToLower().Split(new char[] { ',' }).Distinct().ToList());
                    break;
                default:
                    multiplePageNumber = "";
                    break;

            }
            return multiplePageNumber;
        }

        /// <summary>
        /// Returns true for anything Int32.TryParse accepts, including surrounding spaces and a
        /// sign, so " 3" in "1, 3" counts as a number.
        /// </summary>
        private bool IsNumber(string text)
        {
            int i = 0;
            return Int32.TryParse(text, out i);
        }
        
    }
}
