/*
 * Declares the choice sets the signing settings use: field style, certificate source, which pages
 * get signed, and image alignment and fit; members keep implicit values starting at zero.
 */
namespace DigitalSignature.Contract.Enumeration
{
    public enum AttrType
    {
        Default,
        Custom,
        Image
    }
    public enum CertificateType
    {
        PFX,
        Token,
        Image
    }
    public enum PageNumber
    {
        First,
        Last,
        Both,
        All,
        Customize,
        Advanced
    }
    public enum imgAlign
    {
        Left,
        Center,
        Right
    }

    public enum imgPosition
    {
        AutoFit,
        Stretch,
        Original
    }
}
