using System;

namespace Calrivio.Ats.IBNet
{
	/// <summary>
	/// execDetails EventArgs
	/// </summary>
	[Serializable]
	public class ExecDetailsEventArgs : EventArgs
	{
		/// <summary>
		/// All four values are set once in the constructor and only read through getters
		/// afterwards.
		/// </summary>
		private readonly Contract _contract;
		private readonly Execution _execution;
		private readonly int _oderId;
		private readonly int _requestId;

		/// <summary>
		/// Constructor for ExecDetailsEventArgs
		/// </summary>
		/// <param name="requestId"></param>
		/// <param name="orderId"></param>
		/// <param name="contract"></param>
		/// <param name="execution"></param>
		public ExecDetailsEventArgs( int requestId, int orderId, Contract contract, Execution execution )
		{
			this._requestId = requestId;
			this._oderId = orderId;
			this._execution = execution;
			this._contract = contract;
		}

		/// <summary>
		/// OrderId
		/// </summary>
		public int OrderId
		{
			get{ return this._oderId; }
		}

		/// <summary>
		/// RequestId
		/// </summary>
		public int RequestId
		{
			get{ return this._requestId; }
		}

		/// <summary>
		/// Contract
		/// </summary>
		public Contract Contract
		{
			get{ return this._contract; }
		}

		/// <summary>
		/// Execution
		/// </summary>
		public Execution Execution
		{
			get{ return this._execution; }
		}
	}
}
