/*
 * Connects the window to a MainOperationController: the controller gets the window's region, each
 * command property runs one controller action, and the licence line is rebuilt at start-up and
 * whenever the controller's or the registration view's button event fires. The region is handed
 * over before Initial runs.
 */
using System.Windows;
using System.Windows.Input;
using DigitalSignature;
using MVVMC;
using SignPdf.Pages;
using SignPdf.Security;

namespace SignPdf
{
    /// <summary>
    /// Shows the pages of MainOperationController, one command for each of its actions, and a line
    /// with the licence level or the trial runs left.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainOperationController controller = new MainOperationController();

        public MainWindow()
        {
            InitializeComponent();
            controller.Region = region;
            DataContext = this;
            // These events are static, so these handlers, and this window with them, stay
            // subscribed for the rest of the process.
            MainOperationController.UserControlButtonClicked += (sender, e) => ShowLicence();
            RegistrationView.UserControlButtonClicked += (sender, e) => ShowLicence();
            controller.Initial();
            ShowLicence();
        }

        /// <summary>
        /// Each read builds a new command that runs the named controller action.
        /// </summary>
        public ICommand SourceCommand => new DelegateCommand(controller.Source);
        public ICommand OptionCommand => new DelegateCommand(controller.Option);
        public ICommand SettingsCommand => new DelegateCommand(controller.Settings);
        public ICommand SignPdfCommand => new DelegateCommand(controller.SignPdf);
        public ICommand ConvertPdfToImageCommand => new DelegateCommand(controller.ConvertPdfToImage);
        public ICommand EMailCommand => new DelegateCommand(controller.EMail);
        public ICommand JobSchedulerCommand => new DelegateCommand(controller.JobScheduler);
        public ICommand LogsCommand => new DelegateCommand(controller.Logs);
        public ICommand RegistrationCommand => new DelegateCommand(controller.Registration);
        public ICommand HelpCommand => new DelegateCommand(controller.Help);
        public ICommand AboutCommand => new DelegateCommand(controller.About);

        private void ShowLicence()
        {
            // User data is fetched anew on each call, and the flags are read only after
            // VersionCheck has been given the user. A free version with TrailCount 3 shows "level:
            // 3 run(s) left"; otherwise an expired key appends " (expired)" to the level.
            var user = new VersionControl().GetData();
            var para = new DSCParameters();
            para.VersionCheck(user);
            string level = DeviceId.ProductKey.VersionName(DeviceId.ProductKey.VersionNo(user.Licencekey));
            txtLicence.Text = para.FreeVersion ? level + ": " + para.TrailCount + " run(s) left" : level + (para.ExpireKey ? " (expired)" : "");
        }
    }
}
