// Stand-in for iTextSharp 5's iTextSharp.text.pdf.security.CertificateInfo, handed on to the port's PdfPkcs7.X509Name.
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security
{
    public static class CertificateInfo
    {
        public class X509Name : PdfPkcs7.X509Name
        {
            public X509Name(Asn1Sequence seq) : base(seq) { }
        }
    }
}
