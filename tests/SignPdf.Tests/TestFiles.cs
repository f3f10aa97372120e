/*
 * Provides helpers for the tests: fresh temp folders, generated PDFs, the signer's certificates, a
 * check for which pages were marked, and a runner for external programs. The assembly attribute
 * turns off parallel test runs, so tests that clear the shared profile store, rewrite the user
 * record or listen on the configured address do not interleave. MakePdf returns a FileDoamin with
 * an empty page list, which tests fill in when they need page layouts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using DigitalSignature.Contract;
using iTextSharp.text;
using iTextSharp.text.pdf;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SignPdf.Tests
{
    /// <summary>
    /// Files the tests work on: PDFs made here, the test signer's PFX (password "test").
    /// </summary>
    static class TestFiles
    {
        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens, so every call creates a new,
            // unused folder under the temp path.
            string folder = Path.Combine(Path.GetTempPath(), "signpdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static FileDoamin MakePdf(string folder, string name, int pages, Rectangle size = null)
        {
            string path = Path.Combine(folder, name);
            using (var output = new FileStream(path, FileMode.Create))
            {
                // Uses A4 when no page size is passed.
                var document = new Document(size ?? PageSize.A4);
                PdfWriter.GetInstance(document, output);
                document.Open();
                for (int i = 1; i <= pages; i++)
                {
                    // The opened document already starts on page one, so a new page is begun only
                    // from the second page onward. Each page gets a line such as "Page text 2".
                    if (i > 1) document.NewPage();
                    document.Add(new Paragraph("Page text " + i));
                }
                document.Close();
            }
            return new FileDoamin { FullName = path, FileName = name, FilePath = folder };
        }

        public static X509Certificate2Collection Signer()
        {
            var collection = new X509Certificate2Collection();
            // Exportable marks the imported private keys as exportable.
            collection.Import(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "signer.pfx"), "test", X509KeyStorageFlags.Exportable);
            return collection;
        }

        /// <summary>
        /// The pages (1-based) that carry a signature widget or a drawn form or image.
        /// </summary>
        public static int[] MarkedPages(string pdf)
        {
            var reader = new PdfReader(pdf);
            try
            {
                // Pages are numbered from 1 to NumberOfPages, matching the 1-based numbers the
                // tests expect.
                return Enumerable.Range(1, reader.NumberOfPages).Where(p =>
                {
                    PdfDictionary page = reader.GetPageN(p);
                    PdfArray annots = page.GetAsArray(PdfName.Annots);
                    PdfDictionary xobjects = page.GetAsDict(PdfName.Resources)?.GetAsDict(PdfName.Xobject);
                    // A page counts as marked when it has at least one annotation or at least one
                    // XObject in its resources. The unmarked pages in the assertions show that
                    // plain generated pages have neither.
                    return (annots != null && annots.Size > 0) || (xobjects != null && xobjects.Size > 0);
                }).ToArray();
            }
            finally { reader.Close(); }
        }

        public static string Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            using (var process = Process.Start(info))
            {
                // stdout is read to its end before stderr, and the two are joined into one string.
                // The exit code is not looked at.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
