/*
 * Pulls the subject name from a certificate's to-be-signed DER encoding, returning it either as an
 * X509Name or as the raw ASN.1 sequence.
 */
using iTextSharp.text.pdf.security;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.X509;
using System.IO;

namespace DigitalSignature
{
    public class PKCS7 : CertificateInfo.X509Name
    {
        public PKCS7(Asn1Sequence seq) : base(seq) { }

        private static Asn1Object GetSubject(byte[] enc)
        {
            var seq = (Asn1Sequence)new Asn1InputStream(new MemoryStream(enc)).ReadObject();
            // A leading tagged [0] version field shifts the subject from index 4 to index 5.
            return (Asn1Object)seq[seq[0] is DerTaggedObject ? 5 : 4];
        }

        public static CertificateInfo.X509Name GetSubjectFields(X509Certificate cert)
        {
            return new PKCS7((Asn1Sequence)GetSubject(cert.GetTbsCertificate()));
        }

        public static Asn1Sequence Asn1Seq(X509Certificate cert)
        {
            return (Asn1Sequence)GetSubject(cert.GetTbsCertificate());
        }
    }
}
