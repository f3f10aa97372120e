/*
 * Lets the user choose a default or custom signature position on the shared DSCParameters.
 * OptionViewModel takes Para from the navigation parameter in Initialize, turns on one of two
 * radio-button flags from Postion_Type when loaded, and each flag setter writes its matching type
 * back when set to true. On leaving, Postion_Type is set once more from rdb_Default.
 */
using DigitalSignature;
using DigitalSignature.Contract;
using DigitalSignature.Contract.Enumeration;
using MVVMC;
using System.Windows;
using System.Windows.Controls;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for OptionView.xaml
    /// </summary>
    public partial class OptionView : UserControl
    {
        public OptionView()
        {
            InitializeComponent();
        }
    }

    public class OptionViewModel : MVVMCViewModel
    {
        #region Property
        private DSCParameters _Para;
        public DSCParameters Para
        {
            get { return _Para; }
            set
            {
                _Para = value;
                OnPropertyChanged("Para");
            }
        }
        #endregion
        #region ControllerEvent
        public override void Initialize()
        {
            // Sets the field directly, so no change notification is raised; the as-cast yields
            // null if the parameter is not a DSCParameters.
            _Para = NavigationParameter as DSCParameters;
        }

        public override void OnLoad()
        {
            // Any value other than Default is shown as Custom.
            if (Para.Postion_Type == AttrType.Default)
                rdb_Default = true;
            else
                rdb_Custom = true;
        }

        public override void OnLeave(LeavingPageEventArgs args)
        {
            // Only the Default flag decides: if it is false, Custom is stored even when neither
            // flag is set.
            if (rdb_Default)
                Para.Postion_Type = AttrType.Default;
            else
                Para.Postion_Type = AttrType.Custom;

            // Assigning the same object back raises PropertyChanged for Para.
            this.Para = Para;
        }
        #endregion
        #region UDF
        private bool _rdb_Default;
        private bool _rdb_Custom;
        public bool rdb_Default
        {
            get
            {
                return _rdb_Default;
            }
            set
            {
                _rdb_Default = value;
                // Setting the flag to false leaves Postion_Type alone; only the button being
                // turned on writes to Para.
                if(_rdb_Default)
                    Para.Postion_Type = AttrType.Default;
                OnPropertyChanged("rdb_Default");
            }
        }
        public bool rdb_Custom
        {
            get
            {
                return _rdb_Custom;
            }
            set
            {
                _rdb_Custom = value;
                if (_rdb_Custom)
                    Para.Postion_Type = AttrType.Custom;
                OnPropertyChanged("rdb_Custom");
            }
        }
        #endregion
    }
}
