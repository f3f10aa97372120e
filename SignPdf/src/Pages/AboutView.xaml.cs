/*
 * Code-behind for an about page that loads its markup and, when the link handler fires, asks the
 * system to open a fixed web address.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
        }

        private void OpenLink_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from starting the process is caught and ignored, so a failed launch
            // leaves the view unchanged.
            try
            {
                System.Diagnostics.Process.Start("https://vendor-site.example/");
            }
            catch (Exception)
            {
            }
        }
    }
}
