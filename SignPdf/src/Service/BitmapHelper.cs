using System.IO;
using System.Windows.Media.Imaging;

namespace SignPdf.Service
{
    public static class BitmapHelper
    {
        /// <summary>
        /// Copies the image into a frozen BitmapSource, so the image may be disposed afterwards.
        /// </summary>
        public static BitmapSource ToBitmapSource(System.Drawing.Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                bitmap.Freeze();
                return bitmap;
            }
        }
    }
}
