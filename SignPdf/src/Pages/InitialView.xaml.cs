namespace SignPdf.Pages
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InitialView.xaml
    /// </summary>
    public partial class InitialView : UserControl
    {
        public InitialView()
        {
            // Loads InitialView.xaml; until this runs the page is blank and grid1 is null.
            this.InitializeComponent();
        }
    }
}
