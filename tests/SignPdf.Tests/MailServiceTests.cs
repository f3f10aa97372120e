using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Component.Core.Encryption;
using DigitalSignature.Contract;
using SignPdf.Security;
using SignPdf.Service;
using Xunit;

namespace SignPdf.Tests
{
    public class MailServiceTests
    {
        /// <summary>
        /// A mail server on this machine that takes one message without SSL and gives back what
        /// it was sent.
        /// </summary>
        static Task<string> Receive(TcpListener listener)
        {
            return Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.ASCII))
                using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                {
                    var received = new StringBuilder();
                    writer.WriteLine("220 localhost");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.AppendLine(line);
                        if (line.StartsWith("DATA"))
                        {
                            writer.WriteLine("354 go on");
                            while ((line = reader.ReadLine()) != ".")
                                received.AppendLine(line);
                            writer.WriteLine("250 queued");
                        }
                        else if (line.StartsWith("QUIT"))
                        {
                            writer.WriteLine("221 bye");
                            break;
                        }
                        else
                            writer.WriteLine("250 ok");
                    }
                    return received.ToString();
                }
            });
        }

        [Fact]
        public void SendEmail_sends_the_files_with_the_stored_settings()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var vc = new VersionControl();
            UserModel user = vc.GetData();
            user.FromMail = "signer@example.org";
            user.SMTP = "localhost";
            user.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            user.Password = EncrptDecrypt.EncryptStringAES("secret");
            user.SSL = false;
            vc.SaveUserDetails(user);
            FileDoamin fd = TestFiles.MakePdf(TestFiles.NewFolder(), "signed.pdf", 1);
            Task<string> received = Receive(listener);

            new MailService().SendEmail(new SendEmails
            {
                To = "a@example.org;b@example.org",
                Subject = "Signed files",
                Body = "<p>Attached.</p>",
                Attechment = new List<FileDoamin> { fd }
            });

            string mail = received.Result;
            listener.Stop();
            Assert.Contains("MAIL FROM:<signer@example.org>", mail);
            Assert.Contains("RCPT TO:<b@example.org>", mail);
            Assert.Contains("Subject: Signed files", mail);
            Assert.Contains("signed.pdf", mail);
        }
    }
}
