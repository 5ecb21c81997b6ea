#region Using declarations
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
#endregion

namespace NinjaTrader.Gui.Design
{
    /// <summary>
    /// Pen type editor.
    /// </summary>
    /// <remarks>
    /// This class can be used to add a pen selection user interface to a
    /// Indicator or Strategy property.
    /// </remarks>
    public class PenEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
                return true;

        }

        public override void PaintValue(PaintValueEventArgs e)
        {
                // Rebuilds the pen at width 2 with the same colour and dash style, so the preview
                // line is visible even when the stored pen is thin.
                Pen pen = new Pen(((Pen)e.Value).Color, 2);
                pen.DashStyle = ((Pen)e.Value).DashStyle;
                // Draws a horizontal line one pixel below the vertical middle of the preview box.
                e.Graphics.DrawLine(pen,e.Bounds.X,e.Bounds.Y + (e.Bounds.Height / 2) + 1,e.Bounds.Right,
                                     e.Bounds.Y + (e.Bounds.Height / 2) + 1);

        }


    }
}
