/*
 * Signs and stamps generated PDFs through DigitalSign and checks the output from outside: pdfsig
 * and pdftotext run as external programs, and MarkedPages reports which pages gained a widget or
 * drawn object. Para loads the certificate from the test PFX. Signer turns on the certificate
 * name, date and reason in the visible appearance. EnablePages builds the page list that says
 * which pages to mark. The theory covers files with no page list, where the PageNumber choice
 * alone picks the pages.
 */
using System.Collections.Generic;
using System.IO;
using DigitalSignature;
using DigitalSignature.Contract;
using DigitalSignature.Contract.Enumeration;
using Xunit;

namespace SignPdf.Tests
{
    public class SigningTests
    {
        static DSCParameters Para()
        {
            // The CN assertion in the first test confirms which certificate GetX509Cert picked
            // from the imported collection.
            return new DSCParameters { tCR = Certificate.GetX509Cert(TestFiles.Signer()) };
        }

        static DigitalSign Signer(DSCParameters para)
        {
            var sign = new DigitalSign { Para = para };
            sign.Attr.isVisibleCertificateName = true;
            sign.Attr.isVisibleDate = true;
            sign.Attr.isVisibleReason = true;
            return sign;
        }

        /// <summary>
        /// Adds one PageLists entry per page, with a 1-based PageNumber and a 0-based Index. A page
        /// is enabled when its 1-based number appears in enabled, so EnablePages(fd, 3, 1, 3)
        /// enables pages 1 and 3 and leaves page 2 off.
        /// </summary>
        static void EnablePages(FileDoamin fd, int pages, params int[] enabled)
        {
            for (int i = 0; i < pages; i++)
                fd.Page_List.Add(new PageLists { PageNumber = i + 1, Index = i, rects = new List<Rects> { new Rects() }, Enable = System.Array.IndexOf(enabled, i + 1) >= 0 });
        }

        [Fact]
        public void SignPdfFile_writes_a_valid_signature_shown_on_the_enabled_pages()
        {
            string folder = TestFiles.NewFolder();
            FileDoamin fd = TestFiles.MakePdf(folder, "a.pdf", 3);
            EnablePages(fd, 3, 1, 3);
            var para = Para();
            Assert.Equal("Test Signer", para.tCR.GetFieldValue("CN"));
            string output = Path.Combine(folder, "signed.pdf");

            Signer(para).SignPdfFile(fd.FullName, output, fd);

            // pdfsig must be found as a program on this machine. Run returns its stdout and stderr
            // joined, so the checks search the combined text.
            string report = TestFiles.Run("pdfsig", output);
            Assert.Contains("Signature is Valid", report);
            Assert.Contains("Signing Hash Algorithm: SHA-256", report);
            // Only pages 1 and 3 were enabled, so only they may carry the signature widget.
            Assert.Equal(new[] { 1, 3 }, TestFiles.MarkedPages(output));
            Assert.Contains("Digitally signed by Test Signer", TestFiles.Run("pdftotext", output + " -"));
        }

        [Fact]
        public void SignImage_stamps_the_image_on_the_enabled_pages()
        {
            string folder = TestFiles.NewFolder();
            FileDoamin fd = TestFiles.MakePdf(folder, "a.pdf", 3);
            EnablePages(fd, 3, 2);
            // No certificate is set here; stamping is given only the image path.
            var para = new DSCParameters { SignImage = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "sign.png") };
            string output = Path.Combine(folder, "stamped.pdf");

            new DigitalSign { Para = para }.SignImage(fd.FullName, output, fd);

            Assert.Equal(new[] { 2 }, TestFiles.MarkedPages(output));
        }

        /// <summary>
        /// A file whose pages were never laid out in the viewer is signed on the pages that the
        /// Settings page chose.
        /// </summary>
        [Theory]
        [InlineData(PageNumber.First, "", "", new[] { 1 })]
        [InlineData(PageNumber.Last, "", "", new[] { 4 })]
        [InlineData(PageNumber.Both, "", "", new[] { 1, 4 })]
        [InlineData(PageNumber.All, "", "", new[] { 1, 2, 3, 4 })]
        [InlineData(PageNumber.Customize, "2-3", "", new[] { 2, 3 })]
        [InlineData(PageNumber.Advanced, "", "1,4,9", new[] { 1, 4 })]
        public void Pages_without_a_layout_follow_the_page_choice(PageNumber page, string custom, string advanced, int[] expected)
        {
            string folder = TestFiles.NewFolder();
            FileDoamin fd = TestFiles.MakePdf(folder, "a.pdf", 4);
            // fd's Page_List stays empty, so the page choice alone decides. Customize "2-3" marks
            // pages 2 and 3. Advanced "1,4,9" expects only 1 and 4, because the file has just four
            // pages.
            var para = new DSCParameters { Page = page, CustomePageNumber = custom, AdvancePageNumber = advanced, SignImage = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "sign.png") };
            string output = Path.Combine(folder, "stamped.pdf");

            new DigitalSign { Para = para }.SignImage(fd.FullName, output, fd);

            Assert.Equal(expected, TestFiles.MarkedPages(output));
        }
    }
}
