// Stand-in for Ookii.Dialogs.Wpf's VistaFolderBrowserDialog, handed on to the Windows Forms folder browser.
namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; }
        public bool UseDescriptionForTitle { get; set; }
        public string SelectedPath { get; set; }

        public bool? ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = Description;
                dialog.SelectedPath = SelectedPath ?? "";
                bool chosen = dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK;
                if (chosen)
                    SelectedPath = dialog.SelectedPath;
                return chosen;
            }
        }
    }
}
