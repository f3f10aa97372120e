using System.Windows;
using System.Windows.Controls;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for JobSchedulerView.xaml
    /// </summary>
    public partial class JobSchedulerView : UserControl
    {
        public JobSchedulerView()
        {
            // Builds the XAML tree; txtSource and txtTarget stay null until this runs.
            InitializeComponent();
        }
    }
}
