using System;

namespace NinjaTrader.Gui.Design
{
	/// <summary>
	/// Marks a class or property as visualization only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public sealed class VisualizationOnlyAttribute : System.Attribute
	{
		/// <summary>
		/// A marker only; it carries no data.
		/// </summary>
		public VisualizationOnlyAttribute() {}	
	}
}
