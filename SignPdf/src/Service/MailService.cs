/*
 * Sends HTML mail over SMTP using the sender address, server, port, SSL flag and password stored
 * by VersionControl. The settings are read once in the constructor, so settings saved later take
 * effect only in a new MailService.
 */
using DigitalSignature.Contract;
using SignPdf.Security;
using System;
using System.Net;
using System.Net.Mail;

namespace SignPdf.Service
{
    internal class MailService
    {
        private string smtpAddress = "";
        /// <summary>
        /// These defaults stay in force when GetData returns null.
        /// </summary>
        private int portNumber = 0;
        private bool enableSSL = true;
        private string emailFromAddress = "";
        private string password = "";

        public MailService()
        {
            Bind();
        }

        private void Bind()
        {
            var data = new VersionControl().GetData();
            if (data == null)
                return;
            emailFromAddress = data.FromMail;
            // Convert.ToInt32 turns a null Port into 0.
            portNumber = Convert.ToInt32(data.Port);
            smtpAddress = data.SMTP;
            enableSSL = data.SSL;
            // The stored password is encrypted and is decrypted here with the Component.Core
            // helper for use in the SMTP credentials.
            password = Component.Core.Encryption.EncrptDecrypt.DecryptStringAES(data.Password);
        }

        public void SendEmail(SendEmails sendEmails)
        {
            MailMessage mm = new MailMessage();
            mm.From = new MailAddress(emailFromAddress);
            if (sendEmails.To != null)
            {
                // Address lists are separated by ';'. Empty entries, such as one left by a
                // trailing ';', are skipped.
                foreach (string to in sendEmails.To.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    mm.To.Add(to);
            }
            if (sendEmails.Cc != null)
            {
                foreach (string cc in sendEmails.Cc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    mm.CC.Add(cc);
            }
            if (sendEmails.Bcc != null)
            {
                foreach (string bcc in sendEmails.Bcc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    mm.Bcc.Add(bcc);
            }
            // Attechment must not be null; each entry is attached from the file at its FullName.
            foreach (FileDoamin item in sendEmails.Attechment)
                mm.Attachments.Add(new Attachment(item.FullName));
            mm.Subject = sendEmails.Subject;
            mm.Body = sendEmails.Body;
            mm.IsBodyHtml = true;
            NetworkCredential NetworkCred = new NetworkCredential(emailFromAddress, password);
            SmtpClient smtp = new SmtpClient(smtpAddress, portNumber);
            // SSL follows the stored setting, which EmailConfig saves.
            smtp.EnableSsl = enableSSL;
            smtp.Credentials = NetworkCred;
            smtp.Send(mm);
            // Dispose releases the message and the attachment files it opened.
            mm.Dispose();
        }
    }
}
