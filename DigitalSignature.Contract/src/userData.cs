/*
 * Product key, version text, and a status that may be null.
 */
namespace DigitalSignature.Contract
{
   public class userData
    {
        public string ProductKey { get; set; }
        public int? Status { get; set; }
        public string VersionNo { get; set; }
    }
}
