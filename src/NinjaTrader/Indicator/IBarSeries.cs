/*
 * Declares what a host bar series offers to code that runs on it: price, time and moving-average
 * reads, price rounding and formatting, report entries, alerts, bar coloring, and drawing or
 * removing lines, rectangles, texts and signals on the chart.
 */
using System;
using System.Drawing;

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The host MTPImpl runs on (MTP, MTPInternal). Price offsets are "-1 = current bar".
	/// </summary>
	public interface IBarSeries
	{
		/// <summary>
		/// The four price getters take iVal in the offset convention noted above, while GetTime and
		/// GetSMA take a parameter named barsAgo instead.
		/// </summary>
		double GetLow(int iVal);
		double GetHigh(int iVal);
		double GetClose(int iVal);
		double GetOpen(int iVal);
		DateTime GetTime(int barsAgo);
		double GetSMA(int length, int barsAgo);
		double RoundPrice(double price);
		string FormatPrice(double price);
		string GetSymbol();
		string GetInterval();
		void HtmlReportAdd(string key, string msg);
		void HtmlReportClear();
		void Alert_playSound(string strFileName);
		void Alert_addToList(string strSymbol, string strMsg, Color clr1, Color clr2);
		void SetPriceBarColor(Color clr);
		/// <summary>
		/// Each drawing call takes a string tag or id, and each Remove call takes only a string.
		/// </summary>
		void DrawLineText(string textID, int fromBarNo, int toBarNo, double price, string str);
		void RemoveLineText(string textID);
		void DrawRectangle(int x1, double y1, int x2, double y2, Color color, int linethickness, string tag);
		void RemoveRectangle(string textID);
		void DrawLine(int barIndex1, double eprice, int barIndex2, double dprice, int iPS_SOLID, int width, Color clr, string Ctag);
		void DrawText(int barIndex, double dprice, string strB, Color clr1, object oNull, int iButtonVal, string strFontName, int iFontSize, string Btag);
		void RemoveLine(string str);
		void RemoveText(string str);
		void DrawSignal(int barIndex, double dprice, string name, bool longSignal, string tag, SetupStatus status, bool filled);
	}
}
