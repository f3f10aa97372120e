/*
 * Holds eight on/off flags named like the isVisible properties of Parameters, one per signature
 * text field; with no constructor, every flag starts false.
 */
namespace DigitalSignature.Contract
{
    public class Attributes
    {
        public bool isVisibleCertificateName { get; set; }
        public bool isVisibleSerialNo { get; set; }
        public bool isVisibleDate { get; set; }
        public bool isVisibleTime { get; set; }
        public bool isVisibleReason { get; set; }
        public bool isVisibleLocation { get; set; }
        public bool isVisibleContact { get; set; }
        public bool isVisibleDistinguishedName { get; set; }
    }
}
