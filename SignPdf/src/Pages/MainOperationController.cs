/*
 * Routes navigation actions to pages and runs the batch signing or PDF-to-image conversion jobs.
 * Each navigation method records the page name in Prevcontroller and passes the same DSCParameters
 * instance and view bag to the base Controller, so every page reads and edits one shared parameter
 * object. Most actions first refresh license state in Para through VersionCheck, using the user
 * record loaded from VersionControl. SignPdf and ConvertPdfToImage run matching license and input
 * checks, hand Para to a Signature shown in a modal TProgressBar, then for the free version store
 * a lowered, encrypted trial count and raise UserControlButtonClicked.
 */
using DigitalSignature;
using DigitalSignature.Contract;
using DigitalSignature.Contract.Enumeration;
using Component.Core.Encryption;
using MVVMC;
using SignPdf.Security;
using SignPdf.ToolBox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace SignPdf.Pages

{
    public class MainOperationController : Controller
    {
        /// <summary>
        /// Shared by every page opened from this controller; pages change it in place, so choices
        /// made on one page are still there on the next.
        /// </summary>
        private DSCParameters Para = new DSCParameters();
        Dictionary<string, object> _viewBag = new Dictionary<string, object>();
        string Prevcontroller = "Initial";

        /// <summary>
        /// Static, so subscribers hear from any controller instance; raised after a free-version
        /// run has saved the new trial count.
        /// </summary>
        public static event EventHandler UserControlButtonClicked;

        public override void Initial()
        {
            // Initial navigates without Para or the view bag, so that page gets no parameter
            // object.
            Para.VersionCheck(UserData());
            Prevcontroller = "Initial";
            base.ExecuteNavigation("Initial");
        }


        public void Source()
        {
            Para.VersionCheck(UserData());
            Prevcontroller = "Source";
            base.ExecuteNavigation(Para,_viewBag, "Source");
        }

        public void Option()
        {
            Para.VersionCheck(UserData());
            Prevcontroller = "Option";
            base.ExecuteNavigation(Para, _viewBag, "Option");
        }

        public void Settings()
        {
            Prevcontroller = "Settings";
            // Gives the Settings page the first chosen source file as pdffile; with an empty list
            // the earlier pdffile value is kept.
            if (Para.Sourcefile.Count > 0)
            {
                Para.pdffile = Para.Sourcefile[0].FullName;
            }
            Para.VersionCheck(UserData());
            base.ExecuteNavigation(Para, _viewBag, "Settings");
        }

        public void Registration()
        {
            Para.VersionCheck(UserData());
            Prevcontroller = "Registration";
            base.ExecuteNavigation(Para, _viewBag, "Registration");
        }

        public void EMail()
        {
            Para.VersionCheck(UserData());
            Prevcontroller = "EMail";
            base.ExecuteNavigation(Para, _viewBag, "EMail");
        }

        /// <summary>
        /// JobScheduler, Logs and About skip VersionCheck, so the license flags in Para keep
        /// whatever the last check set.
        /// </summary>
        public void JobScheduler()
        {
            Prevcontroller = "JobScheduler";
            base.ExecuteNavigation(Para, _viewBag, "JobScheduler");
        }

        public void Logs()
        {
            Prevcontroller = "Logs";
            base.ExecuteNavigation(Para, _viewBag, "Logs");
        }

        public void Help()
        {
            Para.VersionCheck(UserData());
            Prevcontroller = "Help";
            base.ExecuteNavigation("Help");
        }

        public void SignPdf()
        {
            try
            {
                Para.VersionCheck(UserData());
                // Checks run in this order: expired key, free version with a trial count of zero,
                // blocked, no source files, missing certificate chain, missing signature image;
                // the first one that fails shows its message and returns before any file is
                // processed.
                if (Para.ExpireKey)
                {
                    CMessageBox.Show("This License Key is expired. Please click License Info button to upgrade it.");
                    return;
                }
                if (Para.FreeVersion == true)
                {
                    if (Para.TrailCount == 0)
                    {
                        CMessageBox.Show("This is TRIAL VERSION and you can sign 3 times only using trial version. Please click License Info button to upgrade it.");
                        return;
                    }
                }
                if (Para.Blocked == true)
                {
                    CMessageBox.Show("This is TRIAL VERSION. Please click License Info button to upgrade it.");
                    return;
                }

                int TotalFile = Para.Sourcefile.Count;
                if (TotalFile == 0)
                {
                    CMessageBox.Show("It seems, you have not chosen any file, please choose at least one file.");
                    return;
                }

                // A certificate chain is needed only when not signing with an image; image mode
                // instead needs a signature image path naming an existing file.
                if ((Para.tCR == null || Para.tCR.Chain == null) && Para.DSCType != CertificateType.Image)
                {
                    CMessageBox.Show("Either you have not plugged in token/USB device or not chosen any DSC or signature image file. Please choose anyone option from Choose FIle(s) menu before signing.");
                    return;
                }

                if (Para.DSCType == CertificateType.Image)
                {
                    if (Para.SignImage.Length == 0)
                    {
                        CMessageBox.Show("It seems, you have not chosen signature file, please choose signature file.");
                        return;
                    }
                    if (!File.Exists(Para.SignImage))
                    {
                        CMessageBox.Show("It seems, you have not chosen signature file, please choose signature file.");
                        return;
                    }
                }

                TProgressBar Progress = new TProgressBar();
                Signature Sig = new Signature();
                // Builds the output folder from the target path and folder name, e.g. "C:\Out" and
                // "Signed" give "C:\Out\Signed".
                Para.TargetPath = Para.txtTargetpath + "\\" + Para.Txtfolder;
                Sig.Para = Para;
                Progress.signature = Sig;
                // ConvertPdfToImage shows the same progress dialog with this value set to 1.
                Progress.WithoutSign = 0;
                Progress.TargetPath = Para.TargetPath;
                Progress.TotalFile = Para.Sourcefile.Count;
                // ShowDialog blocks until the dialog closes, so the trial update below runs only
                // after the batch has ended.
                Progress.ShowDialog();

                // The count drops by one per run, not per file: with TrailCount 3 and five files,
                // 2 is stored. It is saved encrypted in the user record and the event then tells
                // listeners.
                if (Para.FreeVersion == true)
                {
                    VersionControl Vc = new VersionControl();
                    UserModel UM = Vc.GetData();
                    UM.TrailNo = EncrptDecrypt.EncryptStringAES(Convert.ToString(Para.TrailCount - 1));
                    Vc.SaveUserDetails(UM);
                    OnUserControlButtonClick();
                }
            }
            catch (Exception es)
            {
                // Any exception from the checks, the run or the save is shown as an alert instead
                // of leaving this method.
                CMessageBox.Show(es.Message, "Alert");
            }
        }

        /// <summary>
        /// Same flow as SignPdf but with no certificate or image check and WithoutSign set to 1; a
        /// free-version run also lowers the trial count.
        /// </summary>
        public void ConvertPdfToImage()
        {
            try
            {
                Para.VersionCheck(UserData());
                if (Para.ExpireKey)
                {
                    CMessageBox.Show("This License Key is expired. Please click License Info button to upgrade it.");
                    return;
                }
                if (Para.FreeVersion == true)
                {
                    if (Para.TrailCount == 0)
                    {
                        CMessageBox.Show("This is TRIAL VERSION and you can sign 3 times only using trial version. Please click License Info button to upgrade it.");
                        return;
                    }
                }
                if (Para.Blocked == true)
                {
                    CMessageBox.Show("This is TRIAL VERSION. Please click License Info button to upgrade it.");
                    return;
                }
                int TotalFile = Para.Sourcefile.Count;
                if (TotalFile == 0)
                {
                    CMessageBox.Show("It seems, you have not chosen any file, please choose at least one file.");
                    return;
                }
                TProgressBar Progress = new TProgressBar();
                Signature Sig = new Signature();
                Para.TargetPath = Para.txtTargetpath + "\\" + Para.Txtfolder;
                Sig.Para = Para;
                Progress.signature = Sig;
                Progress.WithoutSign = 1;
                Progress.TargetPath = Para.TargetPath;
                Progress.TotalFile = Para.Sourcefile.Count;
                Progress.ShowDialog();
                if (Para.FreeVersion == true)
                {
                    VersionControl Vc = new VersionControl();
                    UserModel UM = Vc.GetData();
                    UM.TrailNo = EncrptDecrypt.EncryptStringAES(Convert.ToString(Para.TrailCount - 1));
                    Vc.SaveUserDetails(UM);
                    OnUserControlButtonClick();
                }
            }
            catch (Exception es)
            {
                CMessageBox.Show(es.Message, "Alert");
            }
        }

        public void About()
        {
            Prevcontroller = "About";           
            base.ExecuteNavigation("About");
        }

        private void OnUserControlButtonClick()
        {
            // With no subscribers nothing happens; the sender passed is this controller.
            if (UserControlButtonClicked != null)
            {
                UserControlButtonClicked(this,EventArgs.Empty);
            }
        }

        #region UDF

        /// <summary>
        /// Loads a fresh user record on every call; its result is the input to VersionCheck.
        /// </summary>
        private UserModel UserData()
        {

            VersionControl Vcon = new VersionControl();
            UserModel user = Vcon.GetData();
            return user;
        }
        #endregion
    }
}
