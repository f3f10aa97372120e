/*
 * Checks that loading and then leaving the source page keeps the PDF password on the navigation
 * parameters. The static SourceViewModel.txtPdfPassword is set to null first, so a value left over
 * from another test cannot decide the outcome.
 */
using DigitalSignature;
using DigitalSignature.Contract;
using DigitalSignature.Contract.Enumeration;
using SignPdf.Pages;
using Xunit;

namespace SignPdf.Tests
{
    public class SourcePageTests
    {
        [Fact]
        public void OnLoad_keeps_the_pdf_password_of_the_parameters()
        {
            var para = new DSCParameters { DSCType = CertificateType.PFX, txtPdfPassword = "secret" };
            SourceViewModel.txtPdfPassword = null;
            var page = new SourceViewModel { NavigationParameter = para };

            page.Initialize();
            page.OnLoad();
            page.OnLeave(null);

            Assert.Equal("secret", para.txtPdfPassword);
        }
    }
}
