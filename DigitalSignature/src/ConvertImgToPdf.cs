/*
 * Turns a PDF into an image-only PDF. Each page is rendered to a JPEG by the PDFConvert converter,
 * and the JPEGs are written one per page into a new PDF whose pages take the source sizes. The
 * constructor prepares Temp/img and Temp/pdf under the user's application data folder and deletes
 * files left there, so outputs of an earlier instance are gone after it runs. Invoke uses every
 * page of the source when the file has no Page_List, or else the pages and sizes listed in
 * Page_List. It then points the file's temp fields at the new file.
 */
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using DigitalSignature.Contract;
using System;

namespace DigitalSignature
{
    public class ConvertImgToPdf
    {
        #region declarations
        /// <summary>
        /// One converter serves both render methods, and each of them sets all its options again
        /// before running it.
        /// </summary>
        private readonly PDFConvert converter;                
        public string TempImg { get; set; }
        string folderPath { get; set; }
        string TempPdf { get; set; }
        /// <summary>
        /// Passed to the converter as the JPEG quality. The constructor sets it to 10.
        /// </summary>
        public Int32 PDFQuality { get; set; }
        #endregion

        #region Constructor
        public ConvertImgToPdf()
        {
            this.PDFQuality = 10;
            converter = new PDFConvert();

            folderPath = (System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)) +  @"\SignRobo\";
            TempImg = Directorys.Create_Directory(folderPath + "Temp/img");
            TempPdf = Directorys.Create_Directory(folderPath + "Temp/pdf");
            // Only files are removed, recursively. The img and pdf folders and their subfolders
            // stay, so the paths stored above remain valid.
            foreach (var Dir in new DirectoryInfo(folderPath + "/Temp").GetDirectories())            
                this.Delete(Dir);
        }
        #endregion

        #region Private method        
        /// <summary>
        /// Recurses into subfolders first, then deletes the files of the folder itself. No folder
        /// is ever deleted.
        /// </summary>
        private void Delete(DirectoryInfo Dir)
        {
            foreach (var _Dir in Dir.GetDirectories()) this.Delete(_Dir);
            foreach (FileSystemInfo fso in new DirectoryInfo(Dir.FullName).GetFiles()) fso.Delete();            
        }

        #endregion

        #region Public method
        public FileDoamin Invoke(FileDoamin fd, string PdfPassword = null)
        {
            // The output takes the source's file name, so two sources with the same name write to
            // the same temp file.
            var TargetPath = TempPdf + "/" + fd.FileName ;            
            // A file that the viewer never laid out has no Page_List: every page is copied then.
            if (fd.Page_List.Count == 0)
                using (var reader = string.IsNullOrEmpty(PdfPassword) ? new PdfReader(fd.FullName) : new PdfReader(fd.FullName, new DigitalSign().ConvertToByte(PdfPassword)))
                    this.Invoke(fd.FullName, reader, TargetPath);
            else
                this.Process(fd, TargetPath);           
            // Both temp fields are set on the object passed in, and that same object is returned.
            fd.TempFullName = TargetPath;
            fd.TempFilePath = TempPdf;
            return fd;
        }

        /// <summary>
        /// Renders FullName to page images and writes one output page per page of pdfReader. The
        /// reader supplies only the page count and page sizes; its content is not copied.
        /// </summary>
        public void Invoke(string FullName, PdfReader pdfReader, string Target)
        {
            try
            {
              
                using (var output = new FileStream(Target, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    using (var document = new Document())
                    {
                        using (var writer = PdfWriter.GetInstance(document, output))
                        {
                            // All pages are rendered into folder 1 under TempImg before the
                            // document opens. Every call uses that same folder.
                            var SPath = this.ConvertToImage(FullName, 1);
                            document.Open();

                            for (int i = 1; i <= pdfReader.NumberOfPages; ++i)
                            {
                                // Page images are read back by their one-based page number, e.g.
                                // page 3 from 3.jpg in that folder.
                                var image = Image.GetInstance(SPath + "/" + i.ToString() + ".jpg");
                                var rect = pdfReader.GetPageSize(i);

                                image.SetAbsolutePosition(0, 0);
                                // ScaleToFit keeps the aspect ratio. The image is anchored at the
                                // bottom-left corner, so if it does not match the page, a strip at
                                // the top or right stays empty.
                                image.ScaleToFit(rect.Width, rect.Height);

                                // The size must be set before NewPage, because iText applies it to
                                // the next page started.
                                document.SetPageSize(rect);
                                document.NewPage();
                                writer.DirectContent.AddImage(image);
                            }
                            document.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Works like the reader-based Invoke, but the pages come from fd.Page_List, in its order
        /// and with its rectangles. Pages can therefore be left out, repeated or resized.
        /// </summary>
        private void Process(FileDoamin fd, string Target)
        {
            using (var output = new FileStream(Target, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (var document = new Document())
                {
                    using (var writer = PdfWriter.GetInstance(document, output))
                    {
                        var SPath = this.ConvertToImage(fd.FullName, 1);
                        document.Open();

                        foreach (var page in fd.Page_List.ToList())
                        {
                            // Index is zero-based, hence the + 1 to reach that page's image; e.g.
                            // Index 0 reads 1.jpg.
                            var image = Image.GetInstance(SPath + "/" + (page.Index + 1).ToString() + ".jpg");
                            image.SetAbsolutePosition(0, 0);
                            image.ScaleToFit(page.Rectangle.Width, page.Rectangle.Height);

                            document.SetPageSize(page.Rectangle);
                            document.NewPage();
                            writer.DirectContent.AddImage(image);
                        }
                        document.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Renders every page of filename as a JPEG into TempImg/index with FitPage on, and returns
        /// that folder.
        /// </summary>
        public string  ConvertToImage(String filename, int index)
        {
            var OutputPath = Directorys.Create_Directory(TempImg + @"/" + index.ToString());

            converter.RenderingThreads = -1;
            converter.TextAlphaBit = 4;
            converter.OutputToMultipleFile = true;
            converter.FitPage = true;
            converter.JPEGQuality = this.PDFQuality;
            converter.GraphicsAlphaBit = 4;
            converter.OutputFormat = "jpeg";

            var fi = new FileInfo(filename);           
            string OutputFilePath = string.Format("{0}\\{1}", OutputPath, ".jpg");
            converter.Convert(fi.FullName, OutputFilePath);

            return OutputPath;
        }

        /// <summary>
        /// Same as ConvertToImage except that FitPage is off.
        /// </summary>
        public string ConvertToImagePdf(String filename, int index)
        {
            var OutputPath = Directorys.Create_Directory(TempImg + @"/" + index.ToString());

            converter.RenderingThreads = -1;
            converter.TextAlphaBit = 4;
            converter.OutputToMultipleFile = true;
            converter.FitPage = false;
            converter.JPEGQuality = this.PDFQuality;
            converter.GraphicsAlphaBit = 4;
            converter.OutputFormat = "jpeg";

            var fi = new FileInfo(filename);
            string OutputFilePath = string.Format("{0}\\{1}", OutputPath, ".jpg");
            converter.Convert(fi.FullName, OutputFilePath);
            return OutputPath;
        }
               
        #endregion
    }
}
