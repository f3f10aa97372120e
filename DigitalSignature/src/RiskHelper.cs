/*
 * Saves and restores signing settings as JSON template files under the user's application-data
 * folder, and keeps an index of those templates in templatesfiles.json. SetRisk copies the
 * settings and page rectangles from the shared parameters object into a Risk record and writes it
 * to a timestamped file. GetRisk reads such a file back into the same parameters object, first
 * building page lists from the PDFs through LoadFile so that saved rectangles can be matched by
 * page number. SaveTemplates, IsSelected and DeleteTemplates each read the whole index with
 * ReadTemplate, change it and rewrite the whole file. The parameters property must be assigned
 * before SetRisk, GetRisk or SaveTemplates is called.
 */
using Component.Core.Encryption;
using DigitalSignature.Contract;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DigitalSignature
{
    public class RiskHelper
    {
        private string folderPath { get; set; }
        private string Datapath { get; set; }
        private string TemplateDataUrl { get; set; }
        private string TemplatesUrl { get; set; }
        /// <summary>
        /// Shared state between the methods: SetRisk reads from it, GetRisk and LoadFile write into
        /// it, and GetRisk returns this same instance.
        /// </summary>
        public DSCParameters parameters { get; set; }
        public RiskHelper()
        {
            // Paths are joined with backslashes and this one ends in one, so folderPath +
            // "Templates" gives ...\SignRobo\Templates.
            folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\SignRobo\";

            // Each call's return value becomes a base path. Templates\Data holds one JSON data
            // file per saved template, Templates holds the index, and Temp is handed to generated
            // pages as their PagePath.
            TemplateDataUrl = Directorys.Create_Directory(folderPath + @"Templates\Data");
            TemplatesUrl = Directorys.Create_Directory(folderPath + @"Templates");
            Datapath = Directorys.Create_Directory(folderPath + @"Temp");

        }
        public string SetRisk(string TemplateName)
        {
            // The file name runs to the millisecond, so two saves within one second get their own
            // data files.
            string path = TemplateDataUrl + "\\" + System.DateTime.Now.ToString("ddMMyyyyHHmmssfff") + ".json";
            try
            {
                Risk risk = new Risk();
                risk.AdvancePageNumber = parameters.AdvancePageNumber;
                risk.Author = parameters.Author;
                risk.ImageAlign = parameters.ImageAlign;
                risk.isImageAsBackground = parameters.isImageAsBackground;
                risk.chk_Contact = parameters.chk_Contact;
                risk.chk_Location = parameters.chk_Location;
                risk.chk_Reason = parameters.chk_Reason;
                risk.Creator = parameters.Creator;
                risk.CustomePageNumber = parameters.CustomePageNumber;
                risk.ImagePath = parameters.ImagePath;
                risk.ImagePosition = parameters.ImagePosition;
                risk.IndexPdfFile = parameters.IndexPdfFile;
                risk.isVarifySign = parameters.isVarifySign;
                risk.isVisibleCertificateName = parameters.isVisibleCertificateName;
                risk.isVisibleContact = parameters.isVisibleContact;
                risk.isVisibleDate = parameters.isVisibleDate;
                risk.isVisibleDistinguishedName = parameters.isVisibleDistinguishedName;
                risk.isVisibleLocation = parameters.isVisibleLocation;
                risk.isVisibleReason = parameters.isVisibleReason;
                risk.isVisibleSerialNo = parameters.isVisibleSerialNo;
                risk.isVisibleSign = parameters.isVisibleSign;
                risk.isVisibleTime = parameters.isVisibleTime;
                risk.Keywords = parameters.Keywords;
                risk.Postion_Type = parameters.Postion_Type;
                risk.PrimryFileIndex = parameters.PrimryFileIndex;
                risk.Producer = parameters.Producer;
                risk.Setting_Type = parameters.Setting_Type;
                risk.Subject = parameters.Subject;
                risk.Page = parameters.Page;
                risk.Title = parameters.Title;
                risk.Txt_Contact = parameters.Txt_Contact;
                risk.Txt_Location = parameters.Txt_Location;
                risk.Txt_Reason = parameters.Txt_Reason;
                risk.Bottom = parameters.Bottom;
                risk.Height = parameters.Height;
                risk.Left = parameters.Left;
                risk.Width = parameters.Width;

                // Each entry copies one page's state and its source file's four view settings, so
                // the file-level settings are repeated on every page entry.
                IList<RiskRects> rs = new List<RiskRects>();
                int i = 0;
                // The loop stops after the first source file that has at least one page, so only
                // that file's pages are saved. For example, if file A has 0 pages and file B has
                // 3, i is still 0 after A, B adds 3 entries, and then the loop breaks.
                foreach (var fd in parameters.Sourcefile)
                {
                    foreach (var pg in fd.Page_List)
                    {
                        rs.Add(new RiskRects()
                        {
                            Added = pg.Added,
                            Enable = pg.Enable,
                            Index = pg.Index,
                            PageNumber = pg.PageNumber,
                            rects = pg.rects,
                            Pdfviewrbpagebutton = fd.Pdfviewrbpagebutton,
                            pdfviewtextboxvalue = fd.pdfviewtextboxvalue,
                            ddldefaultsign = fd.ddldefaultsign,
                            txtDefaultpageno = fd.txtDefaultpageno
                        });

                        i++;
                    }
                    if (i > 0)
                    {
                        break;
                    }
                }
                risk.RiskRects = rs;
                string json = JsonConvert.SerializeObject(risk, Newtonsoft.Json.Formatting.Indented);
                File.WriteAllText(path, json);
            }
            catch (Exception ex)
            {
                path = null;
                // Failures reach the caller, so SaveTemplates never adds an index entry for a data
                // file that wasn't written.
                throw ex;
            }

            return path;
        }
        public DSCParameters GetRisk(string TemplateName)
        {

            // TemplateName is taken as a full file path, such as the Url that SaveTemplates stores
            // in the index.
            string path = TemplateName;
            FileInfo info = new FileInfo(path);
            Risk risk = new Risk();
            // When the file doesn't exist, parameters is returned unchanged.
            if (info.Exists)
            {
                string json = File.ReadAllText(path);
                risk = JsonConvert.DeserializeObject<Risk>(json);

                parameters.AdvancePageNumber = risk.AdvancePageNumber;
                parameters.Author = risk.Author;
                parameters.ImageAlign = risk.ImageAlign;
                parameters.isImageAsBackground = risk.isImageAsBackground;
                parameters.chk_Contact = risk.chk_Contact;
                parameters.chk_Location = risk.chk_Location;
                parameters.chk_Reason = risk.chk_Reason;
                parameters.Creator = risk.Creator;
                parameters.CustomePageNumber = risk.CustomePageNumber;
                parameters.ImagePath = risk.ImagePath;
                parameters.ImagePosition = risk.ImagePosition;
                parameters.IndexPdfFile = risk.IndexPdfFile;
                parameters.isVarifySign = risk.isVarifySign;
                parameters.isVisibleCertificateName = risk.isVisibleCertificateName;
                parameters.isVisibleContact = risk.isVisibleContact;
                parameters.isVisibleDate = risk.isVisibleDate;
                parameters.isVisibleDistinguishedName = risk.isVisibleDistinguishedName;
                parameters.isVisibleLocation = risk.isVisibleLocation;
                parameters.isVisibleReason = risk.isVisibleReason;
                parameters.isVisibleSerialNo = risk.isVisibleSerialNo;
                parameters.isVisibleSign = risk.isVisibleSign;
                parameters.isVisibleTime = risk.isVisibleTime;
                parameters.Keywords = risk.Keywords;
                parameters.Postion_Type = risk.Postion_Type;
                parameters.PrimryFileIndex = risk.PrimryFileIndex;
                parameters.Producer = risk.Producer;
                parameters.Setting_Type = risk.Setting_Type;
                parameters.Subject = risk.Subject;
                parameters.Page = risk.Page;
                parameters.Title = risk.Title;
                parameters.Txt_Contact = risk.Txt_Contact;
                parameters.Txt_Location = risk.Txt_Location;
                parameters.Txt_Reason = risk.Txt_Reason;
                parameters.Bottom = risk.Bottom;
                parameters.Height = risk.Height;
                parameters.Left = risk.Left;
                parameters.Width = risk.Width;

                // Runs after the scalar settings are copied and before rectangles are matched, so
                // that each source file has a page list ready to receive them.
                LoadFile();
                foreach (var fd in parameters.Sourcefile)
                {
                    foreach (var pg in fd.Page_List)
                    {
                        // Matching uses the page number only, across every source file, so a saved
                        // rectangle for page 2 is applied to page 2 of each loaded file. Pages
                        // with no saved entry keep their current values. The file-level settings
                        // are overwritten by each matching page, so the last match wins.
                        var rct = risk.RiskRects.Where(e => e.PageNumber == pg.PageNumber).FirstOrDefault();
                        if (rct != null)
                        {
                            pg.Added = rct.Added;
                            pg.Enable = rct.Enable;
                            pg.rects = rct.rects;

                            fd.Pdfviewrbpagebutton = rct.Pdfviewrbpagebutton;
                            fd.pdfviewtextboxvalue = rct.pdfviewtextboxvalue;
                            fd.ddldefaultsign = rct.ddldefaultsign;
                            fd.txtDefaultpageno = rct.txtDefaultpageno;
                        }
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Each char is narrowed to its low 8 bits, so "ab" becomes {0x61, 0x62} and 'é' (U+00E9)
        /// becomes 0xE9. Characters above U+00FF lose their high byte, and the array always has the
        /// same length as the string.
        /// </summary>
        private byte[] ConvertToByte(string cVal)
        {
            byte[] bPass = new byte[cVal.Length];
            for (int i = 0; i < cVal.Length; i++)
            {
                bPass[i] = (byte)cVal[i];
            }
            return bPass;
        }
        private void LoadFile()
        {
            foreach (var fd in parameters.Sourcefile)
            {
                // A null or empty password opens the PDF without one. Otherwise the bytes from
                // ConvertToByte are passed as the password. An exception from opening a file
                // propagates out through GetRisk.
                PdfReader pdfReader = (parameters.txtPdfPassword == "" || parameters.txtPdfPassword == null) ?
                    new PdfReader(fd.FullName) :
                    new PdfReader(fd.FullName, ConvertToByte(parameters.txtPdfPassword));
                // MaxPageNumber is refreshed for every file, including files whose page list is
                // already filled.
                fd.MaxPageNumber = pdfReader.NumberOfPages;

                // Pages are generated only for an empty list, so a list that already exists keeps
                // its entries and rectangles.
                if (fd.Page_List.Count == 0)
                {
                    // Each generated page gets one default Rects, a 1-based PageNumber and a
                    // 0-based Index. A 3-page PDF gives PageNumber 1 to 3, Index 0 to 2 and names
                    // "Page 1" to "Page 3". GetPageSize also takes the 1-based number.
                    for (int i = 0; i < fd.MaxPageNumber; i++)
                    {
                        IList<Rects> rects = new List<Rects>();
                        Rects rect = new Rects();

                        rects.Add(rect);
                        var PageList = new PageLists
                        {
                            PageNumber = i + 1,
                            Index = i,
                            PageName = "Page " + (i + 1),
                            PagePath = Datapath,
                            rects = rects,
                            Rectangle = pdfReader.GetPageSize(i + 1),
                        };
                        fd.Page_List.Add(PageList);
                    }
                }
                pdfReader.Close();
            }
        }
        public void SaveTemplates(string TemplateName, string discription)
        {
            try
            {
                IList<TemplateModel> t_list = ReadTemplate();
                TemplateModel template = new TemplateModel();
                template.Name = TemplateName;
                template.Description = discription;
                // SetRisk runs first, so the data file is written before the index changes. It
                // either returns the written path or throws.
                template.Url = this.SetRisk(TemplateName);
                // The new Id is one more than the largest existing Id, or 1 for an empty index.
                // With Ids 1 and 3, the next one is 4, so gaps below the maximum are never filled.
                template.Id = t_list.Count == 0 ? 1 : t_list.Max(e => e.Id) + 1;
                template.Createdon = System.DateTime.Now;
                if (template.Url != null)
                {
                    t_list.Add(template);
                    string json = JsonConvert.SerializeObject(t_list, Newtonsoft.Json.Formatting.Indented);
                    // The whole index is rewritten with the new entry appended.
                    File.WriteAllText(TemplatesUrl + "\\templatesfiles.json", json);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns an empty list when the index file doesn't exist. Each call reads the file again,
        /// so callers get their own list to change and write back.
        /// </summary>
        public IList<TemplateModel> ReadTemplate()
        {
            string path = TemplatesUrl + "\\templatesfiles.json";
            FileInfo info = new FileInfo(path);
            IList<TemplateModel> t_list = new List<TemplateModel>();
            if (info.Exists)
            {
                string json = File.ReadAllText(TemplatesUrl + "\\templatesfiles.json");
                t_list = JsonConvert.DeserializeObject<IList<TemplateModel>>(json);
            }
            return t_list;
        }
        /// <summary>
        /// Sets IsSelected on the entry whose Id matches, clears it on all others and rewrites the
        /// index. If no entry matches, every stored entry is cleared but dataContext is still
        /// marked selected. Any exception is caught and dataContext is returned with its IsSelected
        /// left as it was.
        /// </summary>
        public TemplateModel IsSelected(TemplateModel dataContext)
        {
            try
            {
                IList<TemplateModel> t_list = ReadTemplate();
                foreach (var item in t_list)
                {
                    if (item.Id == dataContext.Id)
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
                string json = JsonConvert.SerializeObject(t_list, Newtonsoft.Json.Formatting.Indented);
                File.WriteAllText(TemplatesUrl + "\\templatesfiles.json", json);
                dataContext.IsSelected = true;
            }
            catch (Exception)
            {
            }
            return dataContext;
        }
        /// <summary>
        /// Removes the entry whose Id matches. When none matches, Remove is given null and the list
        /// is written back unchanged. Only the index entry goes: the template's JSON data file
        /// stays on disk.
        /// </summary>
        public void DeleteTemplates(TemplateModel dataContext)
        {
            try
            {
                IList<TemplateModel> t_list = ReadTemplate();
                var v = t_list.Where(x => x.Id == dataContext.Id).FirstOrDefault();
                t_list.Remove(v);
                string json = JsonConvert.SerializeObject(t_list, Newtonsoft.Json.Formatting.Indented);
                File.WriteAllText(TemplatesUrl + "\\templatesfiles.json", json);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
