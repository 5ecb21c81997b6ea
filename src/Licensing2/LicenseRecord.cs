/*
 * Holds one license's state as plain mutable fields, with no behaviour of its own. The activation
 * form reads the product and contact fields from it, writes the trimmed key into LicenseKey, and
 * swaps in the record returned by activation.
 */
using System;
using System.Management;

namespace Licensing2 {
   internal class LicenseRecord {
      internal string VendorCode;
      internal string ModuleName;
      internal string Notes;
      internal ChartModes.LicenseStatus Status;
      internal DateTime CheckedAt;
      internal string StatusMessage;
      /// <summary>
      /// Only Remarks starts as a non-null string; every other string field is null until assigned.
      /// </summary>
      internal string Remarks = "";
      internal double RemainingDays;
      internal string Token;
      internal string ProductName;
      internal string RecipientEmail;
      internal string WebsiteUrl;
      internal string LicenseKey;
      internal string MachineId;
      internal bool IsOnline;
      internal bool IsValid;
      internal EventHandler ActivationCallback;
      internal string ProductType;
      internal string Message;
      internal string SaleComments;
      internal DateTime ExpiryDate;
      internal double Version;
      internal bool IsCached;
      internal bool IsProcessed;

      public LicenseRecord ()   {
      }

   }
}
