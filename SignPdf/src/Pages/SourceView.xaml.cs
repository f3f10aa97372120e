/*
 * Keeps the source page's password box in step with the static SourceViewModel.txtPdfPassword,
 * since PasswordBox.Password is not a dependency property and cannot be data-bound.
 */
using DeviceId;
using DigitalSignature;
using DigitalSignature.Contract;
using iTextSharp.text.pdf;
using iTextSharp.text.xml.simpleparser;
using Ookii.Dialogs.Wpf;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using MVVMC;
using System.Runtime;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for SourceView.xaml
    /// </summary>
    public partial class SourceView : System.Windows.Controls.UserControl
    {
        public SourceView()
        {
            InitializeComponent();
            // Restores the stored password, so it survives re-creating the view.
            TxtPassword.Password = SourceViewModel.txtPdfPassword;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            SourceViewModel.txtPdfPassword = TxtPassword.Password;
        }
    }
}
