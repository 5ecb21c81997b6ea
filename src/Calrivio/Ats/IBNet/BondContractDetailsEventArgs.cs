/*
 * Carries one contract details result, with the request id it answers, as event data. Both values
 * are fixed at construction and read back through get-only properties.
 */
using System;

namespace Calrivio.Ats.IBNet
{
	/// <summary>
	/// Summary description for BondContractDetailsEventArgs.
	/// </summary>
	[Serializable]
	public class BondContractDetailsEventArgs : EventArgs
	{
		private readonly ContractDetails contractDetails;
		private readonly int requestId;
		
		public BondContractDetailsEventArgs (int requestId, ContractDetails contractDetails)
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
