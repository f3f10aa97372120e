/*
 * Extends Parameters with a certificate, a target folder that is created when assigned, and a
 * licence check that sets version and expiry flags from a user's licence key.
 */
using System;
using DigitalSignature.Contract;
using Component.Core.Encryption;

namespace DigitalSignature
{
    public class DSCParameters : Parameters
    {
        public Certificate tCR { get; set; }
        /// <summary>
        /// Assigning a path creates the folder if it is missing, then stores the path.
        /// </summary>
        public String TargetPath { get { return _TargetPath; } set { _TargetPath = Directorys.Create_Directory(value); } }
        String _TargetPath { get; set; }

        public void VersionCheck(UserModel user)
        {
            // All version flags are reset first, so a repeated call keeps only the flags that
            // match the current key.
            this.VersionA = false;
            this.VersionB = false;
            this.VersionC = false;
            this.VersionD = false;

            this.FreeVersion = false;
            this.EnablePaidVersion = true;

            this.Blocked = user.Blocked;
            // The trial number is stored encrypted; it is decrypted and then parsed, so a
            // non-numeric result throws.
            this.TrailCount = Convert.ToInt32(EncrptDecrypt.DecryptStringAES(user.TrailNo));
            
            var version = DeviceId.ProductKey.VersionNo(user.Licencekey);
            var date = DeviceId.ProductKey.getdate(user.Licencekey);

            // "0" marks the free version and turns off the paid flag, while "E" shares the flag of
            // "C"; any unlisted value leaves every version flag false but keeps paid enabled.
            if (version == "0")
            {
                FreeVersion = true;
                this.EnablePaidVersion = false;
            }
            else if (version == "A")
                this.VersionA = true;
            else if (version == "B")
                this.VersionB = true;
            else if (version == "C" || version == "E")
                this.VersionC = true;
            else if (version == "D")
                this.VersionD = true;

            // Expiry is checked only for paid keys, and ExpireKey is only ever set to true here,
            // never reset.
            if (version != "0")
            {
                if (date < DateTime.Now)
                {
                    this.ExpireKey = true;
                }
            }
        }
    }
}
