namespace DigitalSignature.Contract
{
    /// <summary>
    /// A signature rectangle on the viewer's canvas, which is twice the page size in points.
    /// </summary>
    public class Rects
    {
        public Rects()
        {
            Left = 885;
            Bottom = 1346;
            Width = 250;
            Height = 150;
        }
        public float Left { get; set; }
        public float Bottom { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }
}
