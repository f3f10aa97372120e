/*
 * Shows stored log entries in a list view, loaded once when the control is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data;
using DigitalSignature;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for LogsView.xaml
    /// </summary>
    public partial class LogsView : UserControl
    {
        public LogsView()
        {
            InitializeComponent();
            Bind();
        }

        private void Bind()
        {
            // The data is read only here, so entries written later appear only in a newly created
            // LogsView.
            ReadWriteData logs = new ReadWriteData();
            var data = logs.GetData();
            lvlogs.ItemsSource = data;

        }
    }
}
