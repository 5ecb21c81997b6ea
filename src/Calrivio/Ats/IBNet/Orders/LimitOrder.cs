#region Using Directives

using System;

#endregion

namespace Calrivio.Ats.IBNet.Orders
{
	/// <summary>
	/// We define a Limit order.
	/// </summary>
	[Serializable]
	public class LimitOrder : Order
	{
		/// <summary>
		/// This adds no state of its own; everything comes from Order.
		/// </summary>
		public LimitOrder()
			:base()
		{

		}
	}
}
