// Stand-in for members of the customised iTextSharp 5 that iTextSharp.LGPLv2.Core lacks or names otherwise.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.util;

namespace iTextSharp.text.pdf
{
    public static class PdfSignatureAppearanceExtensions
    {
        private static readonly ConditionalWeakTable<PdfSignatureAppearance, IList<PdfRectangleSignatureAppearance>> rects =
            new ConditionalWeakTable<PdfSignatureAppearance, IList<PdfRectangleSignatureAppearance>>();

        extension(PdfSignatureAppearance appearance)
        {
            /// <summary>
            /// The rectangles whose layers PreClose puts on their pages.
            /// </summary>
            public IList<PdfRectangleSignatureAppearance> Rects
            {
                get
                {
                    IList<PdfRectangleSignatureAppearance> value;
                    return rects.TryGetValue(appearance, out value) ? value : new List<PdfRectangleSignatureAppearance>();
                }
                set
                {
                    rects.Remove(appearance);
                    rects.Add(appearance, value);
                }
            }

            /// <summary>
            /// A new layer of the size of the rectangle that SetVisibleSignature set last.
            /// </summary>
            public PdfTemplate GetLayer2(int layer)
            {
                return PdfTemplate.CreateTemplate(appearance.Stamper.Writer, appearance.Rect.Width, appearance.Rect.Height);
            }

            public Stream GetRangeStream()
            {
                return appearance.RangeStream;
            }

            /// <summary>
            /// The last shown rectangle is the one SetVisibleSignature set last, so its layer
            /// becomes the signature field's appearance; every other shown rectangle's layer is
            /// drawn on its own page. All of it is written before the signed byte range.
            /// </summary>
            public void PreClose(Dictionary<PdfName, int> exclusionSizes)
            {
                var shown = appearance.Rects.Where(r => r.ShowSign && r.layer != null).ToList();
                for (int i = 0; i < shown.Count; i++)
                {
                    if (i == shown.Count - 1)
                        appearance.GetLayer(2).AddTemplate(shown[i].layer, 0, 0);
                    else
                        appearance.Stamper.GetOverContent(shown[i].PageNumber).AddTemplate(shown[i].layer, shown[i].Rect.Left, shown[i].Rect.Bottom);
                }
                appearance.PreClose(new NullValueDictionary<PdfName, int>(exclusionSizes));
            }
        }

        extension(PdfName)
        {
            public static PdfName ADOBE_PPKMS => PdfName.AdobePpkms;
            public static PdfName ADBE_PKCS7_DETACHED => PdfName.AdbePkcs7Detached;
            public static PdfName CONTENTS => PdfName.Contents;
        }

        extension(Image image)
        {
            public void ScaleToFit(Rectangle rect)
            {
                image.ScaleToFit(rect.Width, rect.Height);
            }
        }
    }
}
