/*
 * Holds the state behind an e-mail page: a list of PDF attachments, a name filter over that list,
 * and the recipients, subject and body to send. The add and remove commands share the same
 * follow-up steps. They drop repeated file names, renumber Index and Srno, then push the list back
 * through Sourcelist, Filter_Sourcelist, FilterFile and Para so each bound view refreshes. Para
 * owns the list and is created in Initialize, so Initialize must run before any command or list
 * property touches it. The send command passes the whole list, not the filtered view, to the mail
 * service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MVVMC;
using DigitalSignature.Contract;
using System;
using System.Windows;
using System.IO;
using System.Linq.Expressions;
using SignPdf.Service;
using Ookii.Dialogs.Wpf;
using DigitalSignature;
using SignPdf.Security;

namespace SignPdf.Pages
{
    public class EMailViewModel : MVVMCViewModel
    {
        #region "Variable"

        /// <summary>
        /// Owns the attachment list and the address and subject fields; it stays null until
        /// Initialize replaces it.
        /// </summary>
        private MailViewModel _Para = null;
        

        #endregion
        #region "Property"
        private ICommand _selectSourceCommand;
        private ICommand _selectFolderCommand;
        private ICommand _RemoveCommand;
        private ICommand _RemoveAllCommand;
        private FileDoamin _selectedfile;

        private string _FilterFile;
        private ICommand _SendMailCommand;
        /// <summary>
        /// Navigation parameter whose version flags decide IsEnabled in OnLoad.
        /// </summary>
        private DSCParameters _DSCPara =null;
        public string Message { get; set; }
        public bool IsEnabled { get; set; }

        public MailViewModel Para
        {
            get { return (_Para); }
            set
            {
                _Para = value;
                OnPropertyChanged("Para");
            }
        }
        public DSCParameters DSCPara
        {
            get { return (_DSCPara); }
            set
            {
                _DSCPara = value;
                OnPropertyChanged("DSCPara");
            }
        }
        public override void Initialize()
        {
            // The as-cast yields null when the navigation parameter is not a DSCParameters.
            DSCPara = NavigationParameter as DSCParameters;
            this.Para = new MailViewModel();
            
        }
        public override void OnLoad()
        {
            // Enabled when either VersionC or FreeVersion is set, and disabled in every other
            // combination.
            if (DSCPara.VersionC || DSCPara.FreeVersion)
            {
                this.IsEnabled = true;
            }
            else
            {
                this.IsEnabled = false;
            }
        }
        public override void OnLeave(LeavingPageEventArgs args)
        {
        }

        
        /// <summary>
        /// Each command is built on first read and reused afterwards; the string argument picks the
        /// branch taken inside Sourcefile or RemoveFile.
        /// </summary>
        public ICommand SelectSourceCommand
        {
            get
            {
                if (_selectSourceCommand == null)
                    _selectSourceCommand = new DelegateCommand(() => Sourcefile("btnAddfile"));
                return _selectSourceCommand;
            }
        }
        public ICommand SelectFolderCommand
        {
            get
            {
                if (_selectFolderCommand == null)
                    _selectFolderCommand = new DelegateCommand(() => Sourcefile("Folder"));
                return _selectFolderCommand;
            }
        }
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                    _RemoveCommand = new DelegateCommand(() => RemoveFile("Single"));
                return _RemoveCommand;
            }
        }
        public ICommand RemoveAllCommand
        {
            get
            {
                if (_RemoveAllCommand == null)
                    _RemoveAllCommand = new DelegateCommand(() => RemoveFile("All"));
                return _RemoveAllCommand;
            }
        }

        public FileDoamin Selectedfile
        {
            get { return _selectedfile; }
            set
            {
                _selectedfile = value;
                OnPropertyChanged("Selectedfile");
            }
        }

        public IList<FileDoamin> Sourcelist
        {
            // Returns a fresh list on every read, so bindings see a new instance after each
            // change, while the FileDoamin items themselves are shared with Para.Sourcefile.
            get { return new List<FileDoamin>(Para.Sourcefile); }
            set
            {
                Para.Sourcefile = value;
                OnPropertyChanged("Sourcelist");
            }
        }
        public IList<FileDoamin> Filter_Sourcelist
        {
            get { return new List<FileDoamin>(Para.FiilterDocumetFile); }
            set
            {
                Para.FiilterDocumetFile = value;
                OnPropertyChanged("Filter_Sourcelist");
            }
        }
        #endregion

        /// <summary>
        /// The "btnAddfile" selector adds individually picked PDFs; any other selector adds every
        /// *.pdf directly inside a chosen folder, since GetFiles with only a pattern does not
        /// search subfolders.
        /// </summary>
        private void Sourcefile(string filetype)
        {
            try
            {
                if (filetype == "btnAddfile")
                {
                    var fileDialog = new Microsoft.Win32.OpenFileDialog();
                    fileDialog.Filter = "Text documents (.pdf)|*.pdf";
                    fileDialog.Multiselect = true;
                    Nullable<bool> result = fileDialog.ShowDialog();
                    if (result == true)
                    {
                        for (var i = 0; i < fileDialog.FileNames.Count(); i++)
                        {
                            FileDoamin file = new FileDoamin();
                            var info = new FileInfo(fileDialog.FileNames[i]);
                            // A picked path that no longer exists is skipped rather than added.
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
                    VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog();
                    dialog.Description = "Please select a folder.";
                    dialog.UseDescriptionForTitle = true;
                    bool? result = dialog.ShowDialog();
                    if (result.Value)
                    {
                        var files = new DirectoryInfo(dialog.SelectedPath).GetFiles("*.pdf");
                        foreach (var file in files)
                        {
                            Para.Sourcefile.Add(new FileDoamin()
                            {
                                FileName = file.Name,
                                FilePath = file.DirectoryName,
                                FullName = file.FullName
                            });
                        }
                    }
                }

                // Names are grouped exactly as written, so two entries that differ only in letter
                // case fall into separate groups and are not treated as repeats here.
                var FoundDupl = Para.Sourcefile.GroupBy(x =>x.FileName)
                                .Where(g => g.Count() > 1)
                                .Select(y => y.Key).ToList();
                foreach (var duplicate in FoundDupl)
                {
                    // For each repeated name the first entry in list order is kept and later ones
                    // are removed; new files are appended, so an earlier-added file wins, e.g. a
                    // second report.pdf from another folder is dropped and the notice below
                    // appears.
                    var dups = Para.Sourcefile.Where(e => e.FileName.ToLower() == duplicate.ToLower()).ToList();
                    for (var i = 1; i < dups.Count; i++)
                    {
                        Para.Sourcefile.Remove(dups[i]);
                    }
                }
                // Renumbers after every change: three files get Index 0, 1, 2 and Srno 1, 2, 3;
                // RemoveFile finds the selected entry by this Index.
                for (int i = 0; i < Para.Sourcefile.Count; i++)
                {
                    Para.Sourcefile[i].Index = i;
                    Para.Sourcefile[i].Srno = i + 1;
                }
                // Reassigning the same list through each property raises its change notification.
                // Filter_Sourcelist is first set unfiltered, then FilterFile re-applies the
                // current filter text, and Para = Para refreshes bindings on the whole mail model.
                Sourcelist = Para.Sourcefile;
                Filter_Sourcelist = Para.Sourcefile;
                FilterFile = _FilterFile;
                Para = Para;
                // The notice is shown after the repeats have already been removed.
                if (FoundDupl.Count > 0)
                    CMessageBox.Show("One or more files with the same name already added.");
            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message, "Alert");
            }
        }

        /// <summary>
        /// Setting the text rebuilds Filter_Sourcelist: null or empty shows every file, otherwise
        /// it keeps a case-insensitive substring match on FileName, e.g. "inv" keeps Invoice.pdf
        /// and drops Receipt.pdf.
        /// </summary>
        public string FilterFile
        {
            get { return _FilterFile; }
            set
            {
                try
                {
                    _FilterFile = value;
                    var data = (_FilterFile == null || _FilterFile == "")
                                ? Para.Sourcefile.ToList()
                                : Para.Sourcefile.Where(e => e.FileName.ToLower().Contains(_FilterFile.ToLower())).ToList();
                    Filter_Sourcelist = data;
                }
                catch (Exception)
                {
                }
                // Any error while filtering is swallowed and leaves the previous filtered list in
                // place, but the change notification is still raised.
                OnPropertyChanged("FilterFile");
            }
        }

        /// <summary>
        /// Removes either everything ("All", only after the user confirms) or the entry whose Index
        /// equals the selected item's. It then renumbers and refreshes the same way Sourcefile
        /// does.
        /// </summary>
        private void RemoveFile(string type)
        {
            try
            {
                if (type == "All")
                {
                    if (CMessageBox.Confirm("Do you want to remove all files? "))
                    {
                        // A new empty list replaces the old one, and clearing the filter text
                        // re-filters against the empty list.
                        Para.Sourcefile = new List<FileDoamin>();
                        FilterFile = "";
                    }
                }
                else
                {
                    if (Selectedfile != null)
                    {
                        // The match is made by Index value rather than by reference; this works
                        // because Index was reassigned after the last add or remove.
                        var Indx = Selectedfile.Index;
                        FileDoamin item = new FileDoamin();
                        for (int i = 0; i < Para.Sourcefile.Count; i++)
                        {
                            if (Para.Sourcefile[i].Index == Indx)
                            {
                                item = Para.Sourcefile[i];
                                break;
                            }
                        }
                        Para.Sourcefile.Remove(item);
                    }
                }
                for (int i = 0; i < Para.Sourcefile.Count; i++)
                {
                    Para.Sourcefile[i].Index = i;
                    Para.Sourcefile[i].Srno = i + 1;
                }
                Sourcelist = Para.Sourcefile;
                Filter_Sourcelist = Para.Sourcefile;
                FilterFile = _FilterFile;
                Para = Para;

            }
            catch (Exception ex)
            {
                CMessageBox.Show(ex.Message, "Alert");
            }
        }

        public ICommand SendMailCommand
        {
            get
            {
                if (_SendMailCommand == null)
                    _SendMailCommand = new DelegateCommand(() => SendMail());
                return _SendMailCommand;
            }
        }


        private void SendMail()
        {
            try
            {
                // The message takes To, Cc, Bcc and Subject from Para and the body from Message,
                // and attaches every file in Para.Sourcefile regardless of the current filter.
                SendEmails mail = new SendEmails()
                {
                    To = Para.To,
                    Cc = Para.Cc,
                    Bcc = Para.Bcc,
                    Subject = Para.Subject,
                    Body = Message,
                    Attechment = Para.Sourcefile
                };
                MailService mailService = new MailService();
                mailService.SendEmail(mail);
                // Shown only when SendEmail returns without throwing; otherwise the exception's
                // message is shown as an error.
                CMessageBox.Show("E-Mail Send Successfully.");

            }
            catch (Exception ex)
            {
                CMessageBox.Error(ex.Message);
            }
        }
    }
}
