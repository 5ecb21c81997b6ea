/*
 * Event data that pairs a ContractDetails result with the id of the request it answers. Both
 * values are set once in the constructor and exposed read-only.
 */
using System;

namespace Calrivio.Ats.IBNet
{
	[Serializable]
	public class ContractDetailsEventArgs : EventArgs
	{
		private readonly ContractDetails contractDetails;
		private readonly int requestId;
		
		/// <param name="requestId"></param>
		/// <param name="contractDetails"></param>
		public ContractDetailsEventArgs (int requestId, ContractDetails contractDetails)
		{
			this.requestId = requestId;
			this.contractDetails = contractDetails;
		}
		
		public ContractDetails ContractDetails
		{
			get
			{
				return contractDetails;
			}
		}
		
		public int RequestId
		{
			get
			{
				return requestId;
			}
		}
	}
}
