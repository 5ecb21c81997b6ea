using System;
using System.ComponentModel;
using System.Reflection;

namespace Calrivio.Ats.IBNet
{
	/// <summary>
	/// Turns an enum value into the text of its Description attribute.
	/// </summary>
	public static class EnumDescConverter
	{
		/// <summary>
		/// A value without a Description attribute gives its name.
		/// </summary>
		public static string GetEnumDescription(Enum value)
		{
			FieldInfo fi = value.GetType().GetField(value.ToString());
			if (fi != null)
			{
				DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (attributes.Length > 0)
					return attributes[0].Description;
			}
			return value.ToString();
		}
	}
}
