/*
 * Names the two directions a ruler can run: horizontal or vertical.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DalmeRio.Common;

namespace DalmeRio.UI.Controls
{
    public enum RulerOrientation
    {
        Horizontal,
        Vertical
    }
}
