/*
 * Backs the page where the user picks source PDFs, a target folder, a risk template and a signing
 * credential: a PFX file, a hardware token certificate or a signature image. All state lives in
 * the DSCParameters object received as the navigation parameter. Commands and setters change its
 * fields and then assign Para to itself so that bound views are notified. The three radio setters
 * each call OnLeave, which copies the credential type and PDF password back into Para and
 * recomputes Txtfolder. Adding or removing files removes duplicate names, renumbers the list and
 * reapplies the text filter.
 */
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;
using SignPdf.Security;
using SignPdf.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.IO;
using DigitalSignature.Contract;
using DigitalSignature.Contract.Enumeration;
using MVVMC;
using DigitalSignature;
using Font = System.Drawing.Font;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;

namespace SignPdf.Pages
{
    public class SourceViewModel : MVVMCViewModel
    {
        /// <summary>
        /// Shared parameter object from navigation; every command on this page reads and writes it
        /// instead of keeping its own copies.
        /// </summary>
        DSCParameters _Para;
        /// <summary>
        /// Static, so the value is shared by every instance of this view model; OnLoad fills it
        /// from Para and OnLeave writes it back.
        /// </summary>
        public static string txtPdfPassword { get; set; }
        public DSCParameters Para
        {
            get
            {
                return _Para;
            }
            set
            {
                _Para = value;
                // Raised even when the same object is assigned again, which is why the code writes
                // Para = Para after changing nested fields.
                OnPropertyChanged("Para");
            }
        }


        public override void Initialize()
        {
            // The as cast yields null when the navigation parameter is not a DSCParameters.
            _Para = NavigationParameter as DSCParameters;
        }
        public override void OnLoad()
        {
            // Runs first because selecting a saved template may replace Para through RiskMapping,
            // so the lines below read the resulting object.
            Load_Templates();
            // Copied before the radios are set, as their OnLeave writes it back to Para.
            txtPdfPassword = Para.txtPdfPassword;

            // At most one radio is set, and its setter runs OnLeave, which writes the same DSCType
            // back; a DSCType matching none of the three sets no radio.
            if (Para.DSCType == CertificateType.PFX)
                rdbPfx = true;
            else if (Para.DSCType == CertificateType.Token)
                rdbToken = true;
            else if (Para.DSCType == CertificateType.Image)
                rdbImgsign = true;

            // Recomputed from the target path and the current folder value; the same call follows
            // every change of target path or file list.
            Para.Txtfolder = DigitalSignature.Directorys.DuplicateFolder(Para.txtTargetpath, Para.Txtfolder);
            // Self-assignment fires the Para notification so bindings re-read all nested fields.
            Para = Para;
        }
        /// <summary>
        /// Also called with null args from the radio setters, so the body must not use args.
        /// </summary>
        public override void OnLeave(LeavingPageEventArgs args)
        {
            // Checked in the order PFX, Token, Image, so the first true flag wins; if none is
            // true, DSCType keeps its previous value.
            if (rdbPfx)
                Para.DSCType = CertificateType.PFX;
            else if (rdbToken)
                Para.DSCType = CertificateType.Token;
            else if (rdbImgsign)
                Para.DSCType = CertificateType.Image;

            Para.txtPdfPassword = txtPdfPassword;
            Para.Txtfolder = DigitalSignature.Directorys.DuplicateFolder(Para.txtTargetpath, Para.Txtfolder);

            Para = Para;
        }

        private ICommand _selectSourceCommand;
        public ICommand SelectSourceCommand
        {
            get
            {
                if (_selectSourceCommand == null)
                    _selectSourceCommand = new DelegateCommand(() => Sourcefile("btnAddfile"), null);
                return _selectSourceCommand;
            }
        }

        private ICommand _selectFolderCommand;
        public ICommand SelectFolderCommand
        {
            get
            {
                if (_selectFolderCommand == null)
                    _selectFolderCommand = new DelegateCommand(() => Sourcefile("Folder"), null);
                return _selectFolderCommand;
            }
        }

        private ICommand _RemoveCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                    _RemoveCommand = new DelegateCommand(() => RemoveFile("Single"), null);
                return _RemoveCommand;
            }
        }

        private ICommand _RemoveAllCommand;
        public ICommand RemoveAllCommand
        {
            get
            {
                if (_RemoveAllCommand == null)
                    _RemoveAllCommand = new DelegateCommand(() => RemoveFile("All"), null);
                return _RemoveAllCommand;
            }
        }

        private ICommand _CmdTargetbrowse;
        public ICommand CmdTargetbrowse
        {
            get
            {
                if (_CmdTargetbrowse == null)
                    _CmdTargetbrowse = new DelegateCommand(() =>
                    {
                        try
                        {
                            var dialog = new VistaFolderBrowserDialog();
                            dialog.Description = "Please select a folder.";
                            dialog.UseDescriptionForTitle = true;

                            // ShowDialog returns a nullable bool; cancelling gives false and
                            // leaves the target path unchanged.
                            if (!dialog.ShowDialog().Value)
                                return;

                            Para.txtTargetpath = dialog.SelectedPath;
                            Para.Txtfolder = DigitalSignature.Directorys.DuplicateFolder(Para.txtTargetpath, Para.Txtfolder);
                            Para = Para;
                        }
                        catch (Exception s)
                        {
                            CMessageBox.Show(s.Message, "Alert");
                        }
                    }, null);
                return _CmdTargetbrowse;
            }
        }

        private ICommand _CmdTokentype;
        public ICommand CmdTokentype
        {
            get
            {
                if (_CmdTokentype == null)
                {
                    _CmdTokentype = new DelegateCommand(() =>
                    {
                        // Switching to token discards certificate details, password and signature
                        // paths left from the previous credential type.
                        Clear();
                        Para = Para;
                    }, null);
                }
                return _CmdTokentype;
            }
        }

        /// <summary>
        /// Resets every certificate-derived field plus the PFX password and the signature file and
        /// image paths, so details from an earlier credential are neither shown nor used.
        /// </summary>
        private void Clear()
        {
            Para.txtIssueTo = "";
            Para.txtIssueBy = "";
            Para.txtSerialno = "";
            Para.txtExpiredate = "";
            Para.tCR = null;
            Para.pfxpassword = "";
            Para.Signfilepath = "";
            Para.SignImage = "";
        }

        private ICommand _CmdSelectPfxToken;
        public ICommand CmdSelectPfxToken
        {
            get
            {
                if (_CmdSelectPfxToken == null)
                {
                    _CmdSelectPfxToken = new DelegateCommand(() =>
                    {
                        try
                        {
                            // The branch follows the radio choice: token, then PFX file, otherwise
                            // signature image.
                            if (rdbToken)
                            {
                                Para.tCR = Certificate.GetTokenCertificate();
                                // A certificate without a chain is handled like no certificate and
                                // wipes the shown details.
                                if (Para.tCR == null || Para.tCR.Chain == null)
                                {
                                    Clear();
                                }
                                else
                                {
                                    // Values come from the certificate subject fields CN, O and
                                    // SERIALNUMBER; the expiry is NotAfter as day, abbreviated
                                    // month and year text.
                                    Para.txtIssueTo = Para.tCR.GetFieldValue("CN");
                                    Para.txtIssueBy = Para.tCR.GetFieldValue("O");
                                    Para.txtSerialno = Para.tCR.GetFieldValue("SERIALNUMBER");
                                    Para.txtExpiredate = Para.tCR.GetFieldX509().NotAfter.ToString("dd-MMM-yyyy");
                                }

                                // The formatted expiry is parsed back to a midnight date and
                                // compared with today, so a certificate that expired yesterday
                                // warns and one expiring today does not.
                                if (!string.IsNullOrEmpty(Para.txtExpiredate) && Convert.ToDateTime(Para.txtExpiredate) < DateTime.Now.Date)
                                    CMessageBox.Show("You are using an expired DSC.");
                            }
                            else if (rdbPfx)
                            {
                                var dialog = new OpenFileDialog();
                                dialog.Filter = "Digital Signature|*.pfx;*.cer";
                                
                                if (dialog.ShowDialog() == true)
                                {
                                    Para.Signfilepath = dialog.FileName;

                                    var _passwordVerify = new PfxPasswordVerify(dialog.FileName);
                                    // The verify dialog reports the entered password through this
                                    // event, which stores it in Para before the certificate is
                                    // read.
                                    _passwordVerify.password += new Action<string>((value) => Para.pfxpassword = value);
                                    _passwordVerify.ShowDialog();

                                    // X509Cert is read after the modal dialog closes; whatever it
                                    // holds then decides whether details are filled or cleared.
                                    Para.tCR = Certificate.GetX509Cert(_passwordVerify.X509Cert);

                                    if (Para.tCR == null || Para.tCR.Chain == null)
                                    {
                                        Clear();
                                    }
                                    else
                                    {
                                        Para.txtIssueTo = Para.tCR.GetFieldValue("CN");
                                        Para.txtIssueBy = Para.tCR.GetFieldValue("O");
                                        Para.txtSerialno = Para.tCR.GetFieldValue("SERIALNUMBER");
                                        Para.txtExpiredate = Para.tCR.GetFieldX509().NotAfter.ToString("dd-MMM-yyyy");
                                    }
                                }

                                // Also runs when the file dialog was cancelled, so an expired
                                // certificate loaded earlier warns again.
                                if (!string.IsNullOrEmpty(Para.txtExpiredate) && Convert.ToDateTime(Para.txtExpiredate) < DateTime.Now.Date)
                                    CMessageBox.Show("You are using an expired DSC.");
                            }
                            else
                            {
                                var dialog = new OpenFileDialog();
                                dialog.Filter = "Signature Image|*.png;*.jpg;*.jpeg";
                                if (dialog.ShowDialog() == true)
                                {
                                    // For image signing the same path goes into both SignImage and
                                    // Signfilepath.
                                    Para.SignImage = dialog.FileName;
                                    Para.Signfilepath = dialog.FileName;
                                }
                            }

                            Para = Para;
                        }
                        catch (Exception s)
                        {
                            // Any failure while reading a certificate or file is shown in an alert
                            // instead of leaving the command.
                            CMessageBox.Show(s.Message, "Alert");
                        }
                    }, null);
                }
                return _CmdSelectPfxToken;
            }
        }

        /// <summary>
        /// Row chosen in the file grid; RemoveFile uses its Index to find the entry to delete.
        /// </summary>
        FileDoamin _selectedfile;
        public FileDoamin Selectedfile
        {
            get { return _selectedfile; }
            set { _selectedfile = value; OnPropertyChanged("Selectedfile"); }
        }

        public IList<FileDoamin> Sourcelist
        {
            // Returns a fresh copy on each read, so the view gets a new list instance and changes
            // to the returned list do not touch Para.Sourcefile.
            get { return new List<FileDoamin>(Para.Sourcefile); }
            set
            {
                // Stores the given list itself rather than a copy.
                Para.Sourcefile = value;
                OnPropertyChanged("Sourcelist");
            }
        }

        public IList<FileDoamin> Filter_Sourcelist
        {
            // Copy of the filtered subset shown in the view; the FilterFile setter rebuilds it.
            get { return new List<FileDoamin>(Para.FiilterDocumetFile); }
            set
            {
                Para.FiilterDocumetFile = value;
                OnPropertyChanged("Filter_Sourcelist");
            }
        }

        #region Risk Method
        /// <summary>
        /// Builds the template dropdown from the helper's templates plus a placeholder with Id 0,
        /// then selects the template flagged IsSelected or falls back to the placeholder.
        /// </summary>
        void Load_Templates()
        {
            var models = new RiskHelper().ReadTemplate();

            models.Add(new TemplateModel() { Id = 0, Name = "--Select Profile--" });

            _Templates_list = models;

            // SingleOrDefault allows at most one flagged template; two flagged ones raise
            // InvalidOperationException.
            var template_item = models.Where(e => e.IsSelected).SingleOrDefault();
            if (template_item != null)
            {
                // Setting a real template runs RiskHelper and RiskMapping, so loading the page can
                // already rewrite Para.
                Selected_Template = template_item;
                Selected_TemplateValue = template_item.Id;
            }
            else
            {
                Selected_Template = models.Where(e => e.Id == 0).SingleOrDefault();
                Selected_TemplateValue = 0;
            }
        }
        IList<TemplateModel> _Templates_list { get; set; }
        public IList<TemplateModel> Templates_list
        {
            get { return _Templates_list; }
            // Raises the notification only; Load_Templates fills the backing list directly.
            set { OnPropertyChanged("Templates_list"); }

        }
        /// <summary>
        /// The selection lives in Para.Template, so it travels with the parameter object between
        /// pages.
        /// </summary>
        public TemplateModel Selected_Template
        {
            get
            {
                return Para.Template;
            }
            set
            {
                if (value != null)
                {
                    // Only real templates with Id above zero go through RiskHelper and remap risk;
                    // the placeholder and null are stored as they are.
                    if (value.Id > 0)
                    {
                        var helper = new RiskHelper();
                        Para.Template = helper.IsSelected(value);
                        RiskMapping();
                    }
                    else
                    {
                        Para.Template = value;
                    }
                }
                else
                {
                    Para.Template = value;
                }
                // Notifies Para rather than Selected_Template, so bindings that go through Para
                // refresh.
                OnPropertyChanged("Para");
            }
        }
        public int Selected_TemplateValue
        {
            get
            {
                return Para.Selected_TemplateValue;
            }
            set
            {
                Para.Selected_TemplateValue = value;
                OnPropertyChanged("Para");
            }
        }

        /// <summary>
        /// For a real template, hands the current Para to RiskHelper and replaces Para with what
        /// GetRisk returns for the template's Url; the Para setter then notifies the view.
        /// </summary>
        void RiskMapping()
        {
            if (Selected_Template != null)
            {
                if (Selected_Template.Id > 0)
                {
                    var helper = new RiskHelper();
                    helper.parameters = Para;
                    Para = helper.GetRisk(Selected_Template.Url);
                }
            }
        }
        #endregion


        /// <summary>
        /// Adds PDFs from a multi-select file dialog when filetype is btnAddfile, otherwise every
        /// PDF directly inside a chosen folder, then cleans up names, renumbers, points the target
        /// path at the first file's folder and reruns risk mapping.
        /// </summary>
        private void Sourcefile(string filetype)
        {
            try
            {

                if (filetype == "btnAddfile")
                {
                    var dialog = new OpenFileDialog();
                    dialog.Filter = "Text documents (.pdf)|*.pdf";
                    dialog.Multiselect = true;

                    if (dialog.ShowDialog() == true)
                    {
                        for (int i = 0; i < dialog.FileNames.Count(); i++)
                        {
                            FileDoamin file = new FileDoamin();
                            FileInfo info = new FileInfo(dialog.FileNames[i]);
                            // Chosen paths that no longer exist are skipped without a message.
                            if (info.Exists)
                            {
                                file.FileName = info.Name;
                                file.FilePath = info.DirectoryName;
                                file.FullName = info.FullName;
                                Para.Sourcefile.Add(file);
                            }
                        }
                    }
                }
                else
                {
                    int getLastTimeOnly = 0;
                    var dialog = new VistaFolderBrowserDialog();
                    dialog.Description = "Please select a folder.";
                    dialog.UseDescriptionForTitle = true;
                    var filepath = "";
                    if (dialog.ShowDialog().Value)
                    {
                        filepath = dialog.SelectedPath;
                        DirectoryInfo d = new DirectoryInfo(filepath);
                        // Only the top level of the folder is searched; subfolders are not
                        // scanned.
                        FileInfo[] Files = d.GetFiles("*.pdf");
                        foreach (FileInfo file in Files)
                        {
                            Para.Sourcefile.Add(new FileDoamin()
                            {
                                FileName = file.Name,
                                FilePath = file.DirectoryName,
                                FullName = file.FullName
                            });
                            if (getLastTimeOnly == 1)
                            {
                                break;
                            }
                        }
                    }
                }

                // Collects names that occur more than once, compared exactly as stored.
                var listDuplicate = (from g in Para.Sourcefile
                                     group g by g.FileName into g
                                     where g.Count() > 1
                                     select g.Key).ToList();

                foreach (var name in listDuplicate)
                {
                    // Keeps the first entry with that name, compared ignoring case, and removes
                    // the rest; adding report.pdf twice leaves one entry and shows the warning
                    // below.
                    var getdata = Para.Sourcefile.Where(e => e.FileName.ToLower() == name.ToLower()).ToList();
                    for (int i = 1; i < getdata.Count; i++)
                        Para.Sourcefile.Remove(getdata[i]);
                }
                
                // Index is the zero-based position that RemoveFile relies on; Srno is the
                // one-based number for display.
                for (int i = 0; i < Para.Sourcefile.Count; i++)
                {
                    Para.Sourcefile[i].Index = i;
                    Para.Sourcefile[i].Srno = i + 1;
                }

                Sourcelist = Para.Sourcefile;
                Filter_Sourcelist = Para.Sourcefile;
                if (Sourcelist.Count > 0)
                {
                    // The target path follows the first file in the list, replacing an earlier
                    // browse choice.
                    Para.txtTargetpath = Sourcelist[0].FilePath;
                    // Clearing the filter makes the view show the whole updated list.
                    FilterFile = "";
                    RiskMapping();
                }
                Para.Txtfolder = DigitalSignature.Directorys.DuplicateFolder(Para.txtTargetpath, Para.Txtfolder);
                Para = Para;

                // listDuplicate was built before cleanup, so the warning shows whenever the list
                // held repeated names.
                if (listDuplicate.Count > 0)
                    CMessageBox.Show("One or more files with the same name already added.");
            }
            catch (Exception s)
            {
                CMessageBox.Show(s.Message, "Alert");
            }
        }

        string _FilterFile;
        public string FilterFile
        {
            get { return _FilterFile; }
            // Null or empty shows every file; otherwise keeps files whose name contains the text
            // ignoring case, so inv matches Invoice.pdf; any exception while filtering is ignored
            // and the previous filtered list stays.
            set
            {
                try
                {
                    _FilterFile = value;
                    if (_FilterFile == null || _FilterFile == "")
                    {
                        var filtered = Para.Sourcefile.ToList();
                        Filter_Sourcelist = filtered;
                    }
                    else
                    {
                        var filtered = Para.Sourcefile.Where(e => e.FileName.ToLower().Contains(_FilterFile.ToLower())).ToList();
                        Filter_Sourcelist = filtered;
                    }
                }
                catch (Exception)
                {
                }
                OnPropertyChanged("FilterFile");
            }
        }

        private void RemoveFile(string type)
        {
            try
            {
                if (type == "All")
                {
                    if (CMessageBox.Confirm("Do you want to remove all files? "))
                    {
                        // A new empty list replaces the old one, and clearing FilterFile refreshes
                        // the filtered view.
                        Para.Sourcefile = new List<FileDoamin>();
                        FilterFile = "";
                    }
                }
                else
                {
                    if (Selectedfile != null)
                    {
                        // Index equals list position after each renumbering, so it identifies the
                        // selected row in Para.Sourcefile.
                        var currentSelectedId = Selectedfile.Index;
                        FileDoamin removable = new FileDoamin();
                        for (int i = 0; i < Para.Sourcefile.Count; i++)
                        {
                            if (Para.Sourcefile[i].Index == currentSelectedId)
                            {
                                removable = Para.Sourcefile[i];
                                break;
                            }
                        }
                        // When no entry matches, the new placeholder object is not in the list and
                        // Remove changes nothing.
                        Para.Sourcefile.Remove(removable);
                    }
                }

                for (int i = 0; i < Para.Sourcefile.Count; i++)
                {
                    Para.Sourcefile[i].Index = i;
                    Para.Sourcefile[i].Srno = i + 1;
                }

                // Both lists first receive the full list; assigning FilterFile its own value then
                // reapplies the current filter.
                Sourcelist = Para.Sourcefile;
                Filter_Sourcelist = Para.Sourcefile;
                FilterFile = _FilterFile;

                Para = Para;
            }
            catch (Exception s)
            {
                CMessageBox.Show(s.Message, "Alert");
            }
        }

        /// <summary>
        /// Each radio setter calls OnLeave, so Para.DSCType and the password follow the choice at
        /// once.
        /// </summary>
        private bool _rdbPfx;
        public bool rdbPfx
        {
            get
            {
                return _rdbPfx;
            }
            set
            {
                _rdbPfx = value;
                OnLeave(null);
                OnPropertyChanged("rdbPfx");
            }
        }

        private bool _rdbToken;
        public bool rdbToken
        {
            get
            {
                return _rdbToken;
            }
            set
            {
                _rdbToken = value;
                OnLeave(null);
                OnPropertyChanged("rdbToken");
            }
        }

        private bool _rdbImgsign;
        public bool rdbImgsign
        {
            get
            {
                return _rdbImgsign;
            }
            set
            {
                _rdbImgsign = value;
                OnLeave(null);
                OnPropertyChanged("rdbImgsign");
            }
        }

        private ICommand _CmdImgSign;
        public ICommand CmdImgSign
        {
            get
            {
                if (_CmdImgSign == null)
                {
                    _CmdImgSign = new DelegateCommand(() =>
                    {
                        // As with CmdTokentype, choosing image signing clears leftover credential
                        // details.
                        Clear();
                        Para = Para;
                    }, null);
                }
                return _CmdImgSign;
            }
        }
    }
}
