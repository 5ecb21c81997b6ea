/*
 * Event data that holds the managed accounts list as a single string, set once and read through
 * AccountsList.
 */
using System;

namespace Calrivio.Ats.IBNet
{
	[Serializable]
	public class ManagedAccountsEventArgs : EventArgs
	{
		private readonly string accountsList;
		
		/// <param name="accountsList"></param>
		public ManagedAccountsEventArgs (string accountsList)
		{
			this.accountsList = accountsList;
		}
		
		public string AccountsList
		{
			get
			{
				return accountsList;
			}
		}
	}
}
