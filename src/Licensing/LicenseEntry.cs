/*
 * Keeps one license record per activation key and decides, once per record, whether the product
 * may run. GetOrCreate hands out a shared entry from a locked static map, so callers passing the
 * same key share one result. CheckAccess runs the check only on its first call. If the dialog
 * reports a successful license or an allowed trial, the entry is licensed. Otherwise ShowWindow
 * fills a LicenseDialog from the entry's strings and records its outcome. Later calls return the
 * stored flag without checking again.
 */
using NinjaTrader.Cbi;
using System.Collections.Generic;
using Licensing.Forms;

namespace Licensing
{
    internal class LicenseEntry
    {
        /// <summary>
        /// Keyed by activation key, so a null key makes ContainsKey throw ArgumentNullException.
        /// </summary>
        private static Dictionary<string, LicenseEntry> entries = new Dictionary<string, LicenseEntry>();

        /// <summary>
        /// Set before the check runs, so a second call never repeats it, even when the first call
        /// opened the dialog.
        /// </summary>
        private bool checkDone;

        private bool licensed;

        internal string productName;

        internal string activationKey;

        internal string editionName;

        internal string versionName;

        internal string contactName;

        internal string machineId;

        internal static LicenseEntry GetOrCreate(string activationKey, string productName, string editionName, string versionName, string contactName, string machineId)
        {
            // The lock makes check-then-add atomic, so concurrent callers with one key get the
            // same instance; for an existing key the other arguments are ignored.
            lock (entries)
            {
                if (!entries.ContainsKey(activationKey))
                    entries.Add(activationKey, new LicenseEntry(activationKey, productName, editionName, versionName, contactName, machineId));
                return entries[activationKey];
            }
        }

        internal LicenseEntry(string activationKey, string productName, string editionName, string versionName, string contactName, string machineId)
        {
            this.productName = productName;
            this.activationKey = activationKey;
            this.editionName = editionName;
            this.versionName = versionName;
            this.contactName = contactName;
            this.machineId = machineId;
        }

        internal void ShowWindow()
        {
            LicenseDialog window = new LicenseDialog();
            window.helpText = Core.InstallDir + "\\";
            window.windowTitle = productName;
            window.productName = editionName;
            window.productCode = activationKey;
            window.supportEmail = versionName;
            window.subjectLine = contactName;
            window.requestMessage = machineId;
            window.RefreshLicenseText();
            // The flag is taken from the dialog before it is shown, and nothing here updates it
            // afterwards, so it reflects the state right after RefreshLicenseText.
            licensed = window.isLicensed || LicenseDialog.IsTrialAllowed();
            window.Show();
        }

        internal bool CheckAccess()
        {
            if (!checkDone)
            {
                checkDone = true;
                if (LicenseDialog.IsLicenseSuccessful() || LicenseDialog.IsTrialAllowed())
                    licensed = true;
                else
                    ShowWindow();
            }
            return licensed;
        }
    }
}
