/*
 * Keeps the user's registration and mail settings in one JSON file under the roaming application
 * data folder and syncs part of it with a web API. The constructor builds the file path and seeds
 * the file with an empty UserModel if it is missing, and GetData and SaveUserDetails read and
 * write that file. Api reads the stored model, posts it, and writes back the version and blocked
 * flag from the reply.
 */
using DigitalSignature;
using DigitalSignature.Contract;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace SignPdf.Security
{
    public class VersionControl
    {
        string folderPath
        {
            get;
            set;
        }
        string Datapath
        {
            get;
            set;
        }

        public string JsonFile
        {
            get;
            set;
        }

        public VersionControl()
        {
            // The path ends in a backslash so that "Data" can be appended directly.
            folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SignRobo\";
            Datapath = Directorys.Create_Directory(folderPath + "Data");
            JsonFile = Datapath + @"\LogData.Json";
            FileInfo jsonPath = new FileInfo(JsonFile);

            // The seed is written only when the file is missing, so existing data survives each
            // new VersionControl instance.
            if (!jsonPath.Exists)
            {
                UserModel user = new UserModel();
                string output = JsonConvert.SerializeObject(user, Formatting.Indented);
                File.WriteAllText(JsonFile, output);
            }
        }

        /// <summary>
        /// Loads the stored model, overwrites the listed properties from user and writes the whole
        /// model back; any UserModel property not copied here keeps its stored value. When the file
        /// deserializes to null, the given user is written as it is.
        /// </summary>
        public void SaveUserDetails(UserModel user)
        {
            var doamin = GetData();
            if (doamin != null)
            {
                doamin.CompnatName = user.CompnatName;
                doamin.Compnay_Phone = user.Compnay_Phone;
                doamin.Person_Name = user.Person_Name;
                doamin.Designation = user.Designation;
                doamin.Mobile = user.Mobile;
                doamin.Email_id = user.Email_id;
                doamin.Address = user.Address;
                doamin.ProductId = user.ProductId;
                doamin.Licencekey = user.Licencekey;
                doamin.Expire_Date = user.Expire_Date;
                doamin.Blocked = user.Blocked;
                doamin.TrailNo = user.TrailNo;
                doamin.Update_Date = user.Update_Date;
                doamin.KeyValid = user.KeyValid;
                doamin.Level = user.Level;
                doamin.Vesrion = user.Vesrion;
                doamin.IPAddress = user.IPAddress;
                doamin.type = user.type;
                doamin.FromMail = user.FromMail;
                doamin.Password = user.Password;
                doamin.Port = user.Port;
                doamin.SMTP = user.SMTP;
                doamin.SSL = user.SSL;
                string output = JsonConvert.SerializeObject(doamin, Formatting.Indented);
                File.WriteAllText(JsonFile, output);
            }
            else
            {
                string output = JsonConvert.SerializeObject(user, Formatting.Indented);
                File.WriteAllText(JsonFile, output);
            }
        }
        /// <summary>
        /// Returns a fresh UserModel when the file is missing. When the file text deserializes to
        /// null, for example an empty file, the result is null, so callers must check for it.
        /// </summary>
        public UserModel GetData()
        {
            FileInfo jsonPath = new FileInfo(JsonFile);
            UserModel doamin = new UserModel();
            if (jsonPath.Exists)
            {
                var jsonData = File.ReadAllText(JsonFile);
                doamin = JsonConvert.DeserializeObject<UserModel>(jsonData);
            }
            return doamin;
        }
        /// <summary>
        /// Posts the stored user, with this host's address and the given type, to the Website app
        /// setting and applies the reply. Any exception, including a failed connection, is
        /// swallowed and the save is skipped.
        /// </summary>
        public void Api(int type)
        {
            try
            {
                string name = Dns.GetHostName();
                string ip = "0.0.0.0";
                if (Dns.GetHostByName(name).AddressList.Count() > 0)
                {
                    ip = Dns.GetHostByName(name).AddressList[0].ToString();
                }
                var user = GetData();
                user.IPAddress = ip;
                user.type = type;
                HttpClient client = new HttpClient();
                string Url = Convert.ToString(ConfigurationManager.AppSettings["Website"]);
                client.BaseAddress = new Uri(Url + "api/UserData/UserRequest");
                var content = new StringContent(JsonConvert.SerializeObject(user), Encoding.UTF8, "application/json");
                var result = client.PostAsync("user", content);
                // Wait blocks the calling thread until the post completes.
                result.Wait();
                var response = result.Result;
                if (response.IsSuccessStatusCode)
                {
                    var result1 = JsonConvert.DeserializeObject<UserResponse>(response.Content.ReadAsStringAsync().Result);
                    // With at least one entry, the first entry's version is stored; Status 1 means
                    // not blocked and any other status means blocked. An empty list clears the
                    // blocked flag, while a null Data or a non-success reply saves nothing.
                    if (result1.Data != null)
                    {
                        if (result1.Data.Count > 0)
                        {
                            if (result1.Data[0].Status == 1)
                            {
                                user.Vesrion = result1.Data[0].VersionNo;
                                user.Blocked = false;
                            }
                            else
                            {
                                user.Vesrion = result1.Data[0].VersionNo;
                                user.Blocked = true;
                            }
                            SaveUserDetails(user);
                        }
                        else
                        {
                            user.Blocked = false;
                            SaveUserDetails(user);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
