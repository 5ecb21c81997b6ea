/*
 * Declares a UITypeEditor subclass that adds nothing, keeping the base editor's default behaviour.
 */
using System.Drawing.Design;

namespace NinjaTrader.Gui.Design
{
	public class ListEditor : UITypeEditor
	{
		public ListEditor()
		{
		}
	}
}
