/*
 * Picks an X.509 certificate from the current user's personal store, either through the Windows
 * selection dialog or as the first entry of a given collection. It keeps the certificate both as
 * an X509Certificate2 and as a one-element BouncyCastle chain parsed from its raw bytes. The
 * constructors swallow errors, so a failed pick leaves the fields null. SignMsg builds a CMS
 * signature over a message; after a first failure it reloads the certificate matching the
 * remembered selection's serial number from the store and tries once more. GetFieldValue and
 * GetFieldX509 read from the parsed chain, so they need a successful selection first.
 */
using Org.BouncyCastle.X509;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace DigitalSignature
{
    public class Certificate
    {
        /// <summary>
        /// Last certificate picked or loaded, kept so that SignMsg can find the same certificate in
        /// the store again by serial number.
        /// </summary>
        X509Certificate2 selectedCard;
        protected X509Certificate2 card;
        protected X509CertificateParser certificateParser;
        /// <summary>
        /// Holds exactly one parsed certificate, the chosen one; GetFieldValue and GetFieldX509
        /// read index 0.
        /// </summary>
        protected Org.BouncyCastle.X509.X509Certificate[] chain;

        public Certificate()
        {           
        }

        Certificate(System.IntPtr handle)
        {
            try
            {
                // Exceptions from the dialog or the parsing are discarded, so the instance can
                // come back with null fields instead of failing.
                this.SetCertificate(handle);
            }
            catch (Exception)
            {
            }
        }

        Certificate(X509Certificate2Collection collection)
        {
            try
            {
                X509Cert(collection);
            }
            catch
            {

            }
        }

        ~Certificate()
        {
            this.card = null;
            this.certificateParser = null;
            chain = null;
        }

        /// <summary>
        /// This method used to read the user certificate
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static Certificate GetX509Cert(X509Certificate2Collection collection)
        {
            try
            {
                return new Certificate(collection);

            }
            catch
            {
                return null;
            }
        }

        public static Certificate GetTokenCertificate()
        {
            try
            {
                // IntPtr.Zero is passed as the selection dialog's parent window handle.
                return new Certificate(IntPtr.Zero);
            }
            catch
            {
                return null;
            }
        }

        public void SetCertificate(IntPtr hwndParent)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection certificates = store.Certificates;

            // Cleared first, so a failure before the selection completes leaves no certificate
            // from an earlier call.
            this.card = null;
            selectedCard = null;

            X509Certificate2Collection certificate2s = X509Certificate2UI.SelectFromCollection(certificates, "Certificates", "Select one to sign", X509SelectionFlag.SingleSelection, hwndParent);

            X509Certificate2Enumerator enumerator = certificate2s.GetEnumerator();

            // Only the first returned certificate is taken; with SingleSelection the dialog
            // returns at most one.
            enumerator.MoveNext();
            this.card = enumerator.Current;

            this.certificateParser = new X509CertificateParser();
            this.chain = new Org.BouncyCastle.X509.X509Certificate[] { this.certificateParser.ReadCertificate(card.RawData) };            

            selectedCard = this.card;

            store.Close();
        }

        /// <summary>
        /// Signs msg with signerCert; when detached is true, the content is left out of the encoded
        /// output. Returns the encoded SignedCms bytes, or null after two failed attempts.
        /// </summary>
        public Byte[] SignMsg(Byte[] msg, X509Certificate2 signerCert, Boolean detached)
        {
            SignedCms signedCms;
            
            // i counts failed attempts: 0 on the first pass, which uses the signerCert passed in,
            // and 1 on the retry.
            int i = 0;
            while (true)
            {
                // On the retry, the store is searched for the serial number of selectedCard and
                // the match replaces signerCert; if nothing matches, card stays null.
                if (i == 1)
                {
                    X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadOnly);
                    X509Certificate2Collection certs = store.Certificates;

                    this.card = null;

                    if (certs.Count > 0)
                    {
                        X509Certificate2Enumerator enumer = certs.GetEnumerator();
                        for (int j = 0; j < certs.Count; j++)
                        {
                            enumer.MoveNext();
                            if (enumer.Current.SerialNumber != selectedCard.SerialNumber) continue;

                            this.card = enumer.Current;
                            this.certificateParser = new X509CertificateParser();
                            this.chain = new Org.BouncyCastle.X509.X509Certificate[] { this.certificateParser.ReadCertificate(card.RawData) };

                            break;
                        }
                    }
                    store.Close();

                    signerCert = this.card;
                }

                ContentInfo contentInfo = new ContentInfo(msg);
                signedCms = new SignedCms(contentInfo, detached);

                // Only the signer's own certificate is embedded in the message, not its issuers.
                CmsSigner signer = new CmsSigner(signerCert)
                {
                    IncludeOption = X509IncludeOption.EndCertOnly,
                    DigestAlgorithm = new Oid("2.16.840.1.101.3.4.2.1")
                };
                try
                {
                    // With silent set to false, the platform may prompt the user, for example for
                    // a key PIN.
                    signedCms.ComputeSignature(signer, false);
                }
                catch
                {
                    // Trace: the first failure makes i 1 and loops back to retry with the reloaded
                    // certificate; a second failure makes i 2 and returns null.
                    i++;
                    if (i != 1)
                    {
                        return null;
                    }
                    continue;
                }

                break;
            }
            return signedCms.Encode();
        }

        public Org.BouncyCastle.X509.X509Certificate[] Chain { get { return this.chain; } }

        public X509Certificate2 Card { get { return this.card; } }

        public X509CertificateParser CertificateParser { get { return this.certificateParser; } }

        public string GetFieldValue(string FieldID)
        {
            // The field ID is compared upper-cased, so "serialNumber" also returns the parsed
            // serial number as text; any other ID is looked up in the subject of the first chain
            // entry through PKCS7.GetSubjectFields.
            return FieldID.ToUpper() == "SERIALNUMBER" ? chain[0].SerialNumber + "" : PKCS7.GetSubjectFields(chain[0]).GetField(FieldID);
        }

        public Org.BouncyCastle.X509.X509Certificate GetFieldX509()
        {
            return chain[0];
        }

        /// <summary>
        /// This method is used to read X509 certificate
        /// </summary>
        /// <param name="certificates2"></param>
        public void  X509Cert(X509Certificate2Collection certificates2)
        {
            try
            {
                // Takes the first certificate of the collection and records it as the selection;
                // any error is swallowed, and fields already assigned before the error stay set.
                X509Certificate2Enumerator enu = certificates2.GetEnumerator();
                enu.MoveNext();
                this.card = enu.Current;

                this.certificateParser = new X509CertificateParser();
                this.chain = new Org.BouncyCastle.X509.X509Certificate[] { this.certificateParser.ReadCertificate(card.RawData) };

                selectedCard = this.card;
            }
            catch
            {
            }
        }
    }
}
