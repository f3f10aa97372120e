using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using SignPdf.Security;

namespace SignPdf.Pages
{
    /// <summary>
    /// Asks for the password of the chosen PFX file and loads its certificates with it.
    /// </summary>
    public partial class PfxPasswordVerify : Window
    {
        private readonly string fileName;

        public event Action<string> password;

        /// <summary>
        /// The certificates loaded with the password; null until a password opens the file.
        /// </summary>
        public X509Certificate2Collection X509Cert { get; private set; }

        public PfxPasswordVerify(string fileName)
        {
            InitializeComponent();
            this.fileName = fileName;
            txtFile.Text = fileName;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var collection = new X509Certificate2Collection();
                collection.Import(fileName, txtPassword.Password, X509KeyStorageFlags.DefaultKeySet);
                X509Cert = collection;
                password?.Invoke(txtPassword.Password);
                Close();
            }
            catch (CryptographicException)
            {
                CMessageBox.Error("The password is not correct for this certificate file.");
            }
        }
    }
}
