/*
 * Code-behind for the e-mail page: it starts an empty Sourcefile list, and its settings button
 * opens the mail server settings window.
 */
using DigitalSignature.Contract;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for EmailView.xaml
    /// </summary>
    public partial class EMailView : UserControl
    {
        public IList<FileDoamin> Sourcefile { get; set; }
        public EMailView()
        {
            InitializeComponent();
            this.Sourcefile = new List<FileDoamin>();
        }


        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            EmailConfig config = new EmailConfig();
            // ShowDialog is modal, so this page waits until the settings window closes.
            config.ShowDialog();
        }

        private void textBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {


        }
    }
}
