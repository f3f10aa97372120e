/*
 * A WPF window that lets the user place a signature rectangle on the pages of the PDF files in
 * Pdffile_List and choose which pages receive it. BindPdfFile is the entry point: it reads each
 * PDF's page count and sizes with iTextSharp, seeds one page entry per page, and calls Printpdf to
 * restore the selected file's saved choices and show its current page as an image with the
 * rectangle drawn over it. The rectangle sits on PageCanvas, and BindData reads its canvas
 * position back into rects[0] of the page at CurIndex, so the page, file and mode handlers call it
 * before they move away. MultiPages turns the chosen mode (First, Last, Both, All, Custom,
 * Advanced) into a comma list that marks pages Enable. On close, the window's choices are stored
 * on the selected file and ReProcessFile copies the primary source file's settings and pages onto
 * every file marked primary.
 */
using DigitalSignature;
using DigitalSignature.Contract;
using iTextSharp.text.pdf;
using SignPdf.Security;
using SignPdf.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace SignPdf.Pages
{
    public partial class PDFViewver : Window
    {
        /// <summary>
        /// Replaced with a new instance each time CreateDynamicCanvasPanel redraws.
        /// Shape_MouseLeftButtonDown hands it the clicked rectangle, and
        /// MainArea_MouseLeftButtonDown and BindData release it.
        /// </summary>
        private ShapeEditor ShapeEditorControl = new ShapeEditor();
        /// <summary>
        /// The drawn signature area. BindData turns its Canvas.Left, Canvas.Top, Width and Height
        /// back into the page's rects[0].
        /// </summary>
        private Rectangle redRectangle = new Rectangle();
        /// <summary>
        /// Inner canvas that holds the rectangle and the editor. It is added to PageCanvas after
        /// PageCanvas's first child, which is kept on each redraw.
        /// </summary>
        private Canvas canvas = new Canvas();
        private PDFConvert converter = new PDFConvert();
        /// <summary>
        /// Shared with the code that opens the window, and it must be set together with _Para
        /// before BindPdfFile. The window changes its entries in place: page lists, rectangles and
        /// the saved mode, text and default-page choices.
        /// </summary>
        public IList<FileDoamin> Pdffile_List { get; set; }
        /// <summary>
        /// Matched against FileDoamin.Index through ddlFilelist.SelectedValue, not against a
        /// position in Pdffile_List.
        /// </summary>
        public int IndexPdfFile = 0;
        /// <summary>
        /// Supplies the PDF password, PDFQuality and the VersionD and VersionA flags that lock
        /// controls and change how SetRectDefault copies rectangles.
        /// </summary>
        public DSCParameters _Para;
        /// <summary>
        /// Overwritten by Print from the page image's size. desiredHeight is also the height used
        /// to flip between canvas top-based and bottom-based rectangle coordinates.
        /// </summary>
        public int desiredWidth = 1188;
        public int desiredHeight = 1682;
        /// <summary>
        /// Position of the shown page in the current file's Page_List. When BindPdfFile builds the
        /// list, each page's Index equals its position, and ProcessPdf and PageListBind rely on
        /// that when they use Index as a list position.
        /// </summary>
        private int CurIndex = 0;
        /// <summary>
        /// Position of the selected file in Pdffile_List, found by FindIndexInFileDomain. It is
        /// separate from the FileDoamin.Index values the combo boxes use, and it also names the
        /// file's image cache folder in ConvertToImage.
        /// </summary>
        private int FID { get; set; }
        private string folderPath { get; set; }
        /// <summary>
        /// Directory returned by Create_Directory for the Temp folder. It also serves as each new
        /// page's initial PagePath.
        /// </summary>
        private string Datapath { get; set; }
        /// <summary>
        /// FileDoamin.Index of the file chosen in ddlprimryfile. Window_Closed sets it, and
        /// BindPdfFile applies it as the initial selection.
        /// </summary>
        public int PrimryFileIndex { get; set; }
        public PDFViewver()
        {
            InitializeComponent();
            // Only index 0 enables the default-page mode: SetRectDefault returns early for any
            // other index outside VersionD.
            ddldefaultsign.SelectedIndex = 1;
            folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\SignRobo\\";
            Datapath = DigitalSignature.Directorys.Create_Directory(folderPath + "Temp");
            imgToPdf = new ConvertImgToPdf();
            FID = 0;
        }
        /// <summary>
        /// Created in the constructor and reused. ConvertToImage sets its PDFQuality and TempImg
        /// before each conversion.
        /// </summary>
        ConvertImgToPdf imgToPdf;

        /// <summary>
        /// Lists only files whose Primary_Custome_File is 0, meaning primary as set by
        /// rdbPrimary_Custome_File_Click. It runs again after that click so the list follows the
        /// change, and it resets the selection to the first entry.
        /// </summary>
        private void BindPrimaryFile()
        {
            ddlprimryfile.ItemsSource = Pdffile_List.Where(e => e.Primary_Custome_File == 0).ToList();
            ddlprimryfile.SelectedIndex = 0;
        }

        /// <summary>
        /// Casts each UTF-16 char to a byte, which keeps its low 8 bits. For example, "ab1" gives
        /// 97, 98, 49. The result is the password byte array that PdfReader accepts.
        /// </summary>
        private byte[] ConvertToByte(string cVal)
        {
            byte[] bValue;
            char[] cValue;
            cValue = cVal.ToCharArray();
            bValue = new byte[cValue.Length];
            for (int i = 0; i < cValue.Length; i++)
                bValue[i] = (byte)cValue[i];
            return bValue;
        }

        /// <summary>
        /// Must run after Pdffile_List, _Para, IndexPdfFile and PrimryFileIndex are set. The
        /// SelectionChanged handler is attached only after SelectedValue is assigned, so the
        /// initial selection does not run ddlFilelist_SelectionChanged.
        /// </summary>
        public void BindPdfFile()
        {
            converter.GetRevision();
            ddlFilelist.ItemsSource = Pdffile_List;
            ddlFilelist.SelectedValue = IndexPdfFile;
            ddlFilelist.SelectionChanged += ddlFilelist_SelectionChanged;
            BindPrimaryFile();
            // BindPrimaryFile selects index 0 first. This then switches to the saved primary file
            // when PrimryFileIndex matches one of the listed Index values.
            ddlprimryfile.SelectedValue = PrimryFileIndex;
            foreach (FileDoamin item in Pdffile_List)
            {
                PdfReader reader;
                // A null or empty password opens the file without one. Any other value is passed
                // as bytes.
                if (_Para.txtPdfPassword == "" || _Para.txtPdfPassword == null)
                    reader = new PdfReader(item.FullName);
                else
                    reader = new PdfReader(item.FullName, ConvertToByte(_Para.txtPdfPassword));
                // Refreshed on every call, even when the page list already exists, so MultiPages
                // and ReProcessFile see the current page count.
                item.MaxPageNumber = reader.NumberOfPages;
                #region Add Page list
                // The page list is built only once per file, so rectangles and Enable flags
                // survive reopening the window with the same list.
                if (item.Page_List.Count == 0)
                {
                    for (int pageno = 0; pageno < item.MaxPageNumber; pageno++)
                    {
                        // Each page starts with a single default Rects, because the rest of the
                        // window reads and writes rects[0] directly.
                        IList<Rects> rects = new List<Rects>();
                        Rects rect = new Rects();
                        rects.Add(rect);
                        PageLists pageLists = new PageLists
                        {
                            PageNumber = pageno + 1,
                            Index = pageno,
                            PageName = "Page " + (pageno + 1),
                            PagePath = Datapath,
                            rects = rects,
                            Rectangle = reader.GetPageSize(pageno + 1)
                        };
                        item.Page_List.Add(pageLists);
                    }
                }
                #endregion
                // Closes the reader so the PDF file is released before the next file is opened.
                reader.Close();
            }
            Printpdf();
        }

        /// <summary>
        /// VersionD disables page selection, the default-sign controls and the primary-file choice,
        /// and VersionA disables only the Advanced mode. Both flags can apply together. Nothing
        /// here enables a control again.
        /// </summary>
        private void CheckVersion()
        {
            if (_Para.VersionD)
            {
                PagesTabItem.IsEnabled = false;
                rdbAdvanced.IsEnabled = false;
                txtAdvanced.IsEnabled = false;
                ddldefaultsign.IsEnabled = false;
                txtDefaultpageno.IsEnabled = false;
                ddlprimryfile.IsEnabled = false;
            }
            if (_Para.VersionA)
            {
                rdbAdvanced.IsEnabled = false;
                txtAdvanced.IsEnabled = false;
            }
        }
        #region PRIVATE FUNCTIONS
        /// <summary>
        /// Restores the selected file's saved state into the controls and then renders. FID must be
        /// computed first, because every later Pdffile_List[FID] access depends on it. Any
        /// exception, including a -1 FID from an unmatched selection, is shown in a message box.
        /// </summary>
        private void Printpdf()
        {
            try
            {
                CheckVersion();
                FID = FindIndexInFileDomain();
                Pdfviewrbpagebutton = Pdffile_List[FID].Pdfviewrbpagebutton;
                // A null or unknown mode matches no case, so the radio buttons keep their current
                // state.
                switch (Pdfviewrbpagebutton)
                {
                    case "First":
                        rdbfirst.IsChecked = true;
                        break;
                    case "Last":
                        rdblast.IsChecked = true;
                        break;
                    case "Both":
                        rdbboth.IsChecked = true;
                        break;
                    case "All":
                        rdbAll.IsChecked = true;
                        break;
                    case "Custom":
                        rdbcustome.IsChecked = true;
                        txtCustom.Text = Pdffile_List[FID].pdfviewtextboxvalue;
                        txtCustom.IsEnabled = true;
                        break;
                    case "Advanced":
                        rdbAdvanced.IsChecked = true;
                        txtAdvanced.Text = Pdffile_List[FID].pdfviewtextboxvalue;
                        txtAdvanced.IsEnabled = true;
                        break;
                }
                ddldefaultsign.SelectedIndex = Pdffile_List[FID].ddldefaultsign;
                txtDefaultpageno.Text = Pdffile_List[FID].txtDefaultpageno;
                Pdfviewrbpagebutton = Pdffile_List[FID].Pdfviewrbpagebutton;
                pdfviewtextboxvalue = Pdffile_List[FID].pdfviewtextboxvalue;
                // 0 means primary and 1 means custom, the same values that
                // rdbPrimary_Custome_File_Click writes.
                if (Pdffile_List[FID].Primary_Custome_File == 0)
                    rdbPrimaryFile.IsChecked = true;
                else if (Pdffile_List[FID].Primary_Custome_File == 1)
                    rdbCustomFile.IsChecked = true;
                // ProcessPdf shows the saved current page first. PageListBind(string) then goes
                // through MultiPages, which moves CurIndex to the mode's first page and renders
                // again.
                ProcessPdf(Pdffile_List);
                PageListBind(Pdfviewrbpagebutton);
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the page-button grid from the current file's Page_List. Each row holds four slots
        /// with an index, page number, enabled flag, visibility and colours, and Tid numbers the
        /// rows from 0. The default page's colour takes precedence over the current page's colour
        /// when they are the same page.
        /// </summary>
        private void PageListBind()
        {
            IList<PdfPagesList> pages = new List<PdfPagesList>();
            int tid = 0;
            int currentPageNumber = 0;
            // The shown page is found by Index. If no page matches, currentPageNumber stays 0,
            // which matches no page, so no slot gets the current-page colour.
            PageLists currentPage = Pdffile_List[FID].Page_List.Where(e => e.Index == CurIndex).SingleOrDefault();
            if (currentPage != null) currentPageNumber = currentPage.PageNumber;
            // The grid shows four pages per row to match the four DataGrid columns.
            // defaultPageNumber is 0 when no default page is typed. Example: 10 pages give 3 rows,
            // and slots 3 and 4 of the last row are hidden.
            int defaultPageNumber = txtDefaultpageno.Text.Trim() == "" ? 0 : Convert.ToInt32(txtDefaultpageno.Text.Trim());
            for (int i = 0; i < Pdffile_List[FID].Page_List.Count; i = i + 4)
            {
                PdfPagesList row = new PdfPagesList
                {
                    Tid = tid
                };
                #region List 1

                if (i < Pdffile_List[FID].Page_List.Count)
                {
                    // Slot 1 takes the row's first position i. Enable1 comes from the page's
                    // Enable flag, which PageListBind(string) sets from the chosen mode.
                    if (i < Pdffile_List[FID].Page_List.Count)
                    {
                        row.Index1 = i;
                        row.PageNumber1 = Pdffile_List[FID].Page_List[i].PageNumber;
                        row.Enable1 = Pdffile_List[FID].Page_List[i].Enable;
                        row.Visible1 = "Visible";
                        row.color1 = "#CECECE";
                        row.Fontcolor1 = "#000000";
                        if (defaultPageNumber == Pdffile_List[FID].Page_List[i].PageNumber) { row.color1 = "#C64B14"; row.Fontcolor1 = "#000000"; }
                        else if (currentPageNumber == Pdffile_List[FID].Page_List[i].PageNumber) { row.color1 = "#8522BD"; row.Fontcolor1 = "#FFFFFF"; }
                    }
                    else
                    {
                        row.Index1 = i;
                        row.PageNumber1 = 0;
                        row.Enable1 = false;
                        row.Visible1 = "Hidden";
                        row.color1 = "#CECECE";
                        row.Fontcolor1 = "#000000";
                    }
                    #endregion
                    #region List 2
                    // Positions past the end of the list get a hidden, disabled slot with page
                    // number 0. For example, with 10 pages, row 2 has i = 8, and slots at
                    // positions 10 and 11 are hidden.
                    int x2 = i + 1;
                    if (x2 < Pdffile_List[FID].Page_List.Count)
                    {
                        row.Index2 = x2;
                        row.PageNumber2 = Pdffile_List[FID].Page_List[x2].PageNumber;
                        row.Enable2 = Pdffile_List[FID].Page_List[x2].Enable;
                        row.Visible2 = "Visible";
                        row.color2 = "#CECECE";
                        row.Fontcolor2 = "#000000";
                        if (defaultPageNumber == Pdffile_List[FID].Page_List[x2].PageNumber) { row.color2 = "#C64B14"; row.Fontcolor2 = "#000000"; }
                        else if (currentPageNumber == Pdffile_List[FID].Page_List[x2].PageNumber) { row.color2 = "#8522BD"; row.Fontcolor2 = "#FFFFFF"; }
                    }
                    else
                    {
                        row.Index2 = x2;
                        row.PageNumber2 = 0;
                        row.Enable2 = false;
                        row.Visible2 = "Hidden";
                        row.color2 = "#CECECE";
                        row.Fontcolor2 = "#000000";
                    }
                    #endregion
                    #region List 3
                    int x3 = x2 + 1;
                    if (x3 < Pdffile_List[FID].Page_List.Count)
                    {
                        row.Index3 = x3;
                        row.PageNumber3 = Pdffile_List[FID].Page_List[x3].PageNumber;
                        row.Enable3 = Pdffile_List[FID].Page_List[x3].Enable;
                        row.Visible3 = "Visible";
                        row.color3 = "#CECECE";
                        row.Fontcolor3 = "#000000";
                        if (defaultPageNumber == Pdffile_List[FID].Page_List[x3].PageNumber) { row.color3 = "#C64B14"; row.Fontcolor3 = "#000000"; }
                        else if (currentPageNumber == Pdffile_List[FID].Page_List[x3].PageNumber) { row.color3 = "#8522BD"; row.Fontcolor3 = "#FFFFFF"; }
                    }
                    else
                    {
                        row.Index3 = x3;
                        row.PageNumber3 = 0;
                        row.Enable3 = false;
                        row.Visible3 = "Hidden";
                        row.color3 = "#CECECE";
                        row.Fontcolor3 = "#000000";
                    }
                    #endregion
                    #region List 4
                    int x4 = x3 + 1;
                    if (x4 < Pdffile_List[FID].Page_List.Count)
                    {
                        row.Index4 = x4;
                        row.PageNumber4 = Pdffile_List[FID].Page_List[x4].PageNumber;
                        row.Enable4 = Pdffile_List[FID].Page_List[x4].Enable;
                        row.Visible4 = "Visible";
                        row.color4 = "#CECECE";
                        row.Fontcolor4 = "#000000";
                        if (defaultPageNumber == Pdffile_List[FID].Page_List[x4].PageNumber) { row.color4 = "#C64B14"; row.Fontcolor4 = "#000000"; }
                        else if (currentPageNumber == Pdffile_List[FID].Page_List[x4].PageNumber) { row.color4 = "#8522BD"; row.Fontcolor4 = "#FFFFFF"; }
                    }
                    else
                    {
                        row.Index4 = x4;
                        row.PageNumber4 = 0;
                        row.Enable4 = false;
                        row.Visible4 = "Hidden";
                        row.color4 = "#CECECE";
                        row.Fontcolor4 = "#000000";
                    }
                    #endregion
                    // One row is added for each group of four pages.
                    pages.Add(row);
                    tid = tid + 1;
                }
                else
                    break;
            }
            // A new list is assigned on every call, so the grid rebinds from scratch.
            pagelist.ItemsSource = pages;
        }
        /// <summary>
        /// Marks which pages receive the signature in the given mode. Every page is cleared first,
        /// so pages from the previous mode do not stay enabled. Then each number MultiPages returns
        /// is looked up, and numbers with no page, such as the leading 0, are skipped by the null
        /// check.
        /// </summary>
        private void PageListBind(string page)
        {
            foreach (PageLists item in Pdffile_List[FID].Page_List) item.Enable = false;
            string[] list = MultiPages(page).Split(',');
            for (int i = 0; i < list.Length; i++)
            {
                PageLists pageLists = Pdffile_List[FID].Page_List.Where(e => e.PageNumber == Convert.ToInt32(list[i])).SingleOrDefault();
                // pageLists.Index is used as the list position, which holds when the list was
                // built in order by BindPdfFile.
                if (pageLists != null) Pdffile_List[FID].Page_List[pageLists.Index].Enable = true;
            }
            PageListBind();
        }
        /// <summary>
        /// Shows an image file as the page and sizes PageImage and PageCanvas to the image's pixel
        /// size divided by 1.76. For example, a 2091 x 2958 image gives a 1188 x 1681 canvas, and
        /// those values become desiredWidth and desiredHeight for the rectangle's coordinate flip.
        /// </summary>
        public void Print(string filepath)
        {
            System.Drawing.Image img = System.Drawing.Image.FromFile(filepath);
            BitmapSource bitmap = BitmapHelper.ToBitmapSource(img);
            PageImage.Source = bitmap;
            desiredWidth = Convert.ToInt32(img.Width / 1.76);
            desiredHeight = Convert.ToInt32(img.Height / 1.76);
            PageImage.Width = desiredWidth;
            PageImage.Height = desiredHeight;
            PageCanvas.Width = desiredWidth;
            PageCanvas.Height = desiredHeight;
            UpdateImageZoom();
            // Image.FromFile keeps the file locked until the image is disposed. The BitmapSource
            // is created first, so the image can be disposed here.
            img.Dispose();
        }
        /// <summary>
        /// Returns the cached JPEG path for a page of the current file: the folder Create_Directory
        /// returns for Temp/PdfImg/{FID}, then /0/{page}.jpg. For example, FID 2 and page 5 give
        /// .../PdfImg/2/0/5.jpg. The whole PDF is converted only when that page's image is missing.
        /// Because the cache is keyed by FID, it is tied to the file's position in the list.
        /// </summary>
        private string ConvertToImage(int pagenumber)
        {
            FileInfo fileinfo = new FileInfo(Pdffile_List[FID].FullName);
            imgToPdf.PDFQuality = _Para.PDFQuality;
            imgToPdf.TempImg = DigitalSignature.Directorys.Create_Directory(folderPath + "Temp/PdfImg/" + FID.ToString());
            string imagepath = imgToPdf.TempImg + "/0/" + pagenumber.ToString() + ".jpg";
            FileInfo bitmapsource = new FileInfo(imagepath);
            if (!bitmapsource.Exists)
            {
                imgToPdf.ConvertToImagePdf(fileinfo.FullName, 0);
            }
            return imagepath;
        }
        #endregion
        #region Create dynamiccanvas panel
        /// <summary>
        /// Rebuilds the rectangle from the model for the page at CurIndex. indx selects the rect
        /// used for the shape, while the text boxes always show rects[0]. Every call in this window
        /// passes 0.
        /// </summary>
        private void CreateDynamicCanvasPanel(int indx)
        {
            try
            {
                //clear existing rectangle if any
                PageCanvas.Children.RemoveRange(1, PageCanvas.Children.Count - 1);
                //clear existing rectangle & shape object if any
                canvas.Children.RemoveRange(0, canvas.Children.Count);
                //set all control object empty
                redRectangle = new Rectangle();
                ShapeEditorControl = new ShapeEditor();
                canvas = new Canvas();
                //get rect points
                int bottom = Convert.ToInt32(Pdffile_List[FID].Page_List[CurIndex].rects[indx].Bottom);
                int height = Convert.ToInt32(Pdffile_List[FID].Page_List[CurIndex].rects[indx].Height);
                int width = Convert.ToInt32(Pdffile_List[FID].Page_List[CurIndex].rects[indx].Width);
                int left = Convert.ToInt32(Pdffile_List[FID].Page_List[CurIndex].rects[indx].Left);
                //set text
                txtLeft.Text = Convert.ToString(Pdffile_List[FID].Page_List[CurIndex].rects[0].Left);
                TxtBottom.Text = Convert.ToString(Pdffile_List[FID].Page_List[CurIndex].rects[0].Bottom);
                TxtHeight.Text = Convert.ToString(Pdffile_List[FID].Page_List[CurIndex].rects[0].Height);
                TxtWidth.Text = Convert.ToString(Pdffile_List[FID].Page_List[CurIndex].rects[0].Width);
                //set rect color, stroke & point
                redRectangle.Width = width;
                redRectangle.Height = height;
                redRectangle.Stroke = new SolidColorBrush(Colors.Black);
                redRectangle.Fill = new SolidColorBrush(Color.FromRgb(133, 34, 189));
                Canvas.SetLeft(redRectangle, left);
                // The model stores the distance from the bottom edge, while the canvas measures
                // from the top. For example, with desiredHeight 1682, bottom 100 and height 50,
                // the top is 1682 - 100 - 50 = 1532.
                Canvas.SetTop(redRectangle, desiredHeight - bottom - height);
                //add event
                canvas.MouseLeftButtonDown += MainArea_MouseLeftButtonDown;
                canvas.MouseLeave += Canvas_MouseMove;
                // A click on the rectangle captures it in the editor for moving or resizing.
                redRectangle.MouseLeftButtonDown += Shape_MouseLeftButtonDown;
                //create canvas panel
                ShapeEditorControl.Height = height;
                ShapeEditorControl.Width = width;
                canvas.Children.Add(redRectangle);
                // The editor is added after the rectangle, so it is drawn on top of it.
                canvas.Children.Add(ShapeEditorControl);
                PageCanvas.Children.Add(canvas);
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Wired to MouseLeave, not MouseMove. It saves the rectangle's position for the current
        /// page.
        /// </summary>
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            BindData(CurIndex);
        }
        private void Shape_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShapeEditorControl.CaptureElement(sender as FrameworkElement, e);
            // Marking the event handled stops it from bubbling to the canvas, where
            // MainArea_MouseLeftButtonDown would release the element just captured.
            e.Handled = true;
        }

        private void MainArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShapeEditorControl.ReleaseElement();
        }
        #endregion
        #region Zoom rectangle image
        /// <summary>
        /// LayoutTransform scales the canvas's layout size as well as its drawing, so the
        /// surrounding layout grows with the zoom. The null check covers ValueChanged events raised
        /// while the XAML is still loading and the named elements are not yet assigned.
        /// </summary>
        private void UpdateImageZoom()
        {
            // Using the current slider value
            // apply a scaletransform to the image
            Slider slider = ZoomSlider;
            Canvas pageCanvas = PageCanvas;
            if (pageCanvas == null || slider == null) return;
            double scale = slider.Value;
            pageCanvas.LayoutTransform = new ScaleTransform(scale, scale);
        }
        #endregion

        #region Buttons Click
        /// <summary>
        /// Writes the typed coordinates into the model, redraws the rectangle from them, and then
        /// reads the rectangle back through BindData so the text boxes and the copy rules in
        /// SetRectDefault agree. Each box must contain an integer, or Convert.ToInt32 throws.
        /// </summary>
        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Bottom = Convert.ToInt32(TxtBottom.Text);
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Height = Convert.ToInt32(TxtHeight.Text);
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Left = Convert.ToInt32(txtLeft.Text);
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Width = Convert.ToInt32(TxtWidth.Text);
            CreateDynamicCanvasPanel(0);
            BindData(CurIndex);
        }
        /// <summary>
        /// Stores the coordinates as OnSaveClick does and then opens the Templates window modally
        /// with the same _Para.
        /// </summary>
        private void OnSaveAsProfileClick(object sender, RoutedEventArgs e)
        {
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Bottom = Convert.ToInt32(TxtBottom.Text);
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Height = Convert.ToInt32(TxtHeight.Text);
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Left = Convert.ToInt32(txtLeft.Text);
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Width = Convert.ToInt32(TxtWidth.Text);
            CreateDynamicCanvasPanel(0);
            BindData(CurIndex);
            Templates templates = new Templates(_Para);
            templates.ShowDialog();
        }
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
        /// <summary>
        /// Shows the page at CurIndex. An existing image file at PagePath is reused. Otherwise the
        /// page is converted, and the new path is stored so later visits skip conversion. The
        /// rectangle is redrawn afterwards because Print resizes the canvas. A null list does
        /// nothing.
        /// </summary>
        private void ProcessPdf(IList<FileDoamin> data)
        {
            try
            {
                if (data == null) return;
                // This changes nothing when a page's Index equals its position, which is how
                // BindPdfFile builds the list.
                CurIndex = data[FID].Page_List[CurIndex].Index;
                if ((new FileInfo(data[FID].Page_List[CurIndex].PagePath)).Exists)
                {
                    Print(data[FID].Page_List[CurIndex].PagePath);
                }
                else
                {
                    data[FID].Page_List[CurIndex].PagePath = ConvertToImage(data[FID].Page_List[CurIndex].PageNumber);
                    Print(data[FID].Page_List[CurIndex].PagePath);
                }
                CreateDynamicCanvasPanel(0);
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message);
            }
        }

        private void OnZoomChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateImageZoom();
        }
        /// <summary>
        /// Saves the on-screen rectangle into rects[0] of the page at index, reversing the flip in
        /// CreateDynamicCanvasPanel. It then runs SetRectDefault to copy the rectangle to other
        /// pages. A negative index skips the save but still copies, and any exception is ignored.
        /// </summary>
        private void BindData(int index)
        {
            try
            {
                if (index >= 0)
                {
                    //save current coordinate
                    ShapeEditorControl.ReleaseElement();
                    // This is the inverse of the top calculation. For example, 1682 - 50 - 1532
                    // gives bottom = 100.
                    Pdffile_List[FID].Page_List[index].rects[0].Bottom = Convert.ToInt32(desiredHeight - redRectangle.Height - Canvas.GetTop(redRectangle));
                    Pdffile_List[FID].Page_List[index].rects[0].Height = Convert.ToInt32(redRectangle.Height);
                    Pdffile_List[FID].Page_List[index].rects[0].Left = Convert.ToInt32(Canvas.GetLeft(redRectangle));
                    Pdffile_List[FID].Page_List[index].rects[0].Width = Convert.ToInt32(redRectangle.Width);
                    //bind to textboxr
                    txtLeft.Text = Convert.ToString(Pdffile_List[FID].Page_List[index].rects[0].Left);
                    TxtBottom.Text = Convert.ToString(Pdffile_List[FID].Page_List[index].rects[0].Bottom);
                    TxtHeight.Text = Convert.ToString(Pdffile_List[FID].Page_List[index].rects[0].Height);
                    TxtWidth.Text = Convert.ToString(Pdffile_List[FID].Page_List[index].rects[0].Width);
                }
                SetRectDefault();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Copies a rectangle to other pages. Under VersionD, the current page's rects[0]
        /// overwrites every rect of every page in every file. Otherwise it acts only in
        /// default-page mode (index 0). If the typed page exists in the current file, that page's
        /// rects[0] is copied to rects[0] of every page of every primary file. For example, default
        /// page 2 with its rectangle at left 40 puts left 40 on all pages of those files. Empty or
        /// non-numeric text throws and is ignored.
        /// </summary>
        private void SetRectDefault()
        {
            try
            {
                if (_Para.VersionD)
                {
                    var bottom = Pdffile_List[FID].Page_List[CurIndex].rects[0].Bottom;
                    var height = Pdffile_List[FID].Page_List[CurIndex].rects[0].Height;
                    var left = Pdffile_List[FID].Page_List[CurIndex].rects[0].Left;
                    var width = Pdffile_List[FID].Page_List[CurIndex].rects[0].Width;
                    // ToList iterates over a copy of the list.
                    foreach (FileDoamin file in Pdffile_List.ToList())
                    {
                        foreach (PageLists page in file.Page_List)
                        {
                            foreach (Rects rect in page.rects.ToList())
                            {
                                rect.Bottom = bottom;
                                rect.Height = height;
                                rect.Left = left;
                                rect.Width = width;
                            }
                        }
                    }
                }
                else
                {
                    if (ddldefaultsign.SelectedIndex != 0) return;
                    PageLists pageLists = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == Convert.ToInt32(txtDefaultpageno.Text.Trim())).SingleOrDefault();
                    if (pageLists != null)
                    {
                        foreach (FileDoamin file in Pdffile_List.Where(e => e.Primary_Custome_File == 0).ToList())
                        {
                            foreach (PageLists page in file.Page_List)
                            {
                                page.rects[0].Bottom = pageLists.rects[0].Bottom;
                                page.rects[0].Left = pageLists.rects[0].Left;
                                page.rects[0].Width = pageLists.rects[0].Width;
                                page.rects[0].Height = pageLists.rects[0].Height;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Stores the window's choices on the selected file before ReProcessFile runs. When that
        /// file is also the primary source, the copy then carries the latest mode, text and
        /// rectangle. BindData first saves the rectangle's final position.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Pdffile_List[FID].ddldefaultsign = ddldefaultsign.SelectedIndex;
            Pdffile_List[FID].txtDefaultpageno = txtDefaultpageno.Text;
            Pdffile_List[FID].CurIndex = CurIndex;
            Pdffile_List[FID].Pdfviewrbpagebutton = Pdfviewrbpagebutton;
            Pdffile_List[FID].pdfviewtextboxvalue = pdfviewtextboxvalue;
            PrimryFileIndex = Convert.ToInt32(ddlprimryfile.SelectedValue);
            BindData(CurIndex);
            ReProcessFile();
        }
        /// <summary>
        /// CommandParameter holds the page number. BindData runs before CurIndex changes, so the
        /// current rectangle is saved to the page being left and not to the new one. An unknown
        /// page number gives null, and the resulting exception is shown in a message box.
        /// </summary>
        private void btnGetPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var Page = (sender as Button).CommandParameter;
                BindData(CurIndex);
                CurIndex = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == Convert.ToInt32(Page)).SingleOrDefault().Index;
                ProcessPdf(Pdffile_List);
                PageListBind();
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Current page-selection mode, using the same strings as the radio buttons'
        /// CommandParameter values and the cases in Printpdf and MultiPages.
        /// </summary>
        public string Pdfviewrbpagebutton { get; set; }
        /// <summary>
        /// Both text boxes are cleared and disabled before the pages are recalculated. MultiPages
        /// enables the Custom or Advanced box itself, so both are disabled again and only the box
        /// for the chosen mode is enabled afterwards.
        /// </summary>
        private void rdbPages_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var data = (sender as ButtonBase).CommandParameter;
                txtCustom.IsEnabled = false;
                txtAdvanced.IsEnabled = false;
                txtCustom.Text = "";
                txtAdvanced.Text = "";
                Pdfviewrbpagebutton = Convert.ToString(data);
                PageListBind(Pdfviewrbpagebutton);
                txtCustom.IsEnabled = false;
                txtAdvanced.IsEnabled = false;
                if (Pdfviewrbpagebutton == "Custom")
                {
                    txtCustom.IsEnabled = true;
                }
                else if (Pdfviewrbpagebutton == "Advanced")
                {
                    txtAdvanced.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Returns the page numbers for a mode as a comma list that starts with 0. It also saves
        /// the current rectangle, moves CurIndex to the mode's first page and renders that page.
        /// pdfviewtextboxvalue is cleared and is set again only for Custom and Advanced. An unknown
        /// mode returns "0" and leaves the page where it is.
        /// </summary>
        private string MultiPages(string page)
        {
            pdfviewtextboxvalue = "";

            int NumberOfPages = Pdffile_List[FID].MaxPageNumber;
            string pageNumbers = "0";
            PageLists shownPage = new PageLists();
            int start = 0;
            switch (page)
            {
                case "First":
                    pageNumbers = "1";
                    // SingleOrDefault returns null when the page is missing, for example with an
                    // empty page list. The access to shownPage.Index then throws, and the calling
                    // handler shows the message.
                    shownPage = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == 1).SingleOrDefault();
                    // The rectangle is saved to the page being left before CurIndex moves.
                    BindData(CurIndex);
                    CurIndex = shownPage.Index;
                    ProcessPdf(Pdffile_List);
                    break;
                case "Last":
                    pageNumbers = Convert.ToString(NumberOfPages);
                    shownPage = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == NumberOfPages).SingleOrDefault();
                    BindData(CurIndex);
                    CurIndex = shownPage.Index;
                    ProcessPdf(Pdffile_List);
                    break;
                case "Both":
                    // For a single-page file this gives "1,1", and both entries enable the same
                    // page.
                    pageNumbers = "1," + Convert.ToString(NumberOfPages);
                    shownPage = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == 1).SingleOrDefault();
                    BindData(CurIndex);
                    CurIndex = shownPage.Index;
                    ProcessPdf(Pdffile_List);
                    break;
                case "All":
                    pageNumbers = "0";
                    for (int i = 1; i <= NumberOfPages; i++)
                    {
                        // pageNumbers already starts as "0", so the result always leads with a 0
                        // that matches no page. Example: 3 pages give "0,1,2,3". PageListBind
                        // ignores the 0.
                        pageNumbers = pageNumbers + (pageNumbers == "" ? "" : ",") + i;
                    }
                    shownPage = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == 1).SingleOrDefault();
                    BindData(CurIndex);
                    CurIndex = shownPage.Index;
                    ProcessPdf(Pdffile_List);
                    break;
                // Custom accepts single pages and ranges. For example, "2-4,7" on 10 pages gives
                // "0,2,3,4,7". An empty bound falls back: "5-" covers pages 5 to 10, and "-3"
                // starts from the previous start value (0 at first), so pages 1 to 3 pass the
                // range check. Out-of-range numbers are dropped. Duplicates are kept here, unlike
                // in Advanced.
                case "Custom":
                    pageNumbers = "0";
                    txtCustom.IsEnabled = true;
                    pdfviewtextboxvalue = txtCustom.Text.Trim();
                    var ranges = pdfviewtextboxvalue.Split(',');
                    for (int i = 0; i < ranges.Length; i++)
                    {
                        string range = ranges[i];
                        // Only the whole entry is trimmed, but Int32.TryParse also accepts
                        // surrounding spaces, so "2 - 4" still parses as 2 to 4.
                        var bounds = range.Trim().Split('-');
                        if (bounds.Length == 2)
                        {
                            int end = NumberOfPages;
                            if (IsNumber(bounds[0])) start = Convert.ToInt32(bounds[0]);
                            if (IsNumber(bounds[1])) end = Convert.ToInt32(bounds[1]);
                            for (int m = start; m <= end; m++)
                            {
                                if (m > 0 & m <= NumberOfPages)
                                    pageNumbers = pageNumbers + (pageNumbers == "" ? "" : ",") + m;
                            }
                        }
                        else if (bounds.Length == 1)
                        {
                            if (IsNumber(bounds[0])) start = Convert.ToInt32(bounds[0]);
                            if (start > 0 & start <= NumberOfPages)
                                pageNumbers = pageNumbers + (pageNumbers == "" ? "" : ",") + start;
                        }
                    }
                    // start holds the lower bound of the last entry parsed, so that page is shown.
                    // In the example "2-4,7", page 7 is shown. If no usable page was parsed, page
                    // 1 is shown.
                    if (start == 0 || start > NumberOfPages) start = 1;
                    shownPage = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == start).SingleOrDefault();
                    BindData(CurIndex);
                    CurIndex = shownPage.Index;
                    ProcessPdf(Pdffile_List);
                    break;
                // Advanced accepts only single page numbers. Entries that do not parse as numbers,
                // or that fall outside 1 to the page count, are dropped.
                case "Advanced":
                    pageNumbers = "0";
                    txtAdvanced.IsEnabled = true;
                    pdfviewtextboxvalue = txtAdvanced.Text.Trim();
                    var numbers = pdfviewtextboxvalue.Split(',');
                    for (int i = 0; i < numbers.Length; i++)
                    {
                        string number = numbers[i];
                        if (IsNumber(number))
                        {
                            int pageNumber = Convert.ToInt32(number);
                            if (pageNumber > 0 & pageNumber <= NumberOfPages)
                                pageNumbers = pageNumbers + (pageNumbers == "" ? "" : ",") + pageNumber;
                        }
                    }
                    // Distinct drops repeated pages. Values[0] is always the leading "0", so
                    // Values[1] is the first valid page, and that page is shown. Example: "3,5,3"
                    // on 10 pages gives pageNumbers "0,3,5" and shows page 3.
                    List<string> Values = pageNumbers.ToLower().Split(',').Distinct().ToList();
                    pageNumbers = string.Join(",", Values);
                    // When no valid page remains, Values holds only "0", and page 1 is shown.
                    start = Values.Count <= 1 ? 1 : Convert.ToInt32(Values[1]);
                    shownPage = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == start).SingleOrDefault();
                    BindData(CurIndex);
                    CurIndex = shownPage.Index;
                    ProcessPdf(Pdffile_List);
                    break;
            }
            return pageNumbers;
        }
        /// <summary>
        /// Int32.TryParse with its default style allows surrounding white space and a leading sign,
        /// so " 4" and "-3" both count as numbers.
        /// </summary>
        private bool IsNumber(string text)
        {
            int n = 0;
            return Int32.TryParse(text, out n);
        }
        /// <summary>
        /// PreviewTextInput filter: setting Handled to true rejects typed text that contains
        /// anything other than digits and commas.
        /// </summary>
        public void NumbersComma(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9,]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        /// <summary>
        /// Inside the character class, the "-" after the range 0-9 is a literal hyphen, so digits,
        /// hyphens and commas are allowed.
        /// </summary>
        public void NumbersDess(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9-,]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        /// <summary>
        /// Allows digits only.
        /// </summary>
        public void Numbers(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Text of the active Custom or Advanced box, saved per file so Printpdf can restore it.
        /// </summary>
        public string pdfviewtextboxvalue { get; set; }
        /// <summary>
        /// Shared by both text boxes, which are told apart by Name. Non-empty text switches to that
        /// box's mode, while empty text keeps the current mode. The pages are recalculated on every
        /// change, which also renders the mode's first page again.
        /// </summary>
        private void txtCustom_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var texboxname = (sender as FrameworkElement).Name;
                if (texboxname == "txtCustom" && txtCustom.Text.Trim() != "") Pdfviewrbpagebutton = "Custom";
                else if (texboxname == "txtAdvanced" && txtAdvanced.Text.Trim() != "") Pdfviewrbpagebutton = "Advanced";
                PageListBind(Pdfviewrbpagebutton);
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Jumps to the typed default page. Empty text is ignored. A number with no matching page
        /// gives null, and the resulting exception is shown in a message box.
        /// </summary>
        private void txtDefaultpageno_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtDefaultpageno.Text.Trim() != "")
                {
                    CurIndex = Pdffile_List[FID].Page_List.Where(t => t.PageNumber == Convert.ToInt32(txtDefaultpageno.Text.Trim())).SingleOrDefault().Index;
                    ProcessPdf(Pdffile_List);
                    PageListBind();
                }
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Index 0 is the default-page mode. Other selections disable the box and clear its text.
        /// </summary>
        private void ddldefaultsign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ddldefaultsign.SelectedIndex == 0)
            {
                txtDefaultpageno.IsEnabled = true;
            }
            else
            {
                txtDefaultpageno.IsEnabled = false;
                txtDefaultpageno.Text = "";
            }
        }
        /// <summary>
        /// Replaces rects[0] of the current page with the values of a newly constructed Rects, then
        /// redraws and saves the rectangle.
        /// </summary>
        private void OnResetClick(object sender, RoutedEventArgs e)
        {
            Rects rects = new Rects();
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Bottom = rects.Bottom;
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Height = rects.Height;
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Left = rects.Left;
            Pdffile_List[FID].Page_List[CurIndex].rects[0].Width = rects.Width;
            CreateDynamicCanvasPanel(0);
            BindData(CurIndex);
        }
        /// <summary>
        /// Stores the outgoing file's rectangle and choices while FID still points to it. Printpdf
        /// then computes FID from the new selection. CurIndex resets to 0, so the new file opens at
        /// the first position of its page list.
        /// </summary>
        private void ddlFilelist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BindData(CurIndex);
            Pdffile_List[FID].ddldefaultsign = ddldefaultsign.SelectedIndex;
            Pdffile_List[FID].txtDefaultpageno = txtDefaultpageno.Text;
            Pdffile_List[FID].Pdfviewrbpagebutton = Pdfviewrbpagebutton;
            Pdffile_List[FID].pdfviewtextboxvalue = pdfviewtextboxvalue;
            CurIndex = 0;
            IndexPdfFile = Convert.ToInt32(ddlFilelist.SelectedValue);
            Printpdf();
        }
        private FileDoamin GetFileDoamin()
        {
            int index = Convert.ToInt32(ddlFilelist.SelectedValue);
            return Pdffile_List.Where(e => e.Index == index).SingleOrDefault();
        }
        /// <summary>
        /// Maps the selected FileDoamin.Index to a list position. No match gives IndexOf(null),
        /// which is -1. Duplicate Index values make SingleOrDefault throw.
        /// </summary>
        private int FindIndexInFileDomain()
        {
            int index = Convert.ToInt32(ddlFilelist.SelectedValue);
            return Pdffile_List.IndexOf(Pdffile_List.Where(e => e.Index == index).SingleOrDefault());
        }
        /// <summary>
        /// "Primary" stores 0 and "Custom" stores 1. The primary combo box is then rebuilt, which
        /// resets its selection to the first entry.
        /// </summary>
        private void rdbPrimary_Custome_File_Click(object sender, RoutedEventArgs e)
        {
            string data = Convert.ToString((sender as ButtonBase).CommandParameter);
            if (data == "Primary")
                Pdffile_List[FID].Primary_Custome_File = 0;
            if (data == "Custom")
                Pdffile_List[FID].Primary_Custome_File = 1;
            BindPrimaryFile();
        }

        /// <summary>
        /// The source is the file chosen in ddlprimryfile. Every primary file, the source included,
        /// takes its mode, text and default-sign settings. Pages with the same Index copy Added and
        /// Enable and share the source page's rects list itself, so later edits to one affect all
        /// of them. Pages beyond the source's length are enabled by mode rule. Custom and Advanced
        /// leave them as they were.
        /// </summary>
        private  void ReProcessFile()
        {
            IList<FileDoamin> Fileprimary_list = Pdffile_List.Where(e=> e.Primary_Custome_File == 0).ToList();
            FileDoamin primaryFile = Pdffile_List.Where(e => e.Index == Convert.ToInt32(ddlprimryfile.SelectedValue)).SingleOrDefault();
            foreach (FileDoamin file in Fileprimary_list.ToList())
            {
                file.Pdfviewrbpagebutton = primaryFile.Pdfviewrbpagebutton;
                file.pdfviewtextboxvalue = primaryFile.pdfviewtextboxvalue;
                file.ddldefaultsign = primaryFile.ddldefaultsign;
                file.txtDefaultpageno = primaryFile.txtDefaultpageno;
                foreach (PageLists page in file.Page_List)
                {
                    PageLists primaryPage = primaryFile.Page_List.Where(e => e.Index == page.Index).SingleOrDefault();
                    if(primaryPage!=null)
                    {
                        page.Added = primaryPage.Added;
                        page.rects = primaryPage.rects;
                        page.Enable = primaryPage.Enable;
                    }
                    else
                    {
                        // Page 1 always has a match when the source has any pages, so for Both
                        // only the last page needs enabling here. For example, with a 3-page
                        // source, a 5-page target in Last mode gets page 5 enabled.
                        if (file.Pdfviewrbpagebutton == "All") page.Enable = true;
                        else if (file.Pdfviewrbpagebutton == "First" && page.Index == 0) page.Enable = true;
                        else if (file.Pdfviewrbpagebutton == "Last" && page.PageNumber == file.MaxPageNumber) page.Enable = true;
                        else if (file.Pdfviewrbpagebutton == "Both" && page.PageNumber == file.MaxPageNumber) page.Enable = true;
                    }
                }
            }
        }
    }
}
