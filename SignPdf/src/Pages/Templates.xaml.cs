/*
 * Shows a window that lists templates and lets the user add or delete them. Each action creates a
 * fresh RiskHelper and carries out the change, then calls Bind. Bind reloads the whole list from
 * ReadTemplate instead of editing the displayed items in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DigitalSignature;
using DigitalSignature.Contract;
using SignPdf.Security;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for Templates.xaml
    /// </summary>
    public partial class Templates : Window
    {
        /// <summary>
        /// Holds the parameters passed in by the caller; SaveTemplates receives them through
        /// helper.parameters.
        /// </summary>
        private readonly DSCParameters _Para = null;
        public Templates(DSCParameters Para)
        {
            InitializeComponent();
            _Para = Para;
            Bind();
        }
        /// <summary>
        /// If reading fails, the error is shown in an alert and the list keeps the items it already
        /// had.
        /// </summary>
        private void Bind()
        {
            try
            {
                RiskHelper helper = new RiskHelper();
                lvtemp.ItemsSource = helper.ReadTemplate();
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message, "Alert");
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RiskHelper helper = new RiskHelper();
                // parameters must be set before SaveTemplates, which takes the name and
                // description from the two text boxes.
                helper.parameters = _Para;
                helper.SaveTemplates(txtname.Text, txtdis.Text);
                Bind();
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message, "Alert");
            }
        }

        private void btndelete_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the row's item. If that item is not a
            // TemplateModel, as yields null and null is passed to DeleteTemplates.
            TemplateModel template = ((FrameworkElement)sender).DataContext as TemplateModel;
            RiskHelper helper = new RiskHelper();
            helper.DeleteTemplates(template);
            Bind();
        }
        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
