/*
 * Provides static wrappers over the WPF MessageBox that fix the buttons, icon and caption for
 * information, error, yes/no confirmation and an open-folder prompt.
 */
using System.Diagnostics;
using System.Windows;

namespace SignPdf.Security
{
    public static class CMessageBox
    {
        public static void Show(string msg)
        {
            MessageBox.Show(msg, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        public static void Error(string msg)
        {
            MessageBox.Show(msg, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        /// <summary>
        /// Only the exact, case-sensitive caption "Error" gets the error icon; any other caption,
        /// such as "Alert", shows the information icon.
        /// </summary>
        public static void Show(string msg, string Caption)
        {
            if (Caption == "Error")
            {
                MessageBox.Show(msg, Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show(msg, Caption, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        /// <summary>
        /// Returns true for Yes and false for any other result.
        /// </summary>
        public static bool Confirm(string msg)
        {
            if (MessageBox.Show(msg, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// TargetPath is passed to Process.Start only when the user answers Yes; any other answer
        /// does nothing.
        /// </summary>
        public static void OpenLocation(string TargetPath, string msg, string Caption)
        {
            if (MessageBox.Show(msg, Caption, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                Process.Start(TargetPath);
            }
        }
    }
}
