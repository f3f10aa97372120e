/*
 * One signing log row; the time and certificate type are kept as plain text, not typed values.
 */
using System;

namespace DigitalSignature.Contract
{
    public class LogFileData
    {
        public int SNo { get; set; }
        public Int64 Trnx { get; set; }
        public string DateTime { get; set; }
        public string File { get; set; }
        public string DSCType { get; set; }
    }
}
