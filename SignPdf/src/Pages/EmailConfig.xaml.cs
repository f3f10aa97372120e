/*
 * Lets the user edit the sender address, SMTP host, port and password used for outgoing mail.
 * Stored settings are loaded when the window is constructed, and the password is decrypted for
 * display. On save the address is validated and the stored record is read again. Its fields are
 * overwritten, with the password encrypted again, and it is persisted through VersionControl
 * before the window closes.
 */
using DigitalSignature;
using DigitalSignature.Contract;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SignPdf.Security;
using System.Configuration;
using SignPdf.Service;


namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for EmailConfig.xaml
    /// </summary>
    public partial class EmailConfig : Window
    {
        public EmailConfig()
        {
            InitializeComponent();
            Bind();
        }
        /// <summary>
        /// Input filter that rejects typed text containing any non-digit, so "8" passes while "a"
        /// or "-" is blocked.
        /// </summary>
        public void Numbers(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void Bind()
        {
            VersionControl controller = new VersionControl();
            UserModel model = controller.GetData();
            // With no stored record the fields stay empty.
            if (model != null)
            {
                Txt_Email.Text = model.FromMail;
                Txt_PORT.Text = Convert.ToString(model.Port);
                Txt_SMTP.Text = model.SMTP;
                Txt_Password.Password = Component.Core.Encryption.EncrptDecrypt.DecryptStringAES(model.Password);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The whole text is matched case-insensitively; a failing address shows an error and
            // nothing is saved.
            bool isEmail = Regex.IsMatch(Txt_Email.Text, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
            if (!isEmail)
            {
                CMessageBox.Error("Invalid Mail-Id Please Check your Mail-Id.");
            }
            else
            {
                Save();
            }
        }
        private void Save()
        {
            try
            {
                VersionControl controller = new VersionControl();
                // The stored record is read again so that fields not edited on this window keep
                // their values when it is saved.
                UserModel model = controller.GetData();
                model.FromMail = Txt_Email.Text;
                // An empty or non-numeric port throws here; the catch reports it and the window
                // stays open.
                model.Port = Convert.ToInt32(Txt_PORT.Text);
                model.SMTP = Txt_SMTP.Text;
                model.Password = Component.Core.Encryption.EncrptDecrypt.EncryptStringAES(Txt_Password.Password);
                // SSL is switched on with every save; no field on this window sets it.
                model.SSL = true;
                controller.SaveUserDetails(model);

                CMessageBox.Show("Email and Mail Server Configuration Successfully Added.");
                this.Close();
            }
            catch (Exception ex)
            {
                CMessageBox.Error(ex.Message);
            }
        }

    }
}
