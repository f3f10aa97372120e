using System.IO;
using DigitalSignature;
using DigitalSignature.Contract;
using iTextSharp.text.pdf;
using Xunit;

namespace SignPdf.Tests
{
    public class ImagePdfTests
    {
        static void AssertImageOnly(string pdf, int pages)
        {
            Assert.Equal(pages, TestFiles.MarkedPages(pdf).Length);
            Assert.DoesNotContain("Page text", TestFiles.Run("pdftotext", pdf + " -"));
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
    }
}
