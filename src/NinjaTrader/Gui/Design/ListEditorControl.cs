/*
 * An empty user control whose static and instance constructors have no body, so it adds nothing to
 * UserControl.
 */
namespace NinjaTrader.Gui.Design
{
    using DemoForms;
    using NinjaTrader.Cbi;
    using NinjaTrader.Gui;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Windows.Forms;

    public class ListEditorControl : UserControl
    {
        static ListEditorControl()
        {
        }

        public ListEditorControl()
        {
        }
    }
}
