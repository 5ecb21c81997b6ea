/*
 * An empty Windows Forms window with no controls and an empty constructor.
 */
namespace DemoForms
{
    using System.Windows.Forms;

    internal class BlankForm : Form
    {
        public BlankForm()
        {
        }
    }
}
