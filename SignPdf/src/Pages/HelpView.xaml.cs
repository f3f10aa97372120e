/*
 * Help page that reports whether an update is available and opens local help, video help, the FAQ
 * and the download target. The version check run by the constructor sets DownloadAvlilabel, and
 * that flag gates the download click. Each launch swallows any failure, so a missing file or an
 * address that cannot be opened produces no message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DigitalSignature.Contract;
using System.Configuration;
using DigitalSignature;
using SignPdf.Security;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for HelpView.xaml
    /// </summary>
    public partial class HelpView : UserControl
    {
        /// <summary>
        /// Set to 1 by Check_Vesrion when the stored version differs from the configured one; only
        /// then does the download click act.
        /// </summary>
        int DownloadAvlilabel = 0;
        public HelpView()
        {
            InitializeComponent();
            Check_Vesrion();
        }

        private void Check_Vesrion()
        {
            VersionControl controller = new VersionControl();
            UserModel userdata = controller.GetData();
            string Version = Convert.ToString(ConfigurationManager.AppSettings["SoftwareVersion"]);
            // Any difference counts as an update, since the strings are compared for equality and
            // not ordered; a stored value older than the configured one still shows Update
            // Available.
            if (userdata.Vesrion == Version)
            {
                txtSoftwareVersion.Text = "Up To Date ";
            }
            else
            {
                DownloadAvlilabel = 1;
                txtSoftwareVersion.Text = "Update Available" + Environment.NewLine + "Version - " + userdata.Vesrion;
            }
        }
        private void CHM_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The help file path is built under the 32-bit Program Files folder; if the file
                // is missing the exception is ignored.
                System.Diagnostics.Process.Start(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86) + "\\LanmeBex\\SignRobo\\app\\SignRobo-Help.chm");
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void Video_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://help.example/video-help.html");
            }
            catch (Exception)
            {
                // ignored
            }
        }
        private void Faq_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://help.example/faq.html");

            }
            catch (Exception)
            {
                
            }
        }
        private void Download_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Does nothing until Check_Vesrion has flagged an update; the target is read from
                // the DownloadSoftware app setting.
                if (DownloadAvlilabel == 1)
                    System.Diagnostics.Process.Start(Convert.ToString(ConfigurationManager.AppSettings["DownloadSoftware"]));

     
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
