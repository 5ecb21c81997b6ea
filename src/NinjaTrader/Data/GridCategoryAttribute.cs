/*
 * A property-only category attribute that hands its base null and never matches another attribute.
 */
using System;

namespace NinjaTrader.Data
{
	/// <summary>
	/// Property grid category attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class GridCategoryAttribute : 
        System.ComponentModel.CategoryAttribute
	{
		public GridCategoryAttribute(string category) : base(null) {;}
		/// <summary>
		/// Returns false for every attribute passed in.
		/// </summary>
		internal static bool MatchesAttribute(Attribute a) { return false; }
	}
}
