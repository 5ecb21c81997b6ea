using System;

namespace Calrivio.Ats.IBNet
{
	/// <summary>
	/// Details of a contract carried by the contract-details events; no member is read here.
	/// </summary>
	[Serializable]
	public class ContractDetails
	{
	}
}
