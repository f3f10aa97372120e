/*
 * Edits one DSCParameters object, received as the navigation parameter, through boolean flags for
 * its setting type, secure flag and page choice. OnLoad turns the stored values into flags, and
 * each flag setter writes its choice straight back into the parameters when set to true. OnLeave
 * copies the flags into the parameters again as the page is left. Commands pick or clear an image
 * path and open a PDF viewer whose edits to the file list and indexes are copied back. After each
 * change the object is reassigned to itself to raise a change notification for Para.
 */
using DigitalSignature;
using DigitalSignature.Contract;
using Enumeration = DigitalSignature.Contract.Enumeration;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MVVMC;
using SignPdf.Security;

namespace SignPdf.Pages
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }

    public class SettingsViewModel : MVVMC.MVVMCViewModel
    {
        DSCParameters _Para;
        /// <summary>
        /// The setter raises PropertyChanged even when given the same object; the class relies on
        /// this through Para = Para to refresh bindings after mutating the object in place.
        /// </summary>
        public DSCParameters Para
        {
            get
            {
                return _Para;
            }
            set
            {
                _Para = value;
                OnPropertyChanged("Para");
            }
        }


        public override void Initialize()
        {
            // This assigns the field, not the property, so no change notification is raised here.
            // A navigation parameter of another type, or null, leaves _Para null, and OnLoad and
            // every flag setter then throw, since they all dereference Para.
            _Para = NavigationParameter as DSCParameters;
        }

        public override void OnLoad()
        {
            // Only the matching flag is set to true, and its setter writes the same value back
            // into Para; the opposite flag is not cleared here, so it keeps its earlier value.
            if (Para.Setting_Type == Enumeration.AttrType.Default)
                rdb_Default = true;
            else
                rdb_Custom = true;

            if (Para.SecurePdf == true)
                rdb_SecureYes = true;
            else if (Para.SecurePdf == false)
                rdb_SecureNo = true;

            // A Page value outside these six leaves every page flag unchanged; for example, Page =
            // Last sets only Last, whose setter stores Last back into Para.
            if (Para.Page == Enumeration.PageNumber.First)
                First = true;
            else if (Para.Page == Enumeration.PageNumber.Last)
                Last = true;
            else if (Para.Page == Enumeration.PageNumber.Both)
                Both = true;
            else if (Para.Page == Enumeration.PageNumber.All)
                All = true;
            else if (Para.Page == Enumeration.PageNumber.Customize)
                Customize = true;
            else if (Para.Page == Enumeration.PageNumber.Advanced)
                Advance = true;

        }

        public override void OnLeave(MVVMC.LeavingPageEventArgs args)
        {
            // Any state other than rdb_Default true counts as Custom, including both setting flags
            // being false.
            Para.Setting_Type = rdb_Default ? Enumeration.AttrType.Default : Enumeration.AttrType.Custom;

            // The first true flag in the order First, Last, Both, All, Customize, Advance decides;
            // for example, if both Last and All are true, Page becomes Last. With no flag true,
            // Page keeps its current value.
            if (First == true)
                Para.Page = Enumeration.PageNumber.First;
            else if (Last == true)
                Para.Page = Enumeration.PageNumber.Last;
            else if (Both == true)
                Para.Page = Enumeration.PageNumber.Both;
            else if (All == true)
                Para.Page = Enumeration.PageNumber.All;
            else if (Customize == true)
                Para.Page = Enumeration.PageNumber.Customize;
            else if (Advance == true)
                Para.Page = Enumeration.PageNumber.Advanced;


            // With both secure flags false, SecurePdf keeps its current value.
            if (rdb_SecureYes == true)
            {
                Para.SecurePdf = true;
            }
            else if (rdb_SecureNo == true)
            {
                Para.SecurePdf = false;
            }

            // Self-assignment raises PropertyChanged for Para so bindings re-read the members
            // changed above.
            Para = Para;
        }


        #region Command

        ICommand _SelectRestImageCommand;
        public ICommand SelectRestImageCommand
        {
            get
            {
                // Created on first access and cached, so every read returns the same command
                // instance.
                if (_SelectRestImageCommand == null)
                    _SelectRestImageCommand = new DelegateCommand(() =>
                    {
                        // An empty string means no image.
                        Para.ImagePath = "";
                        // Para is mutated in place, so this self-assignment is what makes bindings
                        // show the cleared path.
                        Para = Para;
                    });
                return _SelectRestImageCommand;
            }
        }

        ICommand _selectImageCommand;
        public ICommand SelectImageCommand
        {
            get
            {
                if (_selectImageCommand == null)
                    _selectImageCommand = new DelegateCommand(() =>
                    {
                        var dialog = new OpenFileDialog();
                        // The filter is one label and a semicolon-separated list of patterns
                        // joined by a bar, so the dialog offers a single entry covering all four
                        // extensions.
                        dialog.Filter = "Image Files|*.jpg;*.png;*.gif;*.bmp";
                        // Cancelling the dialog keeps any image chosen before.
                        if (dialog.ShowDialog() == true) Para.ImagePath = dialog.FileName;
                        // Runs whether or not a file was picked, so a cancelled dialog still
                        // raises a change notification.
                        Para = Para;
                    });
                return _selectImageCommand;
            }
        }


        bool _rdb_Default;
        public bool rdb_Default
        {
            get
            {
                return _rdb_Default;
            }
            set
            {
                _rdb_Default = value;
                // Only a true value writes to Para; setting the flag false leaves Setting_Type as
                // it is, so Para keeps the choice of whichever flag was last set true. Every flag
                // setter below follows this pattern.
                if (_rdb_Default == true) Para.Setting_Type = Enumeration.AttrType.Default;
                Para = Para;
                OnPropertyChanged("rdb_Default");
            }
        }

        bool _rdb_Custom;
        public bool rdb_Custom
        {
            get
            {
                return _rdb_Custom;
            }
            set
            {
                _rdb_Custom = value;
                if (_rdb_Custom == true) Para.Setting_Type = Enumeration.AttrType.Custom;
                Para = Para;
                OnPropertyChanged("rdb_Custom");
            }
        }

        private bool _rdb_SecureYes { get; set; }
        public bool rdb_SecureYes
        {
            get
            {
                return _rdb_SecureYes;
            }
            set
            {
                _rdb_SecureYes = value;
                if (_rdb_SecureYes == true) Para.SecurePdf = true;
                Para = Para;
                OnPropertyChanged("rdb_SecureYes");
            }
        }

        private bool _rdb_SecureNo { get; set; }
        public bool rdb_SecureNo
        {
            get
            {
                return _rdb_SecureNo;
            }
            set
            {
                _rdb_SecureNo = value;
                if (_rdb_SecureNo == true) Para.SecurePdf = false;
                Para = Para;
                OnPropertyChanged("rdb_SecureNo");
            }
        }



        bool _First;
        public bool First
        {
            get
            {
                return _First;
            }
            set
            {
                _First = value;
                if (_First == true) Para.Page = Enumeration.PageNumber.First;
                Para = Para;
                OnPropertyChanged("First");
            }
        }

        bool _Last;
        public bool Last
        {
            get
            {
                return _Last;
            }
            set
            {
                _Last = value;
                if (_Last == true) Para.Page = Enumeration.PageNumber.Last;
                Para = Para;
                OnPropertyChanged("Last");
            }
        }

        bool _Both;
        public bool Both
        {
            get
            {
                return _Both;
            }
            set
            {
                _Both = value;
                if (_Both == true) Para.Page = Enumeration.PageNumber.Both;
                Para = Para;
                OnPropertyChanged("Both");
            }
        }

        bool _All;
        public bool All
        {
            get
            {
                return _All;
            }
            set
            {
                _All = value;
                if (_All == true) Para.Page = Enumeration.PageNumber.All;
                Para = Para;
                OnPropertyChanged("All");
            }
        }

        bool _Customize;
        public bool Customize
        {
            get
            {
                return _Customize;
            }
            set
            {
                _Customize = value;
                if (_Customize == true)
                    Para.Page = Enumeration.PageNumber.Customize;
                Para = Para;
                OnPropertyChanged("Customize");
            }
        }

        bool _Advance;
        public bool Advance
        {
            get
            {
                return _Advance;
            }
            set
            {
                _Advance = value;
                if (_Advance == true)
                    Para.Page = Enumeration.PageNumber.Advanced;
                Para = Para;
                OnPropertyChanged("Advance");
            }
        }



        ICommand _pdfview;
        public ICommand pdfview
        {
            get
            {
                if (_pdfview == null)
                    _pdfview = new DelegateCommand(() =>
                    {
                        try
                        {
                            // With pdffile null the viewer is not opened and the user gets a
                            // message instead.
                            if (Para.pdffile != null)
                            {
                                PDFViewver frm = new PDFViewver();
                                // The viewer gets the file list, both indexes and the same
                                // parameters object before BindPdfFile and the modal ShowDialog
                                // run.
                                frm.Pdffile_List = Para.Sourcefile;
                                frm.IndexPdfFile = Para.IndexPdfFile;
                                frm.PrimryFileIndex = Para.PrimryFileIndex;
                                frm._Para = _Para;
                                frm.BindPdfFile();
                                frm.ShowDialog();
                                // Read back only after the modal dialog closes, so the viewer's
                                // changes to the list and indexes flow into Para; the
                                // self-assignment below then refreshes bindings.
                                Para.Sourcefile = frm.Pdffile_List;
                                Para.IndexPdfFile = frm.IndexPdfFile;
                                Para.PrimryFileIndex=frm.PrimryFileIndex;

                                Para = Para;
                            }
                            else
                                CMessageBox.Show("Please Select pdf file");

                        }
                        catch (Exception ex)
                        {
                            // Any exception from building, binding or showing the viewer is
                            // reported by its message in an alert box instead of escaping the
                            // command.
                            CMessageBox.Show(ex.Message, "Alert");
                        }


                    });
                return _pdfview;
            }
        }


        #endregion
    }
}
