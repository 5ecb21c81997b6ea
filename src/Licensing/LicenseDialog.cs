using System.ComponentModel;
using App.Licensing;
using ChartModes;
using Licensing2;

namespace Licensing.Forms
{
    /// <summary>
    /// The activation form as Activation.ActivationGate opens it: the gate's texts fill the
    /// licence record, and the status the licence service returns to an activation is kept for
    /// the static checks, which stay false until the service has granted one.
    /// </summary>
    internal class LicenseDialog : LicenseActivation.ActivationForm
    {
        private static LicenseStatus lastStatus = LicenseStatus.Unknown;

        internal string helpText;
        internal string windowTitle;
        internal string productName;
        internal string productCode;
        internal string supportEmail;
        internal string subjectLine;
        internal string requestMessage;
        internal bool isLicensed;

        private LicenseRecord record;

        internal LicenseDialog() : this(new LicenseRecord())
        {
        }

        private LicenseDialog(LicenseRecord record) : base(GetClient(), record)
        {
            this.record = record;
            this.ActivationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.activationDone);
        }

        private static LicenseClient GetClient()
        {
            NinjaTrader.Indicator.Indicator.EnsureKeyStore(NinjaTrader.Indicator.Indicator.licenseUserName);
            return LicenseClient.Instance;
        }

        private void activationDone(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result is LicenseRecord)
            {
                lastStatus = ((LicenseRecord)e.Result).Status;
            }
        }

        internal void RefreshLicenseText()
        {
            record.ProductName = windowTitle;
            record.VendorCode = productName;
            record.ModuleName = productCode;
            record.RecipientEmail = supportEmail;
            record.WebsiteUrl = subjectLine;
            record.LicenseKey = requestMessage;
            record.MachineId = LicenseClient.Instance.MachineId;
            record.Status = lastStatus;
            this.ExtraInfo = helpText;

            // The licence client is asked for the gate's product, so a licence it grants passes here.
            string message, saleComments;
            isLicensed = IsLicenseSuccessful() || LicenseClient.Instance.CheckLicense(productName, productCode, "Indicator", windowTitle, supportEmail, subjectLine, 1.0, out message, out saleComments, null);
        }

        internal static bool IsLicenseSuccessful()
        {
            return lastStatus == LicenseStatus.Valid;
        }

        internal static bool IsTrialAllowed()
        {
            return lastStatus == LicenseStatus.InTrial;
        }
    }
}
