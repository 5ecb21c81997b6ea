/*
 * Gates a product on activation by keeping one ActivationGate per product key in a shared static
 * map. EnsureActivated runs the license or trial check only on its first call and caches the
 * result in isActivated. When neither a license nor a trial holds, ShowWindow copies the gate's
 * stored details into a LicenseDialog's fields and opens it. Later calls return the cached flag
 * without checking again or opening another window.
 */
using System.Collections.Generic;
using NinjaTrader.Data;

namespace Activation
{
	class ActivationGate
	{
		/// <summary>
		/// Set on the first EnsureActivated call, so the check and the dialog run at most once for
		/// each gate.
		/// </summary>
		bool checkedOnce;
		bool isActivated;

		internal string displayName;
		internal string productKey;
		internal string ownerName;
		internal string ownerEmail;
		internal string serverUrl;
		internal string activationCode;

		/// <summary>
		/// Shared by all callers and locked in GetOrCreate, so concurrent lookups for the same key
		/// end up with one instance.
		/// </summary>
		static Dictionary<string, ActivationGate> instances = new Dictionary<string, ActivationGate>();

		internal static ActivationGate GetOrCreate(string productKey, string displayName, string ownerName, string ownerEmail, string serverUrl, string activationCode)
		{
			lock (instances)
			{
				// Only the first call for a productKey stores its other arguments; later calls
				// with a different name, email, URL or code get the existing gate unchanged.
				if (!instances.ContainsKey(productKey))
				{
					instances.Add(productKey,
						new ActivationGate(productKey, displayName, ownerName, ownerEmail, serverUrl, activationCode));
				}
				return instances[productKey];
			}
		}

		internal ActivationGate(string productKey, string displayName, string ownerName, string ownerEmail, string serverUrl, string activationCode)
		{
			this.displayName = displayName;
			this.productKey = productKey;
			this.ownerName = ownerName;
			this.ownerEmail = ownerEmail;
			this.serverUrl = serverUrl;
			this.activationCode = activationCode;
		}

		internal void ShowWindow()
		{
			Licensing.Forms.LicenseDialog setup = new Licensing.Forms.LicenseDialog();
			// The dialog fields are filled from gate fields with different names (serverUrl goes
			// into subjectLine, activationCode into requestMessage), so go by these assignments
			// and not by the names.
			setup.helpText = NinjaTrader.Cbi.Core.InstallDir + "\\";
			setup.windowTitle = displayName;
			setup.productName = ownerName;
			setup.productCode = productKey;
			setup.supportEmail = ownerEmail;
			setup.subjectLine = serverUrl;
			setup.requestMessage = activationCode;
			setup.RefreshLicenseText();
			// The flag is taken from the dialog state after RefreshLicenseText and before Show, so
			// it does not wait for anything the user does in the window.
			isActivated = setup.isLicensed || Licensing.Forms.LicenseDialog.IsTrialAllowed();
			setup.Show();
		}

		internal bool EnsureActivated()
		{
			if (!checkedOnce)
			{
				checkedOnce = true;
				if (Licensing.Forms.LicenseDialog.IsLicenseSuccessful() || Licensing.Forms.LicenseDialog.IsTrialAllowed())
				{
					isActivated = true;
				}
				else
				{
					ShowWindow();
				}
			}

			// After the first call this returns whatever the first check or ShowWindow stored.
			return isActivated;
		}
	}
}
