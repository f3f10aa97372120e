/*
 * Signs or converts every file in Para.Sourcefile and writes the results into one output folder,
 * reporting progress to a BackgroundWorker along the way. SignDetached first settles the output
 * folder, then picks one path: image signatures, certificate signatures, or plain conversion
 * through PDFToImage. Para, Attr, status and Message come from the DigitalSign base class and
 * carry the settings and the outcome between these methods. Each path logs output file names
 * through ReadWriteData, pads the progress value up to 100 and then shows a closing message.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using DigitalSignature;
using DigitalSignature.Contract;
using Enumeration = DigitalSignature.Contract.Enumeration;

namespace SignPdf.Security
{
    public class Signature : DigitalSign
    {
        /// <summary>
        /// Logger shared by all paths; each processed file is recorded with a label, either "Image"
        /// or the certificate type name.
        /// </summary>
        private ReadWriteData rd = null;
        public Signature()
        {
            rd = new ReadWriteData();
        }
        /// <summary>
        /// sender must be the BackgroundWorker running this job, because every path casts it and
        /// calls ReportProgress. WithoutSign 0 signs, 1 only converts, and any other value stops
        /// after the folder step. A TargetPath that does not exist makes GetFiles throw before
        /// anything runs.
        /// </summary>
        public void SignDetached(string TargetPath, object sender, int WithoutSign = 0)
        {
            DirectoryInfo Source = new DirectoryInfo(TargetPath);
            FileSystemInfo[] files = Source.GetFiles();
            // The loop body runs at most once and never uses files[i], so it works as a check that
            // TargetPath already holds a file. If it does, a new folder named by DuplicateFolder
            // is created under Para.txtTargetpath and used instead; an empty folder is used as
            // given.
            for (int i = 0; i < files.Length; i++)
            {
                string duplicate = Directorys.DuplicateFolder(Para.txtTargetpath, Para.Txtfolder);
                TargetPath = Directorys.Create_Directory(Para.txtTargetpath + "/" + duplicate);
                break;
            }
            if (WithoutSign == 0)
            {
                // The Image certificate type stamps an image; every other type goes through
                // certificate signing.
                if (Para.DSCType == Enumeration.CertificateType.Image)
                    ImageSignatureDetached(TargetPath, sender);
                else
                    DigitalSignatureDetached(TargetPath, sender);
            }
            else if (WithoutSign == 1)
            {
                PDFToImage(TargetPath, sender);
            }
        }

        /// <summary>
        /// Progress starts at 1 and rises by one per file, so during the loop the value counts
        /// files rather than showing a percentage.
        /// </summary>
        private void PDFToImage(string TargetPath, object sender)
        {
            int progress = 1;
            try
            {
                ConvertImgToPdf convertImgToPdf = new ConvertImgToPdf();
                convertImgToPdf.PDFQuality = Para.PDFQuality;
                foreach (FileDoamin item in Para.Sourcefile)
                {
                    // A password that is neither null nor "" is converted to bytes by
                    // ConvertToByte and used to open the PDF; otherwise the PDF is opened without
                    // one. Each reader is disposed after its file.
                    using (iTextSharp.text.pdf.PdfReader reader = (Para.txtPdfPassword != "" && Para.txtPdfPassword != null) ?
                        new iTextSharp.text.pdf.PdfReader(item.FullName, ConvertToByte(Para.txtPdfPassword)) :
                        new iTextSharp.text.pdf.PdfReader(item.FullName))
                    {
                        (sender as BackgroundWorker).ReportProgress(progress);
                        string OutPut = TargetPath + "\\" + item.FileName;
                        // The log entry is written before Invoke, so a file whose conversion then
                        // throws still appears in the log.
                        rd.WriteFile(item.FileName, "Image");
                        convertImgToPdf.Invoke(item.FullName, reader, OutPut);
                        progress += 1;
                        status = true;
                    }
                }
                // Fills progress from its current value to 100 at 100 ms per step. With 3 files
                // progress is 4, so 97 steps take about 9.7 seconds; with 100 or more files
                // progress is already past 100 and nothing is padded.
                for (int item = progress; item <= 100; item++)
                {
                    (sender as BackgroundWorker).ReportProgress(item);
                    Thread.Sleep(100);
                }
                // status is set to true after each file, so it is true once any file finished; an
                // empty Sourcefile leaves whatever value it held before the call.
                if (status == true)
                    CMessageBox.OpenLocation(TargetPath, "Selected file(s) converted successfully. Please check output folder." + Environment.NewLine + "Do you want to open output folder?", "Information");
                else
                    CMessageBox.Show("Please check output folder." + Environment.NewLine + "Do you want to open output folder?");
            }
            catch (Exception ex)
            {
                // On failure the bar is still filled to 100 before the error is shown, and outputs
                // written before the failure stay in the folder.
                for (int item = progress; item <= 100; item++)
                {
                    (sender as BackgroundWorker).ReportProgress(item);
                    Thread.Sleep(100);
                }
                CMessageBox.Error(ex.Message);
            }
        }
        public void ImageSignatureDetached(string TargetPath, object sender)
        {
            int progress = 1;
            try
            {
                // With SecurePdf, each source is first run through ConvertImgToPdf with the stored
                // password. The file at the returned TempFullName is then signed in place of the
                // original.
                if (Para.SecurePdf)
                {
                    ConvertImgToPdf convertImgToPdf = new ConvertImgToPdf();
                    convertImgToPdf.PDFQuality = Para.PDFQuality;
                    foreach (FileDoamin item in Para.Sourcefile)
                    {
                        (sender as BackgroundWorker).ReportProgress(progress);
                        FileDoamin fileDomain = convertImgToPdf.Invoke(item, Para.txtPdfPassword);
                        string OutPut = TargetPath + "\\" + item.FileName;
                        rd.WriteFile(item.FileName, "Image");
                        SignImage(fileDomain.TempFullName, OutPut, item);
                        progress += 1;
                        status = true;
                    }
                }
                else
                {
                    foreach (FileDoamin item in Para.Sourcefile)
                    {
                        (sender as BackgroundWorker).ReportProgress(progress);
                        string OutPut = TargetPath + "\\" + item.FileName;
                        rd.WriteFile(item.FileName, "Image");
                        // Without SecurePdf, the original file at item.FullName is signed
                        // directly.
                        SignImage(item.FullName, OutPut, item);
                        progress += 1;
                        status = true;
                    }
                }
                for (int item = progress; item <= 100; item++)
                {
                    (sender as BackgroundWorker).ReportProgress(item);
                    Thread.Sleep(100);
                }
                if (status == true)
                    CMessageBox.OpenLocation(TargetPath, "Selected file(s) signed successfully. Please check output folder." + Environment.NewLine + "Do you want to open output folder?", "Information");
                else
                    CMessageBox.Show("Please check output folder." + Environment.NewLine + "Do you want to open output folder?");
            }
            catch (Exception ex)
            {
                for (int item = progress; item <= 100; item++)
                {
                    (sender as BackgroundWorker).ReportProgress(item);
                    Thread.Sleep(100);
                }
                CMessageBox.Error(ex.Message);
            }
        }
        /// <summary>
        /// Copies the visibility flags for the signature fields from Para onto Attr, then signs
        /// each source into TargetPath. Each output name is built from the prefix and suffix
        /// options.
        /// </summary>
        public void DigitalSignatureDetached(string TargetPath, object sender)
        {
            int progress = 1;
            try
            {
                if (Para.Postion_Type == Enumeration.AttrType.Image)
                {
                    Para.Txt_Reason = "I agree";
                    Para.Txt_Location = (Para.tCR.GetFieldValue("ST") == null) ? "" : Para.tCR.GetFieldValue("ST");
                    Para.Txt_Contact = (Para.tCR.GetFieldValue("E") == null) ? "" : Para.tCR.GetFieldValue("E");
                }
                // The Default setting always shows name, date and time; reason, location and
                // contact are forced on for the Image position type and otherwise follow Para.
                // Distinguished name and serial number keep whatever Attr already held. Any other
                // setting copies all eight flags from Para.
                if (Para.Setting_Type == Enumeration.AttrType.Default)
                {
                    Attr.isVisibleCertificateName = true;
                    Attr.isVisibleDate = true;
                    Attr.isVisibleTime = true;

                    if (Para.Postion_Type == Enumeration.AttrType.Image)
                    {
                        Attr.isVisibleReason = true;
                        Attr.isVisibleLocation = true;
                        Attr.isVisibleContact = true;
                    }
                    else
                    {
                        Attr.isVisibleReason = Para.isVisibleReason;
                        Attr.isVisibleLocation = Para.isVisibleLocation;
                        Attr.isVisibleContact = Para.isVisibleContact;
                    }
                }
                else
                {
                    Attr.isVisibleCertificateName = Para.isVisibleCertificateName;
                    Attr.isVisibleDate = Para.isVisibleDate;
                    Attr.isVisibleTime = Para.isVisibleTime;
                    Attr.isVisibleReason = Para.isVisibleReason;
                    Attr.isVisibleLocation = Para.isVisibleLocation;
                    Attr.isVisibleContact = Para.isVisibleContact;
                    Attr.isVisibleDistinguishedName = Para.isVisibleDistinguishedName;
                    Attr.isVisibleSerialNo = Para.isVisibleSerialNo;
                }
                if (Para.SecurePdf)
                {
                    ConvertImgToPdf convertImgToPdf = new ConvertImgToPdf();
                    convertImgToPdf.PDFQuality = Para.PDFQuality;
                    foreach (FileDoamin item in Para.Sourcefile)
                    {
                        (sender as BackgroundWorker).ReportProgress(progress);
                        FileDoamin fileDomain = convertImgToPdf.Invoke(item, Para.txtPdfPassword);
                        FileInfo FileName = new FileInfo(item.FullName);
                        // With file a.pdf, txtPrefix "P" and TxtSuffix "S": both options give
                        // P_a_S.pdf, prefix only gives P_a.pdf, and suffix only gives a_S.pdf.
                        string outFileName = (Para.ChkPrefix == true && Para.ChkSuffix == true) ? Para.txtPrefix + "_" + Path.GetFileNameWithoutExtension(FileName.Name) + "_" + Para.TxtSuffix + Path.GetExtension(FileName.Name) : (Para.ChkPrefix == true) ? Para.txtPrefix + "_" + FileName.Name : (Para.ChkSuffix == true) ? Path.GetFileNameWithoutExtension(FileName.Name) + "_" + Para.TxtSuffix + Path.GetExtension(FileName.Name) : FileName.Name;
                        // The log is written only after SignPdfFile returns, so a file whose
                        // signing throws is not recorded, unlike in the image path.
                        SignPdfFile(fileDomain.TempFullName, TargetPath + "\\" + outFileName, item);
                        rd.WriteFile(outFileName, Convert.ToString(Para.DSCType));
                        progress += 1;
                    }
                }
                else
                {
                    foreach (FileDoamin item in Para.Sourcefile)
                    {
                        (sender as BackgroundWorker).ReportProgress(progress);
                        FileInfo FileName = new FileInfo(item.FullName);
                        // Uses the same naming rule as the SecurePdf branch above.
                        string outFileName = (Para.ChkPrefix == true && Para.ChkSuffix == true) ? Para.txtPrefix + "_" + Path.GetFileNameWithoutExtension(FileName.Name) + "_" + Para.TxtSuffix + Path.GetExtension(FileName.Name) : (Para.ChkPrefix == true) ? Para.txtPrefix + "_" + FileName.Name : (Para.ChkSuffix == true) ? Path.GetFileNameWithoutExtension(FileName.Name) + "_" + Para.TxtSuffix + Path.GetExtension(FileName.Name) : FileName.Name;
                        SignPdfFile(item.FullName, TargetPath + "\\" + outFileName, item);
                        rd.WriteFile(outFileName, Convert.ToString(Para.DSCType));
                        progress += 1;
                    }
                }
                for (int item = progress; item <= 100; item++)
                {
                    (sender as BackgroundWorker).ReportProgress(item);
                    Thread.Sleep(100);
                }
                // This method never sets status. The value it holds after the loop chooses between
                // the success prompt and the base class Message.
                if (status == true)
                    CMessageBox.OpenLocation(TargetPath, "Selected file(s) signed successfully. Please check output folder." + Environment.NewLine + "Do you want to open output folder?", "Information");
                else
                    CMessageBox.Show(Message);
            }
            catch (Exception ex)
            {
                for (int item = progress; item <= 100; item++)
                {
                    (sender as BackgroundWorker).ReportProgress(item);
                    Thread.Sleep(100);
                }
                CMessageBox.Error(ex.Message);
            }
        }
    }
}
