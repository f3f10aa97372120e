/*
 * Fills the registration page with the product id and with the details returned by
 * VersionControl.GetData, deriving expiry and level text from the stored licence key. This runs on
 * construction and again after the upgrade dialog closes, which then also raises a static event so
 * other code can react.
 */
using DigitalSignature.Contract;
using MVVMC;
using SignPdf.Security;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for Registrationview.xaml
    /// </summary>
    public partial class RegistrationView : System.Windows.Controls.UserControl
    {
        public RegistrationView()
        {
            InitializeComponent();
            Bind();
        }

        private void Bind()
        {
            txtproductkey.Text = DeviceId.ProductKey.ProductId();

            VersionControl v = new VersionControl();
            var Result = v.GetData();
            // When GetData returns null only the product key box is filled; the other boxes are
            // left unchanged.
            if (Result != null)
            {
                Txt_CompanyName.Text = Result.CompnatName;
                Txt_CompanyPhone.Text = Result.Compnay_Phone;
                Txt_PersonName.Text = Result.Person_Name;
                Txt_Address.Text = Result.Address;
                Txt_EmailId.Text = Result.Email_id;
                txtLicencekey.Text = Result.Licencekey;
                Txt_Mobile.Text = Result.Mobile;
                Txt_Designation.Text = Result.Designation;
                // A date whose ddMMyyyy form is 01010001, the value of DateTime.MinValue, is shown
                // as an empty box; any other date is shown in dd-MMM-yyyy form.
                txtExpiredt.Text = DeviceId.ProductKey.getdate(Result.Licencekey).ToString("ddMMyyyy") == "01010001" ? "" : DeviceId.ProductKey.getdate(Result.Licencekey).ToString("dd-MMM-yyyy");
                txtlevel.Text = DeviceId.ProductKey.VersionName(DeviceId.ProductKey.VersionNo(Result.Licencekey));
                txtSoftwareVersion.Text = Result.Vesrion;
            }
        }
        /// <summary>
        /// Static, so handlers hear clicks from every RegistrationView instance.
        /// </summary>
        public static event System.EventHandler UserControlButtonClicked;

        private void OnUserControlButtonClick()
        {
            if (UserControlButtonClicked != null)
            {
                UserControlButtonClicked(this, EventArgs.Empty);
            }
        }


        private void Upgrade_Click(object sender, RoutedEventArgs e)
        {
            UserForm frm = new UserForm();
            frm.ShowDialog();
            // Re-read only after the modal ShowDialog returns, so the boxes show the stored data
            // as it stands once the dialog is closed.
            Bind();
            OnUserControlButtonClick();
        }

        private void Copy_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clipboard errors are swallowed, leaving the click without effect.
                Clipboard.SetText(txtproductkey.Text);
            }
            catch (Exception ex)
            { }
        }
    }
    public class RegistrationViewModel : MVVMCViewModel
    {

    }
}
