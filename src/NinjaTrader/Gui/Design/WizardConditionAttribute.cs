#region Using declarations
using System;
using NinjaTrader.MarketAnalyzer;
#endregion
namespace NinjaTrader.Gui.Design
{
	/// <summary>
	/// Allowed only on methods and properties, and only once on each.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public sealed class WizardConditionAttribute : Attribute
	{
        /// <summary>
        /// The name of the category you would like this filter to be placed in
        /// </summary>
        public string Category
        {
            // Always returns null: neither the setter nor the constructor stores the category.
            get { return null; }
            set { }
        }

        /// <summary>
        /// Attribute empty constructor
        /// </summary>
		public WizardConditionAttribute(string category)
		{
			
		}
	}
}
