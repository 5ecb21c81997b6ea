/*
 * Checks per-module licenses for this machine, keeping one record per vendor code and module in
 * memory and an encrypted copy in a local key store. CheckLicense creates the record on first
 * request and calls ResolveLicense. ResolveLicense either trusts a recent cached entry and queues
 * a background server refresh, or asks the server right away. Server requests carry their
 * parameters encrypted with a fresh TripleDES session key, whose key and IV are RSA-encrypted with
 * the server's public key; the reply is decrypted with that same session key and parsed as License
 * XML. ProcessResult writes the record back to the store and picks which dialog, if any, to show.
 */
using System;
using System.Xml;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Globalization;

using System.Windows.Forms;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


using Final;
using SessionStorage;
using Licensing2;
using ChartModes;

namespace App.Licensing
{
    internal class LicenseClient
    {
        /// <summary>
        /// This value contains the path that IsWebServiceUrl looks for, so RequestServerLicense
        /// goes through authService rather than DownloadLicense.
        /// </summary>
        string serverUrl = "http://license.vendor.example/Services/LicenseAPI.asmx";
        string backupUrl = "http://www.vendor.example/Services/BackupLicense.ashx";

        /// <summary>
        /// Public RSA key imported by CreateRsaProvider; it encrypts the session key of each server
        /// request.
        /// </summary>
        const string ServerPublicKey = "<RSAKeyValue><Modulus>moPEZ05nMO1NMsg5i8ompYgJTMLAVfNHK+vr7HIVb+PPpURDlMm9arbI+b+D78w06aA06H+Kj6S6/F332JEWyl5Pf1srlnRFS9R2rI0a8XbIeG9ox+X5dGrugz9DqctJ+IJSj2ouL0cBuV3MV5Gg56DA5qfgZEsCY0bu4Qgi0Xc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        /// <summary>
        /// LoadCachedLicense imports this to decrypt stored session keys; it must be the private
        /// half of CachePublicKey, otherwise DecryptValues throws, the catch in LoadCachedLicense
        /// swallows it and every cache read returns false.
        /// </summary>
        const string CachePrivateKey = "YOUR_RSA_PRIVATE_KEY_XML";
        /// <summary>
        /// SaveCachedLicense encrypts each stored session key with this key.
        /// </summary>
        const string CachePublicKey = "<RSAKeyValue><Modulus>uF/0BNXoPHhpEd2r7hazI/1NlimcB9aM9S1CtwUoUx6q0MStQLD8N7L0XgK/D0Ps2F8iAg+r+C3eNyy3f2Zi0g/q1o+maWo5tAr8xMKQb8Dp5f3WMxf8D8ECI0Nyw69lnwzC1520JBJFRj4xUKiynnjM/YuHFx84ccVagxPaQOc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Nothing in this class assigns this field.
        /// </summary>
        internal static LicenseClient Instance;
 
        /// <summary>
        /// Holds one pair per license under the name "vendorCode_moduleName": the base64
        /// RSA-encrypted key info and the base64 TripleDES-encrypted values.
        /// </summary>
        SessionKeyStore keyStore;
        Final.AuthenticationService authService;
        /// <summary>
        /// Created on the first server request and reused for every later one.
        /// </summary>
        RSACryptoServiceProvider serverRsa;

        /// <summary>
        /// Replaced by the constructor argument; ValidateMachine and LoadCachedLicense compare
        /// record and cached machine IDs against it.
        /// </summary>
        internal string MachineId = "xxx";
        /// <summary>
        /// Keyed by the trimmed, upper-cased vendor code followed by the module name; every read or
        /// write goes under Monitor on the dictionary itself.
        /// </summary>
        Dictionary<string, LicenseRecord> records = new Dictionary<string, LicenseRecord>();
        Final.Logger logger = new Final.Logger("License", "License", "License");
        public string Notes = "";

        /// <summary>
        /// Formats with string.Format and logs the result at INFO level.
        /// </summary>
        void LogMessage(string M, params object[] args)
        {
            logger.LogMessage("INFO", string.Format(M, args));
        }

        /// <summary>
        /// Opens the named key store and points the service proxy at serverUrl, with redirects
        /// allowed.
        /// </summary>
        internal LicenseClient(string aRegistryKeyName, string inID)
        {
            LogMessage("Create FinalLicenseClient: KeyStore: {0}", aRegistryKeyName);
     
            keyStore = new SessionKeyStore(aRegistryKeyName);

            MachineId = inID;

            authService = new AuthenticationService();
            authService.Url = serverUrl;
            authService.AllowAutoRedirect = true;
        }

        /// <summary>
        /// Returns true when the record is cached or its status is Valid or InTrial. The callback
        /// is attached only when the record is created, so a later caller's licenseChecked handler
        /// is not registered. Example: vendorCode " ab " and moduleName "Chart" give the key
        /// "ABCHART".
        /// </summary>
        internal bool CheckLicense(string vendorCode, string moduleName, string productType, string productName, string vendorName, string vendorInfo, double version, out string message, out string saleComments, System.EventHandler licenseChecked)
        {
            string key = vendorCode.ToUpper().Trim() + moduleName.ToUpper().Trim();
            bool needsCheck = false;
            LicenseRecord nameValues;

            // The dictionary lock covers only the lookup and insert, so network work below runs
            // outside it; a second caller for the same key finds the record and takes the branch
            // below.
            Monitor.Enter(records);
            try
            {
                if (!records.TryGetValue(key, out nameValues))
                {
                    LogMessage("New CheckLicense request");

                    needsCheck = true;
                    nameValues = new LicenseRecord();
                    nameValues.VendorCode = vendorCode;
                    nameValues.ModuleName = moduleName;
                    nameValues.MachineId = MachineId;
                    nameValues.ProductType = productType;
                    nameValues.ProductName = productName;
                    nameValues.RecipientEmail = vendorName;
                    nameValues.WebsiteUrl = vendorInfo;
                    nameValues.Version = version;
                    nameValues.ActivationCallback += licenseChecked;

                    records.Add(key, nameValues);
                }
            }
            finally
            {
                Monitor.Exit(records);
            }



            // Repeat call. A background refresh leaves IsCached true and IsProcessed false, so the
            // first call after it runs ProcessResult on the new data. This path returns the bare
            // Message, without the StatusMessage prefix used on the first call.
            if (!needsCheck)
            {
                object sync;
                Monitor.Enter(sync = nameValues);
                try
                {
                    if (nameValues.IsCached && !nameValues.IsProcessed)
                    {
                        ProcessResult(nameValues);
                    }

                    message = nameValues.Message;
                    saleComments = nameValues.SaleComments;
                    return IsLicensed(nameValues);
                }
                finally
                {
                    Monitor.Exit(sync);
                }
            }


            LogMessage("Call CheckLicense");

            // May block for up to eight server attempts when no usable cache entry exists.
            ResolveLicense(nameValues);

            // On a cache hit ResolveLicense has set IsCached, so processing waits for a later call
            // after the refresh; a server result is processed now.
            if (!nameValues.IsCached)
            {
                ProcessResult(nameValues);
            }

            // Example result: "Machine ID Does not match: " followed by the server's message.
            message = string.Format("{0}: {1}", nameValues.StatusMessage, nameValues.Message);
            saleComments = nameValues.SaleComments;

            return IsLicensed(nameValues);
 
        }

        /// <summary>
        /// Clearing IsCached makes IsLicensed depend on Status alone from now on. The record is
        /// written to the store whatever its status. A trial expiring four or more days from now
        /// returns quietly, and one expiring in two days opens the activation form. Expired and
        /// Mismatch show the failure message, and any other non-valid status shows the activation
        /// form. Both dialogs are non-modal.
        /// </summary>
        private void ProcessResult(LicenseRecord nameValues)
        {
            nameValues.IsCached = false;
            nameValues.IsProcessed = true;

            if (nameValues.IsCached == false)
            {
                SaveCachedLicense(nameValues);
            }

            if (nameValues.Status != LicenseStatus.Valid)
            {
                if (nameValues.Status == LicenseStatus.InTrial)
                {
                    if (nameValues.ExpiryDate >= System.DateTime.Now.AddDays(4))
                        return;
                }

                if (nameValues.Status == LicenseStatus.Expired || nameValues.Status == LicenseStatus.Mismatch)
                {
                    ShowFailureDialog(nameValues);
                    return;
                }

                ShowLicenseDialog(nameValues);
            }
        }


        /// <summary>
        /// A cached record counts as licensed whatever its Status holds.
        /// </summary>
        private static bool IsLicensed(LicenseRecord nameValues)
        {
            return (nameValues.IsCached == true || nameValues.Status == LicenseStatus.Valid || nameValues.Status == LicenseStatus.InTrial);
        }
               

        /// <summary>
        /// Accepts a certificate only when its public key hex string equals the fixed value below;
        /// any other certificate is rejected, whatever sslPolicyErrors reports.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            string pk = certificate.GetPublicKeyString();

            if (pk == "30818902818100D0EB2D360C3970B84FC95B40BE50891E8EF0A623A2576A81BEE82EA57C131F1A5EF69785F613ED88F8B8947E2A3197A320F671B159D519ABB04DEA6A3F25F1650B947D7FB71217AFAC15DBC8FA03AB115B37851396F3BA9B9AF6A18C72140E1D1D0A0FE9359E33CE4E34906DD1571D3F95021C4837DC0F143A1794B47E6CDF110203010001")
                return true;

            return false;
        }

        /// <summary>
        /// Tries the default key container first; if that constructor throws, it retries with the
        /// machine key store. The generated 1024-bit key is then replaced by the imported server
        /// public key.
        /// </summary>
        public static RSACryptoServiceProvider CreateRsaProvider()
        {
            RSACryptoServiceProvider rsa = null;

            try
            {
                rsa = new RSACryptoServiceProvider(1024);
            }
            catch { }

            if (rsa == null)
            {
                CspParameters cspParams = new CspParameters();
                cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
                rsa = new RSACryptoServiceProvider(1024, cspParams);
            }

            rsa.FromXmlString(ServerPublicKey);
            return rsa;
        }

        /// <summary>
        /// Writes &lt;Values&gt;&lt;name&gt;value&lt;/name&gt;...&lt;/Values&gt; as UTF-8 through
        /// the encrypting stream. Entries whose value is null are skipped, and keys must be valid
        /// XML element names. Example: vendorCode "V1" and moduleName "M" give
        /// &lt;Values&gt;&lt;vendorCode&gt;V1&lt;/vendorCode&gt;&lt;moduleName&gt;M&lt;/moduleName&gt;&lt;/Values&gt;,
        /// in whatever order the Hashtable yields. Closing the writer and then the CryptoStream
        /// flushes the final padded block before ToArray.
        /// </summary>
        public static byte[] EncryptValues(SymmetricAlgorithm key, Hashtable values)
        {
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, key.CreateEncryptor(), CryptoStreamMode.Write);
            XmlTextWriter writer = new XmlTextWriter(cs, Encoding.UTF8);

            writer.WriteStartElement("Values");
            foreach (DictionaryEntry entry in values)
            {
                if (entry.Value != null)
                {
                    writer.WriteElementString(entry.Key.ToString(), entry.Value.ToString());
                }
            }
            writer.WriteEndElement();
            writer.Close();
            cs.Close();
            ms.Flush();

            return ms.ToArray();
        }

        /// <summary>
        /// Layout is [4-byte length][RSA(key)][4-byte length][RSA(IV)], encoded as base64, using
        /// PKCS#1 v1.5 padding because the OAEP flag is false. With a 1024-bit key each RSA block
        /// is 128 bytes, so 4+128+4+128 = 264 bytes become 352 base64 characters. DecryptSessionKey
        /// reads the same layout.
        /// </summary>
        public static string EncryptKeyInfo(RSACryptoServiceProvider rsa, SymmetricAlgorithm key)
        {
            MemoryStream ms = new MemoryStream();
            byte[] bKey = rsa.Encrypt(key.Key, false);
            byte[] bIV = rsa.Encrypt(key.IV, false);
            int len = bKey.Length;
            ms.Write(BitConverter.GetBytes(len), 0, 4);
            ms.Write(bKey, 0, bKey.Length);
            len = bIV.Length;
            ms.Write(BitConverter.GetBytes(len), 0, 4);
            ms.Write(bIV, 0, bIV.Length);
            ms.Flush();

            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Decrypts the whole buffer in one final block, removing the padding; a wrong key or
        /// damaged data throws, and RequestServerLicense counts that as a failed attempt.
        /// </summary>
        public static string DecryptString(SymmetricAlgorithm key, byte[] encValues)
        {
            ICryptoTransform decryptor = key.CreateDecryptor();
            byte[] newClearData = decryptor.TransformFinalBlock(encValues, 0, encValues.Length);
            return System.Text.Encoding.UTF8.GetString(newClearData);
        }
        /// <summary>
        /// A substring test that selects the service proxy rather than a plain HTTP GET.
        /// </summary>
        bool IsWebServiceUrl(string url)
        {
            if (url.Contains("LicenseAPI.asmx"))
                return true;

            return false;
        }


        /// <summary>
        /// encKey and the base64 args go into the query string without URL encoding, hence the '+'
        /// repair below. The reply lines are joined with newlines, which FromBase64String ignores
        /// as whitespace.
        /// </summary>
        byte[] DownloadLicense(string serviceUrl, string encKey, byte[] encArgs)
        {
 
            string url = string.Format("{0}?key={1}&args={2}", serviceUrl, encKey, Convert.ToBase64String(encArgs));
            StringBuilder csb = new StringBuilder();

            HttpWebRequest request = (HttpWebRequest)System.Net.HttpWebRequest.Create(url);

            WebResponse response = request.GetResponse();
            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream);
            int NumberOfLines = 0;

            while (reader.Peek() >= 0)
            {
                NumberOfLines++;
                string line = reader.ReadLine();
                csb.AppendLine(line.Replace(" ", "+")); // replace white space that is URL encoded to + if there is some encoding that translates + to white space
            }

            return Convert.FromBase64String(csb.ToString());
        }

        /// <summary>
        /// When the static licenseProductPrefix equals the literal compared here, the cache is
        /// never read and every check goes to the server.
        /// </summary>
        internal void ResolveLicense(LicenseRecord nameValues)
        {
            bool cached = false;

            if (NinjaTrader.Indicator.Indicator.licenseProductPrefix != "TradeStation")
            {
                cached = LoadCachedLicense(nameValues);
            }

            // Marking the record processed keeps CheckLicense from handling the cached data again,
            // and the ":CACHED:" suffix shows in later messages. The queued refresh runs
            // RequestServerLicense on a pool thread.
            if (cached)
            {
                nameValues.IsCached = true;
                nameValues.IsProcessed = true;
                nameValues.Message = nameValues.Message + ":CACHED:";

                ThreadPool.QueueUserWorkItem(new WaitCallback(RefreshLicense), nameValues);
            }
            else
            {
                nameValues.IsCached = false;
                nameValues.IsProcessed = false;

                RequestServerLicense(nameValues);
            }
        }

        /// <summary>
        /// Adapts RequestServerLicense to the WaitCallback signature.
        /// </summary>
        void RefreshLicense(object o)
        {
            LicenseRecord record = (LicenseRecord)o;

            RequestServerLicense(record);
        }

        /// <summary>
        /// A new session key is made per call, and args and encKey are built once and reused across
        /// attempts. retries starts at 8 and drops before each attempt, so the eighth failure
        /// brings it to 0 and ends the loop.
        /// </summary>
        internal void RequestServerLicense(LicenseRecord nameValues)
        {
            if (serverRsa == null)
                serverRsa = LicenseClient.CreateRsaProvider();
            TripleDESCryptoServiceProvider key = new TripleDESCryptoServiceProvider();
            key.GenerateKey();
            key.GenerateIV();

            Hashtable values = new Hashtable();
            values["vendorCode"] = nameValues.VendorCode;
            values["moduleName"] = nameValues.ModuleName;
            values["machineID"] = nameValues.MachineId;


            byte[] args = EncryptValues(key, values);
            string encKey = EncryptKeyInfo(serverRsa, key);

            int retries = 8;

            while (true)
            {
                try
                {
                    string url = serverUrl;

                    retries--;

                    byte[] response = null;

                    if (IsWebServiceUrl(url) == true)
                    {
                        authService.Url = url;

                        // catch an abnormal situation where someone intercepts the hostname and redirects it to another server; test the public key of the server we connect to the license server as a check
                        ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(ValidateServerCertificate);

                        // The reply is encrypted with the session key sent in encKey.
                        response = authService.CheckLicenseV2(encKey, args);
                    }
                    else
                    {
                        response = DownloadLicense(url, encKey, args);
                    }

                    // A reply encrypted with any other key throws here and falls into the retry
                    // handling.
                    string confirmation = DecryptString(key, response);

                    LogMessage("ServerCheckLicense return: {0} URL: {1}", confirmation, url);


                    System.IO.StringReader stringReader = new System.IO.StringReader(confirmation);
                    XmlTextReader reader = new XmlTextReader(stringReader);
                    // With no resolver the reader does not fetch external entities or DTDs.
                    reader.XmlResolver = null;

                    object sync;
                    // The record lock keeps CheckLicense on another thread from reading
                    // half-updated fields. Resetting IsProcessed makes the next CheckLicense call
                    // run ProcessResult on this reply.
                    Monitor.Enter(sync = nameValues);
                    try
                    {
                        ReadLicense(nameValues, reader);
                        ValidateMachine(nameValues);
                        nameValues.IsProcessed = false;
                    }
                    finally
                    {
                        Monitor.Exit(sync);
                    }

                    break;
                }
                catch (Exception Resp)
                {
                    LogMessage("ServerCheckLicense1 exception {0}", Resp.Message);
                    LogMessage("ServerCheckLicense2 exception {0}", Resp.StackTrace.ToString());

                    if (Resp.InnerException != null)
                    {
                        LogMessage("ServerCheckLicense1 inner exception {0}", Resp.GetType().FullName);
                        LogMessage("ServerCheckLicense2 inner exception {0}", Resp.InnerException.Message);
                        LogMessage("ServerCheckLicense3 exception {0}", Resp.InnerException.StackTrace);
                    }

                    string m = "";

                    if (Resp is WebException)
                    {
                        WebException wex = Resp as WebException;

                        LogMessage("ServerCheckLicense1 WebException {0}", wex.Message);
                        LogMessage("ServerCheckLicense2 WebException {0}", wex.Status);
                        LogMessage("ServerCheckLicense3 WebException {0}", wex.HelpLink);
                        LogMessage("ServerCheckLicense4 WebException {0}", wex.Response == null);
                        LogMessage("ServerCheckLicense5 WebException {0}", wex.Source == null);
                        LogMessage("ServerCheckLicense6 WebException {0}", wex.Data == null);

                        m = string.Format("Unable to connect to the License Server via the internet to authenticate your license on this computer. Please fix your internet or firewall settings and then try again");

                    }
                    else
                    {
                        m = string.Format("An unexpected error occurred while authenticating your license.\n\nError: {0}", Resp.Message); ;
                    }

                    // Only the last failure changes the record, and earlier failures leave it as
                    // it was. The record becomes Expired, but on the background refresh path
                    // IsCached stays true and IsProcessed is not reset, so CheckLicense keeps
                    // returning the cached result.
                    if (retries <= 0)
                    {
                        nameValues.StatusMessage = m; ;
                        nameValues.Status = LicenseStatus.Expired; // set to expired to block functionality
                        nameValues.Message = Resp.Message;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// ActivateMachine
        /// </summary>
        internal LicenseRecord ActivateMachine(LicenseRecord nameValues)
        {
            // The license key goes to the server as plain arguments, and the reply is parsed
            // directly as License XML with no session-key decryption. The record is neither saved
            // to the store nor marked unprocessed here.
            authService.Url = serverUrl;

            string confirmation = authService.ActivateMachine(nameValues.VendorCode, nameValues.ModuleName, nameValues.MachineId, nameValues.LicenseKey);
            StringReader reader = new StringReader(confirmation);
            XmlTextReader xmlReader = new XmlTextReader(reader);
            xmlReader.XmlResolver = null;

            object sync;
            Monitor.Enter(sync = nameValues);
            try
            {
                ReadLicense(nameValues, xmlReader);
                ValidateMachine(nameValues);
            }
            finally
            {
                Monitor.Exit(sync);
            }

            return nameValues;
        }

        /// <summary>
        /// Passes this client and the record to the activation form, which opens without blocking.
        /// </summary>
        internal void ShowLicenseDialog(LicenseRecord nameValues)
        {
 
            LicenseActivation.ActivationForm dialog = new LicenseActivation.ActivationForm(this,  nameValues);
            dialog.Show();
        }


        internal void ShowFailureDialog(LicenseRecord nameValues)
        {

            // A null ProductType makes ToLower throw here.
            MessageDialog dialog = new MessageDialog(string.Format("{0} License", nameValues.ProductName), string.Format("Failed to get license for {0} {1}.\n{2}", nameValues.ProductType.ToLower(), nameValues.ProductName, nameValues.Message));
            dialog.Show();

      
        }

        /// <summary>
        /// Only Valid and InTrial can be downgraded. A past expiry, or a server-sent machine ID
        /// differing from this client's, sets Mismatch; for example, InTrial expiring yesterday
        /// becomes Mismatch.
        /// </summary>
        private void ValidateMachine(LicenseRecord nameValues)
        {
            if (nameValues.Status == LicenseStatus.Valid || nameValues.Status == LicenseStatus.InTrial)
            {
                if (nameValues.ExpiryDate < (DateTime.Now) ||  nameValues.MachineId != MachineId)
                {
                    nameValues.Status = LicenseStatus.Mismatch;
                    nameValues.StatusMessage = "Machine ID Does not match";
                }
            }
        }

        /// <summary>
        /// Expects a &lt;License&gt; root, with children in any order. Unknown elements are
        /// skipped, and fields not present keep their earlier values. licenseStatus is cast from an
        /// int with no range check, and expiryDate is a DateTime.ToBinary value. version parses in
        /// the current culture and becomes 0 if parsing fails.
        /// </summary>
        private LicenseRecord ReadLicense(LicenseRecord nameValues, XmlTextReader reader)
        {
            try
            {
                reader.ReadStartElement("License");
                while (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "vendorCode":
                            nameValues.VendorCode = reader.ReadElementString(); break;
                        case "moduleName":
                            nameValues.ModuleName = reader.ReadElementString(); break;
                        case "machineID":
                            nameValues.MachineId = reader.ReadElementString(); break;

                        case "licenseStatus":
                            nameValues.Status = (LicenseStatus)reader.ReadElementContentAsInt(); break;

                        case "expiryDate":
                            nameValues.ExpiryDate = DateTime.FromBinary(reader.ReadElementContentAsLong()); break;

                        case "message":
                            nameValues.Message = reader.ReadElementString(); break;

                        case "version":
                            string versionNumber = reader.ReadElementString();
                            nameValues.Version = 0;

                            double.TryParse(versionNumber, out nameValues.Version);
                            break;


                        case "saleComments":
                            nameValues.SaleComments = reader.ReadElementString(); break;

                        default:
                            reader.Skip();
                            break;
                    }
                }
                reader.ReadEndElement();
            }
            catch (System.Exception)
            {
                throw;
            }
            return nameValues;
        }




        /// <summary>
        /// Stores vendor, module, machine ID, expiry as raw Ticks, sale comments and today's date
        /// as yyyyMMdd; a null SaleComments is dropped by EncryptValues. No status is stored, so
        /// LoadCachedLicense decides from expiry, save date and machine ID alone. The store name
        /// uses the original case, unlike the in-memory key.
        /// </summary>
        private void SaveCachedLicense(LicenseRecord nameValues)
        {
            CspParameters cspParams = new CspParameters();
            cspParams.Flags = CspProviderFlags.UseMachineKeyStore;

            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024, cspParams);
            rsa.FromXmlString(CachePublicKey);


            TripleDESCryptoServiceProvider key = new TripleDESCryptoServiceProvider();
            key.GenerateKey();
            key.GenerateIV();

            Hashtable values = new Hashtable();
            values["vendorCode"] = nameValues.VendorCode;
            values["moduleName"] = nameValues.ModuleName;
            values["machineID"] = nameValues.MachineId;

            values["expiryDate"] = nameValues.ExpiryDate.Ticks;
            values["saleComments"] = nameValues.SaleComments;
            values["saveDate"] = DateTime.Now.ToString("yyyyMMdd");
            
            
            byte[] args = EncryptValues(key, values);

            string encKey = EncryptKeyInfo(rsa, key);

            string encValues = Convert.ToBase64String(args);

            keyStore.SetPair(nameValues.VendorCode + "_" + nameValues.ModuleName, encKey, encValues);


        }

        /// <summary>
        /// Reverses EncryptKeyInfo by reading two length-prefixed RSA blocks and decrypting them
        /// into the key's Key and IV; this needs the private key that matches the one used to
        /// encrypt.
        /// </summary>
        public static void DecryptSessionKey(RSACryptoServiceProvider rsa, SymmetricAlgorithm key, string encKeyAndIv)
        {
            byte[] binbuff = Convert.FromBase64String(encKeyAndIv);
            MemoryStream ms = new MemoryStream(binbuff);

            byte[] len = new byte[4];
            ms.Read(len, 0, 4);
            int lenlen = BitConverter.ToInt32(len, 0);
            byte[] bkey = new byte[lenlen];
            ms.Read(bkey, 0, lenlen);
            ms.Read(len, 0, 4);
            int leniv = BitConverter.ToInt32(len, 0);
            byte[] biv = new byte[leniv];
            ms.Read(biv, 0, biv.Length);
            key.Key = rsa.Decrypt(bkey, false);
            key.IV = rsa.Decrypt(biv, false);
        }

        /// <summary>
        /// Any failure in key or value decryption is replaced by an ArgumentException with a fixed
        /// message, and the original exception is not kept.
        /// </summary>
        private Hashtable DecryptValues(RSACryptoServiceProvider rsa, TripleDESCryptoServiceProvider key, string encKey, byte[] encValues)
        {
            Hashtable tab = null;
            try
            {
                DecryptSessionKey(rsa, key, encKey);
                tab = LicenseClient.ReadValuesXml(key, encValues);
            }
            catch
            {
                throw new ArgumentException("Decryption Error - check your license parameters are up-to-date");
            }
            return tab;
        }

        /// <summary>
        /// Parses the decrypted bytes as a &lt;Values&gt; fragment, keeping every child's text as a
        /// string. A repeated element name keeps its last value.
        /// </summary>
        public static Hashtable ReadValuesXml(SymmetricAlgorithm key, byte[] encValues)
        {
            Hashtable values = new Hashtable();
            using (MemoryStream ms = new MemoryStream(encValues))
            { 
                using (CryptoStream cs = new CryptoStream(ms, key.CreateDecryptor(), CryptoStreamMode.Read))
                { 
                    using (XmlTextReader reader = new XmlTextReader(cs, XmlNodeType.Element, null))
                    {
                        reader.XmlResolver = null;
                        reader.ReadStartElement("Values");
                        while (reader.IsStartElement())
                        {
                            values[reader.Name] = reader.ReadElementString();
                        }
                        reader.ReadEndElement();
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Accepts an entry only if its expiry is not past, its save date falls within the last 23
        /// days and its machine ID matches the record. The save date is midnight of the save day,
        /// so an entry saved 22 days ago passes and one saved 23 days ago fails. A missing saveDate
        /// gives MinValue and fails; a missing expiryDate converts from null to 0 ticks and fails.
        /// Any exception returns false. SaleComments is copied onto the record even when the entry
        /// is then rejected.
        /// </summary>
        internal bool LoadCachedLicense(LicenseRecord nameValues)
        {
            try
            {
                string name = nameValues.VendorCode + "_" + nameValues.ModuleName;
                string encKey, encValues;

                if (keyStore.TryGetPair(name, out encKey, out encValues))
                {
                    TripleDESCryptoServiceProvider key = new TripleDESCryptoServiceProvider();
                    
                    CspParameters cspParams = new CspParameters();
                    cspParams.Flags = CspProviderFlags.UseMachineKeyStore;

                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024, cspParams);
                    rsa.FromXmlString(CachePrivateKey);


                    Hashtable values = DecryptValues(rsa, key, encKey, Convert.FromBase64String(encValues));


                    long expiryTicks = Convert.ToInt64(values["expiryDate"]);
                    if (values.ContainsKey("saleComments"))
                    {
                        nameValues.SaleComments = (string)values["saleComments"];
                    }

                    DateTime saveDate = DateTime.MinValue;
                    if (values.ContainsKey("saveDate"))
                    {
                        saveDate = DateTime.ParseExact((string)values["saveDate"], "yyyyMMdd", CultureInfo.InvariantCulture);
                    }
                    DateTime expiryDate = new DateTime(expiryTicks);

                    return (expiryDate >= DateTime.Now && saveDate > DateTime.Now.AddDays(-23) && nameValues.MachineId == (string)values["machineID"]);
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
