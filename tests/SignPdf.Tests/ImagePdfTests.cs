using System.IO;
using DigitalSignature;
using DigitalSignature.Contract;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

namespace SignPdf.Tests
{
    public class ImagePdfTests
    {
        static void AssertImageOnly(string pdf, int pages)
        {
            Assert.Equal(pages, TestFiles.MarkedPages(pdf).Length);
            // The temp folder's name holds backslashes that only Mono's own file calls map.
            string copy = Path.GetTempFileName();
            File.Copy(pdf, copy, true);
            string text = TestFiles.Run("pdftotext", copy + " -");
            Assert.Contains("\f", text);
            Assert.DoesNotContain("Page text", text);
        }

        [Fact]
        public void Invoke_with_a_reader_writes_an_image_only_copy()
        {
            string folder = TestFiles.NewFolder();
            FileDoamin fd = TestFiles.MakePdf(folder, "a.pdf", 2);
            string target = Path.Combine(folder, "image.pdf");

            var reader = new PdfReader(fd.FullName);
            new ConvertImgToPdf().Invoke(fd.FullName, reader, target);
            reader.Close();

            AssertImageOnly(target, 2);
        }

        [Fact]
        public void Invoke_with_a_file_writes_its_laid_out_pages_as_images_to_the_temp_folder()
        {
            string folder = TestFiles.NewFolder();
            FileDoamin fd = TestFiles.MakePdf(folder, "a.pdf", 3);
            var reader = new PdfReader(fd.FullName);
            for (int i = 0; i < 3; i++)
                fd.Page_List.Add(new PageLists { PageNumber = i + 1, Index = i, Rectangle = reader.GetPageSize(i + 1) });
            reader.Close();

            FileDoamin result = new ConvertImgToPdf().Invoke(fd);

            Assert.True(File.Exists(result.TempFullName));
            AssertImageOnly(result.TempFullName, 3);
        }

        [Fact]
        public void Invoke_with_a_file_the_viewer_never_opened_copies_every_page_at_its_size()
        {
            string folder = TestFiles.NewFolder();
            FileDoamin fd = TestFiles.MakePdf(folder, "b.pdf", 2, PageSize.A5);

            FileDoamin result = new ConvertImgToPdf().Invoke(fd);

            AssertImageOnly(result.TempFullName, 2);
            var reader = new PdfReader(result.TempFullName);
            Assert.Equal(new[] { PageSize.A5.Height, PageSize.A5.Height }, new[] { reader.GetPageSize(1).Height, reader.GetPageSize(2).Height });
            reader.Close();
        }
    }
}
