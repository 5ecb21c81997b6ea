using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using App.Licensing;
using ChartModes;
using Licensing2;
using SessionStorage;
using SolraRia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Licence client. The licence service is never reached: every HTTP request of this
	/// process goes through a proxy address on this machine whose port is closed, so each call
	/// fails at once and the client ends in its own refusal. Its windows are non-modal (Show).
	/// </summary>
	public class LicTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		static LicTests()
		{
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
		}

		static string TempFile()
		{
			return Path.Combine(Path.GetTempPath(), "lictest-" + Guid.NewGuid().ToString("N") + ".xml");
		}

		[Fact]
		public void Unreachable_service_refuses_and_gated_indicator_stays_empty()
		{
			// a client of its own, so no earlier check of the same module is remembered
			LicenseClient.Instance = new LicenseClient(TempFile(), "");
			IndicatorsEntry entry = new IndicatorsEntry();
			Assert.Equal(0, entry.Init("NinjaTrader"));
			int id = entry.CreateIndicator("VZRatio");
			Assert.Equal(0, entry.Setup(id, "TEST", 0.25, 50, "Minute", 1));

			Stopwatch sw = Stopwatch.StartNew();
			for (int bar = 1; bar <= 5; bar++)
				Assert.Equal(0, entry.Bar(id, bar, new DateTime(2024, 1, 2, 10, bar, 0), 100, 101, 99, 100.5, 1000, 1));
			Assert.True(sw.Elapsed < TimeSpan.FromSeconds(30), sw.Elapsed.ToString());

			Assert.Equal("invalid", entry.GetPropertyString(id, "LicenseStatus"));
			for (int barsAgo = 0; barsAgo < 5; barsAgo++)
				Assert.True(double.IsNaN(entry.GetSeriesValue(id, "VolumeRatioSeries", barsAgo)));
			Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is MessageDialog && f.Text == "NinjaTrader_ValueZone License");
		}

		/// <summary>
		/// A service answer goes through ReadLicense and ValidateMachine (as RequestServerLicense
		/// does), then ProcessResult and IsLicensed (as CheckLicense does). Returns the licence
		/// result and the window ProcessResult opened, if any (closed again here).
		/// </summary>
		static bool Answer(LicenseClient client, LicenseStatus status, double daysLeft, string machine, out Form shown)
		{
			LicenseRecord rec = new LicenseRecord();
			rec.VendorCode = "Final";
			rec.ModuleName = "NinjaTrader_Test";
			rec.ProductType = "Indicator";
			rec.ProductName = "NinjaTrader_Test";
			rec.MachineId = client.MachineId;
			string xml = string.Format("<License><licenseStatus>{0}</licenseStatus><expiryDate>{1}</expiryDate><machineID>{2}</machineID><message>m</message></License>",
				(int)status, DateTime.Now.AddDays(daysLeft).ToBinary(), machine);
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			typeof(LicenseClient).GetMethod("ReadLicense", Any).Invoke(client, new object[] { rec, reader });
			typeof(LicenseClient).GetMethod("ValidateMachine", Any).Invoke(client, new object[] { rec });

			List<Form> before = Application.OpenForms.Cast<Form>().ToList();
			typeof(LicenseClient).GetMethod("ProcessResult", Any).Invoke(client, new object[] { rec });
			shown = Application.OpenForms.Cast<Form>().Except(before).SingleOrDefault(f => f.Text.StartsWith(rec.ProductName));
			if (shown != null)
				shown.Close();
			return (bool)typeof(LicenseClient).GetMethod("IsLicensed", Any).Invoke(null, new object[] { rec });
		}

		[Fact]
		public void Service_answers_follow_the_status_rules()
		{
			LicenseClient client = new LicenseClient(TempFile(), "machine-1");
			Form shown;

			Assert.True(Answer(client, LicenseStatus.Valid, 100, "machine-1", out shown));
			Assert.Null(shown);
			// trial: quiet while 4 days or more are left, then the activation form reminds
			Assert.True(Answer(client, LicenseStatus.InTrial, 10, "machine-1", out shown));
			Assert.Null(shown);
			Assert.True(Answer(client, LicenseStatus.InTrial, 2, "machine-1", out shown));
			Assert.IsType<LicenseActivation.ActivationForm>(shown);
			// refusals: expired, another machine's licence
			Assert.False(Answer(client, LicenseStatus.Expired, 100, "machine-1", out shown));
			Assert.IsType<MessageDialog>(shown);
			Assert.False(Answer(client, LicenseStatus.Valid, 100, "machine-2", out shown));
			Assert.IsType<MessageDialog>(shown);
			// any other answer: not licensed, the activation form opens
			Assert.False(Answer(client, LicenseStatus.NotYetActivated, 100, "machine-1", out shown));
			Assert.IsType<LicenseActivation.ActivationForm>(shown);
		}

		[Fact]
		public void Keystore_is_written_and_read_back_but_grants_nothing()
		{
			string path = TempFile();
			new SessionKeyStore(path).SetPair("Final_NinjaTrader_Test", "key", "args");

			string key, args;
			SessionKeyStore again = new SessionKeyStore(path);
			Assert.True(again.TryGetPair("Final_NinjaTrader_Test", out key, out args));
			Assert.Equal("key", key);
			Assert.Equal("args", args);
			Assert.False(again.TryGetPair("Final_Other", out key, out args));

			// what the client saves after an answer is found again, but it cannot stand in for the service
			LicenseClient client = new LicenseClient(path, "machine-1");
			Form shown;
			Assert.True(Answer(client, LicenseStatus.Valid, 100, "machine-1", out shown));
			LicenseRecord rec = new LicenseRecord();
			rec.VendorCode = "Final";
			rec.ModuleName = "NinjaTrader_Test";
			rec.MachineId = "machine-1";
			LicenseClient restarted = new LicenseClient(path, "machine-1");
			Assert.True(new SessionKeyStore(path).TryGetPair("Final_NinjaTrader_Test", out key, out args));
			Assert.NotEqual("key", key);
			Assert.False(restarted.LoadCachedLicense(rec));
		}
	}
}
