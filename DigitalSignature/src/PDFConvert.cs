using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DigitalSignature
{
    /// <summary>
    /// Renders PDF pages to images through the Ghostscript DLL.
    /// </summary>
    public class PDFConvert
    {
        #region Ghostscript API
        [DllImport("gsdll32.dll", EntryPoint = "gsapi_revision")]
        private static extern int gsapi_revision(IntPtr pGSRevisionInfo, int intLen);

        [DllImport("gsdll32.dll", EntryPoint = "gsapi_new_instance")]
        private static extern int gsapi_new_instance(out IntPtr pinstance, IntPtr caller_handle);

        [DllImport("gsdll32.dll", EntryPoint = "gsapi_set_stdio")]
        private static extern int gsapi_set_stdio(IntPtr pinstance, StdioCallBack gsdll_stdin, StdioCallBack gsdll_stdout, StdioCallBack gsdll_stderr);

        [DllImport("gsdll32.dll", EntryPoint = "gsapi_init_with_args")]
        private static extern int gsapi_init_with_args(IntPtr pinstance, int argc, string[] argv);

        [DllImport("gsdll32.dll", EntryPoint = "gsapi_exit")]
        private static extern int gsapi_exit(IntPtr pinstance);

        [DllImport("gsdll32.dll", EntryPoint = "gsapi_delete_instance")]
        private static extern void gsapi_delete_instance(IntPtr pinstance);

        private const int e_Quit = -101;
        #endregion

        // Ghostscript's console output is read and dropped; the input gives end of file.
        private readonly StdioCallBack stdIn = (handle, strptr, count) => 0;
        private readonly StdioCallBack stdOut = (handle, strptr, count) => count;

        public int RenderingThreads { get; set; }
        public int TextAlphaBit { get; set; }
        public int GraphicsAlphaBit { get; set; }
        public bool OutputToMultipleFile { get; set; }
        public bool FitPage { get; set; }
        public int JPEGQuality { get; set; }
        public string OutputFormat { get; set; }

        /// <summary>
        /// Pages are rendered at 254 dpi, which the viewer shows at 1/1.76 of their pixel size:
        /// twice the page size in points, the scale of the signature rectangles.
        /// </summary>
        private int Resolution = 254;

        public PDFConvert()
        {
            RenderingThreads = -1;
            TextAlphaBit = 4;
            GraphicsAlphaBit = 4;
            JPEGQuality = 75;
            OutputFormat = "jpeg";
        }

        /// <summary>
        /// Ghostscript fills two string pointers and two C longs, which are 4 bytes on Windows and
        /// pointer-sized elsewhere, so the fields are read one by one.
        /// </summary>
        public GhostScriptRevision GetRevision()
        {
            int longSize = Path.DirectorySeparatorChar == '\\' ? 4 : IntPtr.Size;
            IntPtr buffer = Marshal.AllocHGlobal(2 * IntPtr.Size + 2 * longSize);
            try
            {
                gsapi_revision(buffer, 2 * IntPtr.Size + 2 * longSize);
                return new GhostScriptRevision
                {
                    ProductInformation = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(buffer)),
                    CopyrightInformations = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(buffer, IntPtr.Size)),
                    intRevision = Marshal.ReadInt32(buffer, 2 * IntPtr.Size),
                    intRevisionDate = Marshal.ReadInt32(buffer, 2 * IntPtr.Size + longSize)
                };
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// With OutputToMultipleFile, output names the folder and extension, as "folder\.jpg",
        /// and the pages land there as 1.jpg, 2.jpg, ...
        /// </summary>
        public bool Convert(string inputFile, string outputFile)
        {
            inputFile = GhostscriptPath(inputFile);
            outputFile = GhostscriptPath(outputFile);
            if (OutputToMultipleFile)
                outputFile = Path.GetDirectoryName(outputFile).Replace('\\', '/') + "/%d" + Path.GetExtension(outputFile);

            List<string> args = new List<string>
            {
                "gs", "-dNOPAUSE", "-dBATCH", "-dSAFER", "-dQUIET",
                "-sDEVICE=" + OutputFormat,
                "-r" + Resolution,
                "-dJPEGQ=" + JPEGQuality,
                "-dTextAlphaBits=" + TextAlphaBit,
                "-dGraphicsAlphaBits=" + GraphicsAlphaBit
            };
            if (RenderingThreads > 0)
                args.Add("-dNumRenderingThreads=" + RenderingThreads);
            if (FitPage)
                args.Add("-dPDFFitPage");
            args.Add("-sOutputFile=" + outputFile);
            args.Add(inputFile);

            IntPtr instance;
            if (gsapi_new_instance(out instance, IntPtr.Zero) < 0)
                return false;
            try
            {
                gsapi_set_stdio(instance, stdIn, stdOut, stdOut);
                int code = gsapi_init_with_args(instance, args.Count, args.ToArray());
                int exit = gsapi_exit(instance);
                return (code == 0 || code == e_Quit) && exit == 0;
            }
            finally
            {
                gsapi_delete_instance(instance);
            }
        }

        /// <summary>
        /// Ghostscript takes a path as it is; where '\' is no separator it becomes '/'.
        /// </summary>
        private static string GhostscriptPath(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }
    }
}
