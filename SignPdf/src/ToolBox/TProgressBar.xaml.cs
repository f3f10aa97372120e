using System.ComponentModel;
using System.Windows;
using SignPdf.Security;

namespace SignPdf.ToolBox
{
    /// <summary>
    /// The modal batch dialog: runs the signature job on a BackgroundWorker, shows its progress
    /// and closes when the batch ends.
    /// </summary>
    public partial class TProgressBar : Window
    {
        public Signature signature { get; set; }
        /// <summary>
        /// 0 signs, 1 converts to image-only PDF.
        /// </summary>
        public int WithoutSign { get; set; }
        public string TargetPath { get; set; }
        public int TotalFile { get; set; }

        public TProgressBar()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtStatus.Text = "Processing " + TotalFile + " file(s)...";
            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.DoWork += (s, args) => signature.SignDetached(TargetPath, s, WithoutSign);
            worker.ProgressChanged += (s, args) => progress.Value = args.ProgressPercentage;
            worker.RunWorkerCompleted += (s, args) =>
            {
                if (args.Error != null)
                    CMessageBox.Error(args.Error.Message);
                Close();
            };
            worker.RunWorkerAsync();
        }
    }
}
