/*
 * Checks VersionControl's stored user record: a saved record must be read back by a new instance,
 * and Api must post the user's data to the licence service and store what it answers. The second
 * test answers for that service itself, with an HttpListener on the Website address from the
 * application settings that replies once with a fixed JSON body.
 */
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using DigitalSignature.Contract;
using SignPdf.Security;
using Xunit;

namespace SignPdf.Tests
{
    public class VersionControlTests
    {
        [Fact]
        public void SaveUserDetails_keeps_the_record_that_GetData_reads()
        {
            var vc = new VersionControl();
            UserModel user = vc.GetData();
            user.CompnatName = "Example Org";
            user.SMTP = "smtp.example.org";
            vc.SaveUserDetails(user);

            // A new instance must read the saved values, so the record outlives the object that
            // saved it. TrailNo must come back unchanged.
            UserModel read = new VersionControl().GetData();

            Assert.Equal("Example Org", read.CompnatName);
            Assert.Equal("smtp.example.org", read.SMTP);
            Assert.Equal(user.TrailNo, read.TrailNo);
        }

        /// <summary>
        /// The licence service named by the Website setting runs on this machine; here it refuses
        /// the user.
        /// </summary>
        [Fact]
        public void Api_blocks_the_user_the_licence_service_refuses()
        {
            var vc = new VersionControl();
            UserModel user = vc.GetData();
            // Blocked is saved as false first, so a true value read afterwards can only come from
            // Api.
            user.Blocked = false;
            vc.SaveUserDetails(user);
            string posted = null;
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(ConfigurationManager.AppSettings["Website"]);
                listener.Start();
                Task serve = Task.Run(() =>
                {
                    // GetContext waits for the one request, whose path and body are kept in posted
                    // for the assertions.
                    HttpListenerContext context = listener.GetContext();
                    posted = context.Request.Url.AbsolutePath + " " + new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] answer = Encoding.UTF8.GetBytes("{\"Data\":[{\"ProductKey\":\"\",\"Status\":0,\"VersionNo\":\"2.0.0\"}]}");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                });

                vc.Api(1);
                // The wait is capped at five seconds, so a request that never arrives cannot hang
                // the test; the assertions then fail instead.
                serve.Wait(5000);
            }

            UserModel read = vc.GetData();
            // posted holds the request path, a space, then the JSON body, which must carry the
            // user's ProductId.
            Assert.StartsWith("/api/UserData/user ", posted);
            Assert.Contains("\"ProductId\":\"" + user.ProductId + "\"", posted);
            Assert.True(read.Blocked);
            Assert.Equal("2.0.0", read.Vesrion);
        }
    }
}
