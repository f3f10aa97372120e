/*
 * Carries a mail to send: its recipients, subject, body and the files to attach.
 */
using System.Collections.Generic;

namespace DigitalSignature.Contract
{
    public class SendEmails
    {
        public string To { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public IList<FileDoamin> Attechment { get; set; }
    }
}
