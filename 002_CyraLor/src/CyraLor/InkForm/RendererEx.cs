using System.Drawing;
using Microsoft.Ink;

namespace CyraLor.InkForm
{
  /// <summary>
  /// Drawing helpers over the ink's strokes.
  /// </summary>
  public static class RendererEx
  {
    /// <summary>
    /// Writes each stroke's id at the stroke's first point.
    /// </summary>
    public static void DrawStrokeIds(Graphics g, Font font, Ink ink)
    {
      foreach (Stroke stroke in ink.Strokes)
      {
        Point[] points = stroke.GetPoints();
        if (points.Length > 0)
        {
          g.DrawString(stroke.Id.ToString(), font, Brushes.Red, points[0]);
        }
      }
    }
  }
}
