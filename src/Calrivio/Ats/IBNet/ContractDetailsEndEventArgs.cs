/*
 * Event arguments that carry only a request id, set once in the constructor and read-only
 * afterwards.
 */
using System;

namespace Calrivio.Ats.IBNet
{
	[Serializable]
	public class ContractDetailsEndEventArgs : EventArgs
	{
		private readonly int requestId;

		public ContractDetailsEndEventArgs(int requestId)
		{
			this.requestId = requestId;
		}

		public int RequestId
		{
			get { return requestId; }
		}
	}
}
