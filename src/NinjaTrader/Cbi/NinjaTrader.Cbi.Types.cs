using System;

namespace NinjaTrader.Cbi
{
	public delegate void CollectionEventHandler(object sender, CollectionEventArgs e);

	public enum Priority
	{
		Medium,
		High
	}

	public enum LogLevel
	{
		Error
	}

	public enum InstrumentType
	{
		Stock,
		Future,
		Index,
		Option,
		Currency
	}

	public enum ErrorCode
	{
		NoError
	}

	public enum Operation
	{
		Update
	}

	/// <summary>
	/// The platform's licence identity: the machine id that Init sets for the platform.
	/// </summary>
	public static class License
	{
		public static string MachineId = string.Empty;
	}
}
