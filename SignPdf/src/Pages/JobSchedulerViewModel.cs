/*
 * Builds a view model with a single command that installs and starts a Windows service when it
 * runs. The command object is created the first time RemoveCommand is read, and that same instance
 * is returned on every later read.
 */
using Component.Core.ServiceInstaller;
using MVVMC;
using System.Windows.Input;

namespace SignPdf.Pages
{
    public class JobSchedulerViewModel : MVVMCViewModel
    {
        ICommand _RemoveCommand { get; set; }

        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                    _RemoveCommand = new DelegateCommand(() => InstallService(), null);
                return _RemoveCommand;
            }
        }

        /// <summary>
        /// Runs each time RemoveCommand executes. The service executable is looked for in the
        /// application's base folder, not in the current working directory.
        /// </summary>
        void InstallService()
        {
            // Installs and starts the Windows service "SignRoboAuto" from SignPdf.Service.exe in the app's folder.
            ServicesInstaller.InstallAndStart("SignRoboAuto", "SignRobo Auto", System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SignPdf.Service.exe"));
        }
    }
}
