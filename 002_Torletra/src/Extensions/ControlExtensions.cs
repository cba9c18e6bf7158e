/*
 * Returns every descendant of a control, recursively: all nested descendants come first, then the
 * direct children. The control itself is left out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Torletra.Extensions
{
  public static class ControlExtensions
  {
    public static IEnumerable<Control> FlattenChildren(this Control control)
    {
      var controls = control.Controls.Cast<Control>();
      return controls.SelectMany(FlattenChildren).Concat(controls);
    }
  }
}
