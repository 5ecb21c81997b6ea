using System;
using System.ComponentModel;

namespace NinjaTrader.Gui.Design
{
	/// <summary>
	/// Specifies the display name of a class or property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public sealed class DisplayNameAttribute : System.Attribute
	{
		private string _displayName;
		
		/// <summary>
		/// DisplayNameAttribute constructor.
		/// </summary>
		/// <param name="displayName"></param>
		public DisplayNameAttribute(string displayName)
		{
			// Stored as given, null included; Name can replace it later.
			_displayName = displayName;
		}
		
		/// <summary>
		/// Used to specify the property display name.
		/// </summary>
		public string Name
		{
			get { return _displayName; }
			set { _displayName = value; }
		}
	}
}
