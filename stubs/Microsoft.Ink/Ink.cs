// Stand-in for the Tablet PC ink SDK (Microsoft.Ink.dll, a device's SDK that no registry serves).
// Only the members CyraLor calls. Ink keeps the strokes it is given (as x,y points), saves and loads
// them in this stand-in's own format, and measures them, so the callers' own maths runs. With no
// tablet, InkOverlay collects the mouse on the control of its handle: while Enabled in Ink mode, a
// press, moves and release make one stroke of those points (the control's pixels; the real library
// keeps HIMETRIC units, but no caller converts) and the ink is drawn on the control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Ink
{
    public enum BoundingBoxMode { Default, CurveFit, PointsOnly, NoCurveFit, Union }
    public enum PersistenceFormat { InkSerializedFormat, Base64InkSerializedFormat, Gif, Base64Gif }
    public enum CompressionMode { Default, Maximum, NoCompression }
    public enum InkOverlayEditingMode { Ink, Delete, Select }

    public class Stroke
    {
        internal Point[] points;
        public int Id { get; internal set; }

        internal Stroke(Point[] pts, int id) { points = pts; Id = id; }

        public Point[] GetPoints() { return (Point[])points.Clone(); }

        /// <summary>The points as x,y pairs.</summary>
        public int[] GetPacketData()
        {
            return points.SelectMany(p => new[] { p.X, p.Y }).ToArray();
        }
    }

    public class Strokes : IEnumerable<Stroke>
    {
        private readonly List<Stroke> list;
        internal Strokes(List<Stroke> l) { list = l; }

        public int Count => list.Count;
        public Stroke this[int index] => list[index];
        public void RemoveAt(int index) { list.RemoveAt(index); }

        public void Transform(Matrix m)
        {
            foreach (Stroke s in list)
            {
                PointF[] f = s.points.Select(p => new PointF(p.X, p.Y)).ToArray();
                m.TransformPoints(f);
                s.points = f.Select(p => Point.Round(p)).ToArray();
            }
        }

        /// <summary>
        /// The mode is ignored and pen width is not counted; Microsoft.Ink honours the mode, and
        /// its Default box includes the pen width. Here the box spans only the points' extremes, so
        /// a single point gives width and height 0.
        /// </summary>
        public Rectangle GetBoundingBox(BoundingBoxMode mode = BoundingBoxMode.Default)
        {
            Point[] all = list.SelectMany(s => s.points).ToArray();
            if (all.Length == 0)
                return Rectangle.Empty;
            int l = all.Min(p => p.X), t = all.Min(p => p.Y);
            return Rectangle.FromLTRB(l, t, all.Max(p => p.X), all.Max(p => p.Y));
        }

        public IEnumerator<Stroke> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class Ink
    {
        private const string Magic = "INKSTUB1";
        private readonly List<Stroke> strokes = new List<Stroke>();
        private int nextId = 1;

        /// <summary>
        /// Wraps the live list, so RemoveAt on the result deletes the stroke from this Ink. In
        /// Microsoft.Ink, removing a stroke from a Strokes collection leaves it in the Ink.
        /// </summary>
        public Strokes Strokes => new Strokes(strokes);

        public Stroke CreateStroke(Point[] points)
        {
            Stroke s = new Stroke((Point[])points.Clone(), nextId++);
            strokes.Add(s);
            return s;
        }

        public void DeleteStrokes() { strokes.Clear(); }

        public Rectangle GetBoundingBox() { return Strokes.GetBoundingBox(); }
        public Rectangle GetBoundingBox(BoundingBoxMode mode) { return Strokes.GetBoundingBox(mode); }

        /// <summary>Own format: a magic string, the stroke count, then each stroke's point count and x,y pairs.</summary>
        public byte[] Save()
        {
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                w.Write(Magic);
                w.Write(strokes.Count);
                foreach (Stroke s in strokes)
                {
                    w.Write(s.points.Length);
                    foreach (Point p in s.points) { w.Write(p.X); w.Write(p.Y); }
                }
            }
            return ms.ToArray();
        }

        /// <summary>Gif draws the strokes black on white over their bounding box.</summary>
        public byte[] Save(PersistenceFormat format, CompressionMode compression = CompressionMode.Default)
        {
            if (format == PersistenceFormat.InkSerializedFormat)
                return Save();
            // Base64InkSerializedFormat and Base64Gif throw here, while Microsoft.Ink produces
            // both.
            if (format != PersistenceFormat.Gif)
                throw new NotSupportedException(format.ToString());
            Rectangle r = GetBoundingBox();
            using (Bitmap bmp = new Bitmap(Math.Max(1, r.Width + 1), Math.Max(1, r.Height + 1)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.TranslateTransform(-r.Left, -r.Top);
                    foreach (Stroke s in strokes.Where(x => x.points.Length > 1))
                        g.DrawLines(Pens.Black, s.points);
                }
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Gif);
                return ms.ToArray();
            }
        }

        public void Load(byte[] data)
        {
            strokes.Clear();
            using (BinaryReader r = new BinaryReader(new MemoryStream(data)))
            {
                if (r.ReadString() != Magic)
                    throw new ArgumentException("Not ink data of this format");
                int count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    Point[] pts = new Point[r.ReadInt32()];
                    for (int j = 0; j < pts.Length; j++)
                        pts[j] = new Point(r.ReadInt32(), r.ReadInt32());
                    CreateStroke(pts);
                }
            }
        }
    }

    public class InkCollectorStrokeEventArgs : EventArgs
    {
        public Stroke Stroke { get; }
        public InkCollectorStrokeEventArgs(Stroke stroke) { Stroke = stroke; }
    }

    public class InkCollectorNewPacketsEventArgs : EventArgs
    {
        public Stroke Stroke { get; }
        public InkCollectorNewPacketsEventArgs(Stroke stroke) { Stroke = stroke; }
    }

    public delegate void InkCollectorStrokeEventHandler(object sender, InkCollectorStrokeEventArgs e);
    public delegate void InkCollectorNewPacketsEventHandler(object sender, InkCollectorNewPacketsEventArgs e);
    public delegate void InkOverlayPaintedEventHandler(object sender, PaintEventArgs e);

    /// <summary>Attached to a window by its handle; collects the mouse on that window's control.</summary>
    public class InkOverlay : IDisposable
    {
        private readonly Control control;
        private Stroke current;

        public IntPtr Handle { get; }
        public Ink Ink { get; set; } = new Ink();
        public bool Enabled { get; set; }
        public InkOverlayEditingMode EditingMode { get; set; }

        public event InkCollectorStrokeEventHandler Stroke;
        public event InkCollectorNewPacketsEventHandler NewPackets;
        public event InkOverlayPaintedEventHandler Painted;

        public InkOverlay(IntPtr handle)
        {
            Handle = handle;
            control = Control.FromHandle(handle);
            // A handle that is not a WinForms control of this process leaves the overlay inert,
            // with no strokes and no painting; Microsoft.Ink attaches to any window handle.
            if (control == null)
                return;
            control.MouseDown += OnMouseDown;
            control.MouseMove += OnMouseMove;
            control.MouseUp += OnMouseUp;
            control.Paint += OnPaint;
        }

        private static Pen InkPen() { return new Pen(Color.Black, 2); }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!Enabled || EditingMode != InkOverlayEditingMode.Ink || e.Button != MouseButtons.Left)
                return;
            current = Ink.CreateStroke(new[] { e.Location });
            NewPackets?.Invoke(this, new InkCollectorNewPacketsEventArgs(current));
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (current == null || e.Location == current.points[current.points.Length - 1])
                return;
            Point last = current.points[current.points.Length - 1];
            current.points = current.points.Concat(new[] { e.Location }).ToArray();
            using (Graphics g = control.CreateGraphics())
            using (Pen pen = InkPen())
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawLine(pen, last, e.Location);
            }
            NewPackets?.Invoke(this, new InkCollectorNewPacketsEventArgs(current));
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (current == null)
                return;
            OnMouseMove(sender, e);
            Stroke s = current;
            current = null;
            Stroke?.Invoke(this, new InkCollectorStrokeEventArgs(s));
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = InkPen())
                foreach (Stroke s in Ink.Strokes)
                {
                    if (s.points.Length > 1)
                        e.Graphics.DrawLines(pen, s.points);
                    else
                        e.Graphics.FillEllipse(Brushes.Black, s.points[0].X - 1, s.points[0].Y - 1, 2, 2);
                }
            Painted?.Invoke(this, e);
        }

        public void Dispose()
        {
            Enabled = false;
            current = null;
            if (control == null)
                return;
            control.MouseDown -= OnMouseDown;
            control.MouseMove -= OnMouseMove;
            control.MouseUp -= OnMouseUp;
            control.Paint -= OnPaint;
        }
    }
}
