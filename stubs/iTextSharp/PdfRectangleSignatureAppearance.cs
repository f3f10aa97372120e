// Stand-in for the customised iTextSharp 5's PdfRectangleSignatureAppearance: one signature rectangle on one page.
namespace iTextSharp.text.pdf
{
    public class PdfRectangleSignatureAppearance
    {
        public int PageNumber { get; set; }
        public int Index { get; set; }
        public string Pagefiled { get; set; }
        public bool ShowSign { get; set; }
        public Rectangle Rect { get; set; }
        public bool IsInvisible { get; set; }
        /// <summary>
        /// The layer drawn for this rectangle, shown on its page when the signature is closed.
        /// </summary>
        public PdfTemplate layer { get; set; }
    }
}
