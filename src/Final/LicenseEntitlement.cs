/*
 * Decides whether a key is licensed by downloading the text at a URL and scanning it line by line
 * for a line that starts with the key. Any exception, such as a network failure, makes the check
 * return false.
 */
using System;
using System.Management;
using System.Net;
using System.Text;
using System.IO;
using NinjaTrader.Indicator;

namespace Final
{
	public class LicenseEntitlement {
		internal static bool IsLicenseEntitled(string licenseUrl, string key)
		{
			try {

				return ReadAndMatchLicense(licenseUrl, key);

			} catch (Exception) {
				return false;
			}	

		}
		private static bool ReadAndMatchLicense(string licenseUrl, string key) {

			bool rv = false;

			// An empty or null key returns false before any request is made.
			if (string.IsNullOrEmpty(key))
				return rv;

			StringBuilder webcont = new StringBuilder();
			string url = licenseUrl;    
			WebRequest objRequest = WebRequest.Create(url);
			WebResponse objResponse = objRequest.GetResponse();
			Stream objStream = objResponse.GetResponseStream();
			StreamReader objReader = new StreamReader(objStream);
			Indicator.msglog("Licvesne", "Start read loop");

			int rc=0;
			while (objReader.Peek() >= 0)
			{
				rc++;
				string s = objReader.ReadLine();
				webcont.AppendLine(s);
				s = s.Trim();
				// Turns HTML-escaped ampersands back into "&" so keys containing "&" can match.
				s = s.Replace("&amp;","&");

				Indicator.msglog("Licvesne", "read: [{0}] [{1}] {2} {3}", s, key, s.StartsWith(key, StringComparison.Ordinal), s.Contains(key));

				// Ordinal prefix test: key "AB" matches line "AB-1" but not "xAB".
				if (s.StartsWith(key, StringComparison.Ordinal))
				{
					Indicator.msglog("Licvesne", "match: [{0}]", s);

					rv = true;
					break;
				}
			}

			return rv ;
		}
	}
}
