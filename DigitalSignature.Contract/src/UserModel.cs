using Component.Core.Encryption;
using DeviceId;
using System;
using System.Configuration;

namespace DigitalSignature.Contract
{
    public class UserModel
    {
        public UserModel()
        {
            CompnatName = "";
            Compnay_Phone = "";
            Person_Name = "";
            Designation = "";
            Mobile = "";
            Email_id = "";
            Address = "";
            ProductId = ProductKey.ProductId();
            Licencekey = "";
            Expire_Date = null;
            Blocked = false;
            TrailNo = EncrptDecrypt.EncryptStringAES("3");
            Update_Date = DateTime.Now;
            Vesrion = Convert.ToString(ConfigurationManager.AppSettings["SoftwareVersion"]); ;
        }
        public int type { get; set; }
        /// <summary>
        /// Company Name
        /// </summary>
        public string CompnatName { get; set; }
        /// <summary>
        /// Company Phone number
        /// </summary>
        public string Compnay_Phone { get; set; }
        /// <summary>
        /// Person Name
        /// </summary>
        public string Person_Name { get; set; }
        /// <summary>
        /// Designation 
        /// </summary>
        public string Designation { get; set; }
        /// <summary>
        /// Mobile number
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// Email Id 
        /// </summary>
        public string Email_id { get; set; }
        /// <summary>
        /// Address 
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Device Product Id 
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// key Code
        /// </summary>
        public string Licencekey { get; set; }

        public string Level { get; set; }

        public bool KeyValid { get; set; }

        /// <summary>
        /// Key Expire Date
        /// </summary>
        public DateTime? Expire_Date { get; set; }

        /// <summary>
        /// blocked software or not
        /// </summary>
        public Boolean Blocked { get; set; }

        /// <summary>
        /// Trail Count
        /// </summary>
        public string TrailNo { get; set; }

        /// <summary>
        /// software Current Version
        /// </summary>
        public string Vesrion { get; set; }

        /// <summary>
        /// User upadate date
        /// </summary>
        public DateTime Update_Date { get; set; }



        /// <summary>
        /// IP Address Of System
        /// </summary>
        public string IPAddress { get; set; }
        /// <summary>
        /// Form Mail Id  
        /// </summary>
        public string FromMail { get; set; }
        /// <summary>
        /// Port  Id  
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Smpt Code
        /// </summary>
        public string SMTP { get; set; }

        /// <summary>
        /// Mail Id Passowrd
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Enable SSl or not
        /// </summary>
        public Boolean SSL { get; set; }
    }
}
