/*
 * Lists a font's sub-properties for a property grid. Each descriptor from the base FontConverter
 * is wrapped in a DynamicPropertyDescriptor, so the two GDI-related properties get fixed labels
 * and the others keep their own name or DisplayName attribute.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Design;
using System.Drawing.Design;

namespace FontConversion
{
	internal class FontDescriptorConverter : FontConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection retValue;
			retValue = new PropertyDescriptorCollection(null);

			foreach (PropertyDescriptor property in base.GetProperties(context, value, attributes))
			{
				// Names match exactly and case-sensitively. Unmatched properties are still
				// wrapped, in the order the base converter returns them.
				if (property.Name == "GdiCharSet")
					retValue.Add(new NinjaTrader.Gui.Design.DynamicPropertyDescriptor(property, "GDI character set"));
				else if (property.Name == "GdiVerticalFont")
					retValue.Add(new NinjaTrader.Gui.Design.DynamicPropertyDescriptor(property, "GDI vertical set"));		
				else
					retValue.Add(new NinjaTrader.Gui.Design.DynamicPropertyDescriptor(property));
			}

			return retValue;
		}
	}
}
