/*
 * Lets the user register contact details and a license key for this machine. Bind shows the
 * machine's product id and any saved user record, and locks the contact fields once the saved key
 * is valid. On save, CheckKey compares the license with a key derived from the product id. Only a
 * match stores the expiry and level read from the license, saves through VersionControl, calls its
 * Api and closes the window.
 */
using DeviceId;
using DigitalSignature.Contract;
using SignPdf.Security;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for UserForm.xaml
    /// </summary>
    public partial class UserForm : Window
    {
        public UserForm()
        {
            InitializeComponent();
            Bind();
        }
        private void Bind()
        {
            // The product id is computed here rather than loaded, so it always belongs to the
            // current machine.
            txtproductkey.Text = DeviceId.ProductKey.ProductId();

            var vc = new VersionControl();

            var _user = vc.GetData();

            if (_user != null)
            {
                Txt_CompanyName.Text = _user.CompnatName;
                Txt_CompanyPhone.Text = _user.Compnay_Phone;
                Txt_PersonName.Text = _user.Person_Name;
                Txt_Address.Text = _user.Address;
                Txt_EmailId.Text = _user.Email_id;
                txtLicencekey.Text = _user.Licencekey;
                Txt_Mobile.Text = _user.Mobile;
                Txt_Designation.Text = _user.Designation;

                // The license key box stays editable after validation, so a new key can still be
                // entered.
                if (_user.KeyValid)
                {
                    Txt_CompanyName.IsEnabled = false;
                    Txt_CompanyPhone.IsEnabled = false;
                    Txt_PersonName.IsEnabled = false;
                    Txt_Address.IsEnabled = false;
                    Txt_EmailId.IsEnabled = false;
                    txtproductkey.IsEnabled = false;
                    Txt_Mobile.IsEnabled = false;
                    Txt_Designation.IsEnabled = false;
                }
            }

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Any exception during saving is swallowed, leaving the window open with no message.
            try
            {
                var _user = new UserModel();
                _user.CompnatName = Txt_CompanyName.Text;
                _user.Compnay_Phone = Txt_CompanyPhone.Text;
                _user.Person_Name = Txt_PersonName.Text;
                _user.Address = Txt_Address.Text;
                _user.Email_id = Txt_EmailId.Text;
                _user.ProductId = DeviceId.ProductKey.ProductId();
                _user.Licencekey = txtLicencekey.Text;
                _user.Mobile = Txt_Mobile.Text;
                _user.Designation = Txt_Designation.Text;
                // Expiry stays null and KeyValid false unless the key matches.
                _user.Expire_Date = null;
                _user.Update_Date = System.DateTime.Now;

                if (CheckKey(_user.ProductId, _user.Licencekey))
                {
                    _user.Expire_Date = DeviceId.ProductKey.getdate(_user.Licencekey);
                    _user.Level = DeviceId.ProductKey.VersionName(DeviceId.ProductKey.VersionNo(_user.Licencekey));
                    _user.KeyValid = true;

                    var vc = new VersionControl();
                    vc.SaveUserDetails(_user);
                    vc.Api(0);

                    this.Close();
                }
                else
                {
                    CMessageBox.Show("License key that you entered is not valid", "InFormation");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes hyphens from the product id, derives a key from it and compares that with the
        /// first five hyphen groups of the license; license A-B-C-D-E-F is compared as A-B-C-D-E,
        /// another group count leaves value empty, and any exception returns false.
        /// </summary>
        private bool CheckKey(string Productid, string Licencekey)
        {
            bool flag = false;
            try
            {
                string replace = Productid.Replace("-", "");
                string strPC_ID = DeviceId.ProductKey.GetKey(replace);

                string value = "";
                string[] val = Licencekey.Split('-');
                if (val.Length == 6)
                {
                    value = val[0] + "-" + val[1] + "-" + val[2] + "-" + val[3] + "-" + val[4];
                }

                if (strPC_ID == value)
                {
                    flag = true;
                }
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        public void Numbers(object sender, TextCompositionEventArgs e)
        {
            // Marks the input event handled, which rejects the typed text, when it has any
            // character outside 0-9.
            Regex regexObj = new Regex(@"[^0-9]+");
            e.Handled = regexObj.IsMatch(e.Text);
        }
    }
}
