/*
 * Drives the trading indicators as a platform does, through IndicatorsEntry, and checks what they
 * leave behind: positions, profit, and the status of each order as the platform's order client
 * reports it. Fills are caused by moving prices with the static SetLastPrice (per symbol) or the
 * gateway's SetLastPrice (per contract). Each test uses its own account and symbol. The
 * constructor builds a user folder with log\ and bin\Final\Instruments.csv before any indicator is
 * created. The reflection helpers Get and Call reach private and static members, such as
 * IndicatorList, _bracket and form handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Calrivio.Ats.IBNet;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
using SolraRia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Trading, driven as a platform does through IndicatorsEntry, against the stand-ins of the
	/// platform's order interface (TradeExecution.Client) and of the broker gateway (IBClient).
	/// </summary>
	public class TradeTests
	{
		/// <summary>
		/// Covers private and static members, because the tests read internal fields and call
		/// private handlers.
		/// </summary>
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		readonly IndicatorsEntry entry = new IndicatorsEntry();
		/// <summary>
		/// A separate client on the order interface, used to read an account's orders and positions
		/// without going through the indicator.
		/// </summary>
		readonly TradeExecution.Client platform = new TradeExecution.Client();

		public TradeTests()
		{
			// The platform's user folder: the loggers write to log\, AldaVik reads bin\Final\Instruments.csv.
			string dir = Path.Combine(Path.GetTempPath(), "TradeTests");
			Directory.CreateDirectory(Path.Combine(dir, "log"));
			Directory.CreateDirectory(Path.Combine(dir, "bin", "Final"));
			string src = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binary's folder until it reaches the source tree that holds
			// Instruments.csv; if none is found, GetDirectoryName eventually returns null and
			// Path.Combine throws.
			while (!File.Exists(Path.Combine(src, "src", "NinjaTrader", "Indicator", "Instruments.csv")))
				src = Path.GetDirectoryName(src);
			// Overwrite is true, so a rerun can reuse the same temp folder.
			File.Copy(Path.Combine(src, "src", "NinjaTrader", "Indicator", "Instruments.csv"), Path.Combine(dir, "bin", "Final", "Instruments.csv"), true);
			entry.SetDirectories(dir, dir);
		}

		/// <summary>
		/// Given a Type, it reads a static field with a null target; otherwise an instance field.
		/// It walks the base types because GetField does not return private fields declared on a
		/// base class.
		/// </summary>
		static object Get(object o, string name)
		{
			for (Type t = o is Type ? (Type)o : o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Any);
				if (f != null) return f.GetValue(o is Type ? null : o);
			}
			throw new MissingFieldException(name);
		}

		/// <summary>
		/// Looks the method up by name alone, so an overloaded name would throw
		/// AmbiguousMatchException.
		/// </summary>
		static object Call(object o, string name, params object[] args)
		{
			return o.GetType().GetMethod(name, Any).Invoke(o, args);
		}

		/// <summary>
		/// Polls up to 100 times, 20 ms apart (about 2 s), then asserts once more, so a condition
		/// that turns true at the last moment still passes.
		/// </summary>
		static void WaitFor(Func<bool> done)
		{
			for (int i = 0; i < 100 && !done(); i++)
				Thread.Sleep(20);
			Assert.True(done());
		}

		/// <summary>
		/// Account and Symbol are set before Setup, on tick size 0.25 and point value 50, daily
		/// bars; a return of 0 means success.
		/// </summary>
		int Direct(string account, string symbol)
		{
			int id = entry.CreateIndicator("TradeExecutionDirect");
			Assert.Equal(0, entry.SetPropertyString(id, "Account", account));
			Assert.Equal(0, entry.SetPropertyString(id, "Symbol", symbol));
			Assert.Equal(0, entry.Setup(id, symbol, 0.25, 50, "Day", 1));
			return id;
		}

		/// <summary>
		/// Orders returns ids joined by '|'. Single demands exactly one id containing "_kind_", for
		/// example "_STOP0_", and throws on none or several.
		/// </summary>
		string Status(string account, string kind)
		{
			string id = platform.Orders(account).Split('|').Single(o => o.Contains("_" + kind + "_"));
			return platform.OrderStatus(id);
		}

		[Fact]
		public void MarketEntryFillsAndExitFlattensWithProfit()
		{
			int id = Direct("T1", "ESA");
			TradeExecution.Client.SetLastPrice("ESA", 100);
			Assert.Equal(0, entry.Entry(id, "Long", 1, 2));
			Assert.Equal(2, entry.GetPosition(id));
			Assert.Equal(2, platform.MarketPosition("ESA", "T1"));

			TradeExecution.Client.SetLastPrice("ESA", 102);
			Assert.Equal(0, entry.Exit(id));
			Assert.Equal(0, entry.GetPosition(id));
			Assert.Equal(0, platform.MarketPosition("ESA", "T1"));
			double pnl = 0;
			Assert.Equal(0, entry.GetProfit(id, ref pnl));
			// 2 lots × 2 points (100 to 102) × 50 = 200.
			Assert.Equal(2 * 2 * 50.0, pnl);
		}

		[Fact]
		public void RejectedEntryLeavesTheNextOneFree()
		{
			int id = Direct("T2", "ESB");
			TradeExecution.Client.SetLastPrice("ESB", 100);
			// A quantity of 0 is refused with -1. The short that follows must still go through,
			// ending at -1.
			Assert.Equal(-1, entry.Entry(id, "Long", 1, 0));
			Assert.Equal(0, entry.Entry(id, "Short", -1, 1));
			Assert.Equal(-1, entry.GetPosition(id));
		}

		[Fact]
		public void RefusedLimitEntryLeavesNoPositionToExit()
		{
			int id = Direct("T6", "ESC");
			TradeExecution.Client.SetLastPrice("ESC", 100);
			// A limit price of 0 is refused: the order is never booked, nothing fills, and Exit has nothing to close.
			Assert.Equal(0, entry.EntryLimit(id, "Long", 1, 0, 1));
			// ExecuteOrder reports the refusal; the entry call itself returned 0.
			Assert.Equal(-1, entry.ExecuteOrder(id));
			Assert.Equal(0, entry.GetPosition(id));
			entry.Exit(id);
			// An account with no orders yields an empty string.
			Assert.Equal("", platform.Orders("T6"));
			Assert.Equal(0, platform.MarketPosition("ESC", "T6"));
		}

		[Fact]
		public void LimitEntryPlacesStopAndTargetAndTheTargetCancelsTheStop()
		{
			int id = Direct("T3", "NQA");
			TradeExecution.Client.SetLastPrice("NQA", 100);
			Assert.Equal(0, entry.EntryLimit(id, "Long", 1, 99, 2));
			Assert.Equal(0, entry.SetStopLoss(id, 97));
			Assert.Equal(0, entry.SetProfitTarget(id, 1, 2, 103));
			Assert.Equal(0, entry.ExecuteOrder(id));
			// The buy limit at 99 sits under the last price of 100, so it stays working until the
			// price reaches 99.
			Assert.Equal("Working", Status("T3", "ORD"));

			TradeExecution.Client.SetLastPrice("NQA", 99);
			Assert.Equal(2, entry.GetPosition(id));
			Assert.Equal(2, platform.MarketPosition("NQA", "T3"));
			Assert.Equal("Working", Status("T3", "STOP0"));
			Assert.Equal("Working", Status("T3", "TRG0"));

			TradeExecution.Client.SetLastPrice("NQA", 103);
			Assert.Equal("Filled", Status("T3", "TRG0"));
			Assert.Equal("Cancelled", Status("T3", "STOP0"));
			Assert.Equal(0, platform.MarketPosition("NQA", "T3"));
			Assert.Equal(0, entry.GetPosition(id));
			double pnl = 0;
			Assert.Equal(0, entry.GetProfit(id, ref pnl));
			// Entry 99, target 103: 2 lots × 4 points × 50 = 400.
			Assert.Equal(2 * 4 * 50.0, pnl);
		}

		[Fact]
		public void ExitClosesALimitEntryAndCancelsItsStop()
		{
			int id = Direct("T5", "NQC");
			TradeExecution.Client.SetLastPrice("NQC", 100);
			// The sell limit at 101 is above the price of 100 and fills when 101 trades.
			Assert.Equal(0, entry.EntryLimit(id, "Short", -1, 101, 1));
			Assert.Equal(0, entry.SetStopLoss(id, 104));
			Assert.Equal(0, entry.ExecuteOrder(id));
			TradeExecution.Client.SetLastPrice("NQC", 101);
			Assert.Equal(-1, entry.GetPosition(id));

			TradeExecution.Client.SetLastPrice("NQC", 98);
			Assert.Equal(0, entry.Exit(id));
			Assert.Equal("Cancelled", Status("T5", "STOP0"));
			Assert.Equal(0, entry.GetPosition(id));
			Assert.Equal(0, platform.MarketPosition("NQC", "T5"));
			double pnl = 0;
			Assert.Equal(0, entry.GetProfit(id, ref pnl));
			// Short 1 at 101 and closed at 98: 3 points × 50 = 150.
			Assert.Equal(3 * 50.0, pnl);
		}

		[Fact]
		public void ExitLimitAfterTheFirstTargetPlacesANewOrder()
		{
			int id = Direct("T7", "NQD");
			TradeExecution.Client.SetLastPrice("NQD", 100);
			Assert.Equal(0, entry.EntryLimit(id, "Long", 1, 99, 2));
			Assert.Equal(0, entry.SetStopLoss(id, 97));
			Assert.Equal(0, entry.SetProfitTarget(id, 1, 1, 103));
			Assert.Equal(0, entry.SetProfitTarget(id, 2, 1, 105));
			Assert.Equal(0, entry.ExecuteOrder(id));
			TradeExecution.Client.SetLastPrice("NQD", 99);
			Assert.Equal(2, entry.GetPosition(id));
			TradeExecution.Client.SetLastPrice("NQD", 103);
			// The first target at 103 takes one of the two contracts.
			Assert.Equal(1, entry.GetPosition(id));

			// The contract left is closed by a new first target at 104.
			TradeExecution.TradeExecution bracket = (TradeExecution.TradeExecution)Get(((IDictionary)Get(typeof(IndicatorsEntry), "IndicatorList"))[id], "_bracket");
			// ExitLimit is reached through the indicator's private bracket, because
			// IndicatorsEntry is not used for it here.
			Assert.Equal(0, bracket.ExitLimit(104));
			TradeExecution.Client.SetLastPrice("NQD", 104);
			Assert.Equal(0, platform.MarketPosition("NQD", "T7"));
		}

		[Fact]
		public void LoadingAStopWhoseEntryIsGoneKeepsThePositionAndTheStopsGroup()
		{
			// Found at the broker: a long of 2 bought under an id of its own, and the stop of trade 55.
			TradeExecution.Client.SetLastPrice("NQM26", 100);
			// The entry id MANUAL1 lacks the "_KIND_symbol_trade" shape, while the stop's id names
			// STOP0, symbol NQM26 and trade 55, and carries OCO group OCO0_NQM26_55.
			Assert.Equal(0, platform.Command("PLACE", "T8", "NQM26", "BUY", 2, "MARKET", 0, 0, "Gtc", "", "MANUAL1", "", ""));
			Assert.Equal(0, platform.Command("PLACE", "T8", "NQM26", "SELL", 2, "STOP", 0, 97, "Gtc", "OCO0_NQM26_55", "_STOP0_NQM26_55_1", "", ""));

			// A bare engine with no indicator, pointed at the account and symbol already holding
			// those orders.
			TradeExecution.TradeExecution engine = new TradeExecution.TradeExecution(new Final.Logger("TE", "TE", "TE"), "", false);
			engine.Account = "T8";
			engine.Symbol = "NQM26";
			// Null here goes with a successful load: the position of 2 comes from the broker, and
			// slot 0's OCO id comes from the stop.
			Assert.Null(engine.LoadExistingOrders());
			Assert.Equal(2, engine.GetPosition());
			Assert.Equal("OCO0_NQM26_55", engine.GetOCOId(0));
		}

		[Fact]
		public void CancelOrderCancelsTheWorkingEntry()
		{
			int id = Direct("T4", "NQB");
			TradeExecution.Client.SetLastPrice("NQB", 100);
			Assert.Equal(0, entry.EntryLimit(id, "Short", -1, 105, 1));
			Assert.Equal(0, entry.ExecuteOrder(id));
			// Cancelled before 105 trades, so the later rise to 106 leaves no position.
			Assert.Equal(0, entry.CancelOrder(id));
			Assert.Equal("Cancelled", Status("T4", "ORD"));
			TradeExecution.Client.SetLastPrice("NQB", 106);
			Assert.Equal(0, platform.MarketPosition("NQB", "T4"));
		}

		[Fact]
		public void RiskPercentAndMoneyKeepInStep()
		{
			using (RiskAsk form = new RiskAsk(20000, 2, "$", EOrderType.LMT))
			{
				NumericUpDown pct = (NumericUpDown)Get(form, "riskPCT");
				NumericUpDown money = (NumericUpDown)Get(form, "RiskUSD");
				// 2 % of 20000 = 400.
				Assert.Equal(400m, money.Value);

				money.Value = 500;
				Call(form, "RiskUSD_Validated", form, EventArgs.Empty);
				// 500 / 20000 = 2.5 %.
				Assert.Equal(2.5m, pct.Value);
				// A risk above the balance shows as the percentage's maximum of 100.
				money.Value = 30000;
				Call(form, "RiskUSD_Validated", form, EventArgs.Empty);
				// 30000 / 20000 would be 150 %, but the percentage shows its maximum of 100.
				Assert.Equal(100m, pct.Value);

				pct.Value = 1;
				Call(form, "riskPCT_Validated", form, EventArgs.Empty);
				// 1 % of 20000 = 200.
				Assert.Equal(200m, money.Value);
				Assert.Equal(EOrderType.LMT, form.GetOrderType());
			}
		}

		/// <summary>
		/// AldaVik on a 10000 account at 1 % risk, by default for a stock (not in Instruments.csv: point value 1).
		/// Its first bar by name is refused; the same bar then runs behind the licence check.
		/// </summary>
		AldaVik AldaVikBehindLicence(out int id, string symbol = "XYZ")
		{
			id = entry.CreateIndicator("AldaVik");
			Assert.Equal(0, entry.SetPropertyDouble(id, "AccountSize", 10000));
			Assert.Equal(0, entry.Setup(id, symbol, 0.01, 1, "Day", 1));
			AldaVik a = (AldaVik)((IDictionary)Get(typeof(IndicatorsEntry), "IndicatorList"))[id];
			// Bar index 0 on the named path is refused, and PlotObject stays null; calling
			// OnLicensedBarUpdate directly then runs that bar's licensed work.
			Assert.Equal(0, entry.Bar(id, 0, new DateTime(2026, 3, 2), 50, 50, 50, 50, 100, 1));
			Assert.Null(a.PlotObject);
			a.OnLicensedBarUpdate();
			return a;
		}

		void Clicks(int id, params double[] prices)
		{
			Assert.Equal(0, entry.ClearMouseClicks(id));
			foreach (double p in prices)
				Assert.Equal(0, entry.SetMouseClick(id, 0, p));
		}

		[Fact]
		public void AldaVikSizesThePositionFromTheClicks()
		{
			int id;
			AldaVik a = AldaVikBehindLicence(out id);
			// Entry 50, stop 49, target 53: 1 % of 10000 over a risk of 1 a share.
			Clicks(id, 50, 49, 53);
			// 1 % of 10000 = 100 at risk; 100 / (50 - 49) = 100 shares.
			Assert.Equal(100, (int)Get(a, "contractsT1"));
			object text = ((IDictionary)Get(a.PlotObject, "ObjectsByTag"))["TEXT_LINE:entry"];
			Assert.StartsWith("Long 100 Contract", (string)Get(text, "Text"));

			// A stop twice as far halves the size.
			Clicks(id, 50, 48, 53);
			// 100 / (50 - 48) = 50.
			Assert.Equal(50, (int)Get(a, "contractsT1"));
		}

		[Fact]
		public void AldaVikTradesAFutureNamedByMonthAndYear()
		{
			int id;
			AldaVik a = AldaVikBehindLicence(out id, "ES 09-25");
			// ES is in Instruments.csv; "09-25" is September 2025.
			Assert.Equal("202509", ((Contract)Get(a, "contract")).Expiry);
		}

		[Fact]
		public void AldaVikEntryFillPlacesOcoPairAndTheTargetCancelsTheStop()
		{
			int id;
			AldaVik a = AldaVikBehindLicence(out id);
			// The gateway is reached through AldaVik's static ibAccount field.
			IBClient gateway = (IBClient)Get(Get(typeof(AldaVik), "ibAccount"), "IbClient");
			Assert.True(gateway.Connected);
			Dictionary<int, Calrivio.Ats.IBNet.OrderStatus> orders = new Dictionary<int, Calrivio.Ats.IBNet.OrderStatus>();
			// Status events can arrive on another thread, hence the lock; the dictionary keeps
			// only the latest status of each order id.
			gateway.OrderStatus += (s, e) => { lock (orders) orders[e.OrderId] = e.Status; };
			Func<Calrivio.Ats.IBNet.OrderStatus, int> count = st => { lock (orders) return orders.Values.Count(v => v == st); };

			Clicks(id, 50, 49, 53);
			Assert.Equal(0, entry.ButtonOp(id, "TradePosition"));
			// Only the entry order is submitted at first.
			WaitFor(() => count(Calrivio.Ats.IBNet.OrderStatus.Submitted) == 1);

			// The buy stop entry at 50 fills; its fill places the target and the stop, one OCA group.
			Contract contract = (Contract)Get(a, "contract");
			gateway.SetLastPrice(contract, 50.10m);
			// 50.10 is past the buy stop at 50, so the entry is filled; the target and the stop
			// then count as the two submitted orders.
			WaitFor(() => count(Calrivio.Ats.IBNet.OrderStatus.Submitted) == 2 && count(Calrivio.Ats.IBNet.OrderStatus.Filled) == 1);

			gateway.SetLastPrice(contract, 53m);
			// The target at 53 fills, so the filled count is 2 (entry and target) and the stop is
			// the one cancelled order.
			WaitFor(() => count(Calrivio.Ats.IBNet.OrderStatus.Filled) == 2 && count(Calrivio.Ats.IBNet.OrderStatus.Cancelled) == 1);
		}
	}
}
