using System;

namespace Calrivio.Ats.IBNet
{
	/// <summary>
	/// An order sent to the broker: side, type, size, prices and its one-cancels-all group.
	/// </summary>
	[Serializable]
	public class Order
	{
		private ActionSide action;
		private bool outsideRth;
		private decimal limitPrice;
		private decimal auxPrice;
		private OrderType orderType;
		private int totalQuantity;
		private string ocaGroup;

		public Order()
		{
		}

		public ActionSide Action
		{
			get { return action; }
			set { action = value; }
		}

		public bool OutsideRth
		{
			get { return outsideRth; }
			set { outsideRth = value; }
		}

		/// <summary>
		/// Limit price of LMT and STP LMT orders.
		/// </summary>
		public decimal LimitPrice
		{
			get { return limitPrice; }
			set { limitPrice = value; }
		}

		/// <summary>
		/// Trigger price of STP and STP LMT orders.
		/// </summary>
		public decimal AuxPrice
		{
			get { return auxPrice; }
			set { auxPrice = value; }
		}

		public OrderType OrderType
		{
			get { return orderType; }
			set { orderType = value; }
		}

		public int TotalQuantity
		{
			get { return totalQuantity; }
			set { totalQuantity = value; }
		}

		public string OcaGroup
		{
			get { return ocaGroup; }
			set { ocaGroup = value; }
		}
	}
}
