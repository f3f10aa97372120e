/*
 * Carries the recipients, subject and file lists of a mail being prepared. Both lists are created
 * empty, so callers can add to them at once.
 */
using System.Collections.Generic;

namespace DigitalSignature.Contract
{
    public class MailViewModel
    {
        public MailViewModel()
        {
            Sourcefile = new List<FileDoamin>();
            FiilterDocumetFile = new List<FileDoamin>();
        }
        public string To { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string Subject { get; set; }
        public IList<FileDoamin> Sourcefile { get; set; }
        public IList<FileDoamin> FiilterDocumetFile { get; set; }
    }
}
