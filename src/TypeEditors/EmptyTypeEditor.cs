/*
 * Declares an internal UITypeEditor subclass that adds nothing, keeping the base editor's default
 * behaviour.
 */
using System.Drawing.Design;

namespace TypeEditors
{
	internal class EmptyTypeEditor : UITypeEditor
	{
		public EmptyTypeEditor()
		{
		}
	}
}
