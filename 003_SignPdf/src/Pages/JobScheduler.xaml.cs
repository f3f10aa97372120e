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
                // Built once on first access. A null CanExecute means the command is always
                // enabled.
                if (_RemoveCommand == null)
                    _RemoveCommand = new DelegateCommand(() => RemoveFile(), null);
                return _RemoveCommand;
            }
        }

        void RemoveFile()
        {
            // Installs and starts the Windows service "SignRoboAuto" from a fixed executable path.
            ServicesInstaller.InstallAndStart("SignRoboAuto", "SignRobo Auto", @"D:\Developments\SignRobo\Development\Code\SignPdf.Service\bin\Debug\SignPdf.Service.exe");
        }
    }
}
