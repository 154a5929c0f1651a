/*
 * Stamps images and ink onto a blank 200 by 300 PDF page through PdfImageSlot. Results are checked
 * by rendering the page with pdftoppm and reading pixels, or by reading the ink annotation's
 * arrays with iTextSharp. Other tests drive the ink form through its private overlay and OK
 * handler by reflection, with a WinForms timer acting on the form that AcquireInk shows modally.
 * Together they fix how a left, top, width and height box maps to page coordinates, with and
 * without reverseCoordinates, and how strokes are scaled, centred and turned upright.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraLor;
using CyraLor.classes;
using CyraLor.slots;
using iTextSharp.text.pdf;
using Xunit;

namespace Security.Tests.CyraLor
{
    public class InkImageTests
    {
        // A blank 200 x 300 page.
        static byte[] BlankPdf()
        {
            var ms = new MemoryStream();
            var doc = new iTextSharp.text.Document(new iTextSharp.text.Rectangle(200, 300));
            PdfWriter.GetInstance(doc, ms);
            doc.Open();
            // iText needs some content to write a page, so a single space is added.
            doc.Add(new iTextSharp.text.Paragraph(" "));
            doc.Close();
            return ms.ToArray();
        }

        static byte[] Stamp(byte[] pdf, PDFImageProfileXML profile)
        {
            var output = new MemoryStream();
            Assert.Equal(ErrorNumbers.Success, new PdfImageSlot("in.pdf", "out.pdf", new MemoryStream(pdf), output, profile, false).Sign());
            return output.ToArray();
        }

        // The page rendered at 72 dpi by poppler: one pixel per PDF unit, y from the top.
        static Bitmap Render(byte[] pdf)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "p.pdf"), pdf);
            // -singlefile names the output page.png with no page number, and WaitForExit makes
            // sure it exists before it is read.
            Process.Start(new ProcessStartInfo("pdftoppm", "-png -r 72 -singlefile p.pdf page") { WorkingDirectory = dir, UseShellExecute = false }).WaitForExit();
            return new Bitmap(new MemoryStream(File.ReadAllBytes(Path.Combine(dir, "page.png"))));
        }

        [Theory]
        [InlineData(false, 30)]   // top is the box's bottom edge, from the page's bottom
        [InlineData(true, 220)]   // top is measured from the page's top: 300 - 30 - 50
        public void ImageIsStampedAtTheBox(bool reverse, int bottom)
        {
            var png = new MemoryStream();
            using (var red = new Bitmap(8, 8))
            {
                using (var g = Graphics.FromImage(red)) g.Clear(Color.Red);
                red.Save(png, ImageFormat.Png);
            }
            var profile = new PDFImageProfileXML { base64Image = Convert.ToBase64String(png.ToArray()), left = "20", top = "30", width = "40", height = "50", page = "1", reverseCoordinates = reverse };

            using (Bitmap page = Render(Stamp(BlankPdf(), profile)))
            {
                // Reverse off: bottom 30 gives y = 270, so red is at 245 and white at 275 and 215.
                // Reverse on: the box spans rows 30 to 80, so y = 80 and red is at 55.
                int y = 300 - bottom;   // the box's bottom edge in the picture
                // (40, y - 25) is the box's centre, since x runs 20..60; the next three points lie
                // 5 below, 5 above and 5 to the right of the box.
                Assert.Equal(Color.Red.ToArgb(), page.GetPixel(40, y - 25).ToArgb());
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(40, y + 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(40, y - 55).ToArgb());
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(65, y - 25).ToArgb());
            }
        }

        [Fact]
        public void InkPointsBecomeLinesAndAreCountedAsScribbles()
        {
            // One stroke as AcquireInk gives it: x,y pairs in page units.
            var profile = new PDFImageProfileXML { isInk = true, inkPoints = new[] { new float[] { 20, 150, 180, 150 } }, penColor = Color.Blue, page = "1" };
            byte[] once = Stamp(BlankPdf(), profile);
            byte[] twice = Stamp(once, profile);

            // Each stamp adds one scribble, so stamping the stamped file gives two.
            Assert.Equal(1, CryptoBouncy.GetNumOfScribbles(once));
            Assert.Equal(2, CryptoBouncy.GetNumOfScribbles(twice));
            using (Bitmap page = Render(once))
            {
                // Page y 150 is picture row 300 - 150 = 150, so the line's middle is blue and 10
                // rows higher is white.
                Color c = page.GetPixel(100, 150);
                Assert.True(c.B > 128 && c.R < 128, c.ToString());
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(100, 140).ToArgb());
            }
        }

        [Fact]
        public void AcquiredInkIsFittedUprightIntoTheBox()
        {
            CTLocalSettings.s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.BAMBOO_MOUSE;   // the pen pad
            var timer = new Timer { Interval = 100 };
            // AcquireInk shows the form modally, so the timer draws the stroke and confirms; it
            // stops at the first form found, so the stroke is drawn once.
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.OfType<global::CyraLor.InkForm.InkForm>().ToList())
                {
                    timer.Stop();
                    var overlay = (Microsoft.Ink.InkOverlay)typeof(global::CyraLor.InkForm.InkForm).GetField("m_InkOverlay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    overlay.Ink.CreateStroke(new[] { new Point(0, 400), new Point(400, 0), new Point(800, 400) });   // a "^"
                    typeof(global::CyraLor.InkForm.InkForm).GetMethod("OkButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                }
            };
            timer.Start();
            // The box: left 20, lower edge 100, 60 high, 100 wide.
            float[][] ink = PdfImageSlot.AcquireInk(20, 100, 60, 100);
            // The stroke is 800 by 400, so at that scale it is 60 by 30; centring gives x = 20 +
            // (100 - 60) / 2 = 40 and y = 100 + (60 - 30) / 2 = 115, and the tip at screen y 0
            // ends at the top, y 145.
            timer.Dispose();
            // Scaled by 60 / 800 and centred: x 40..100, y 115..145, the tip on top.
            Assert.Equal(new float[] { 40, 115, 70, 145, 100, 115 }, Assert.Single(ink));
        }

        [Fact]
        public void MouseOnThePadMakesOneStrokeOfItsPoints()
        {
            using (var form = new global::CyraLor.InkForm.InkForm())
            {
                var overlay = (Microsoft.Ink.InkOverlay)typeof(global::CyraLor.InkForm.InkForm).GetField("m_InkOverlay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Control pad = Control.FromHandle(overlay.Handle);
                Point[] points = { new Point(10, 20), new Point(30, 40), new Point(50, 20) };
                // A press, two moves and a release where the last move ended.
                string[] events = { "OnMouseDown", "OnMouseMove", "OnMouseMove", "OnMouseUp" };
                for (int i = 0; i < events.Length; i++)
                {
                    // Min(i, 2) makes the fourth event reuse the third point.
                    Point p = points[Math.Min(i, points.Length - 1)];
                    // The protected handlers are called directly on the overlay's control, as if
                    // the mouse acted on it.
                    typeof(Control).GetMethod(events[i], BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pad, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
                }
                // The release adds no point of its own, so the stroke holds exactly the three
                // points.
                Assert.Equal(points, Assert.Single(overlay.Ink.Strokes).GetPoints());
            }
        }

        [Fact]
        public void InkFormGivesItsStrokesAndTheyAreDrawnUprightInTheBox()
        {
            var form = new global::CyraLor.InkForm.InkForm();
            var overlay = (Microsoft.Ink.InkOverlay)typeof(global::CyraLor.InkForm.InkForm).GetField("m_InkOverlay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            // A "^" on the screen: y grows downward.
            overlay.Ink.CreateStroke(new[] { new Point(100, 400), new Point(300, 200), new Point(500, 400) });
            typeof(global::CyraLor.InkForm.InkForm).GetMethod("OkButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.NotNull(form.InkBitmap);

            // IsfImage, the saved ink, is passed as the profile's image with isInk set.
            var profile = new PDFImageProfileXML { isInk = true, base64Image = Convert.ToBase64String(form.IsfImage), left = "20", top = "100", width = "100", height = "50", page = "1" };
            // The first stroke of the first annotation on page 1.
            PdfArray inkList = new PdfReader(Stamp(BlankPdf(), profile)).GetPageN(1).GetAsArray(PdfName.Annots).GetAsDict(0).GetAsArray(PdfName.Inklist).GetAsArray(0);
            // Scaled by 50 / 200 into the box 20,100 - 120,150, still a "^".
            float[] expected = { 20, 100, 70, 150, 120, 100 };
            // The stroke is 400 by 200, so a scale of 50 / 200 fills the 100 by 50 box: x 100,
            // 300, 500 become 20, 70, 120, and screen y 400, 200 become page y 100, 150.
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], inkList.GetAsNumber(i).FloatValue);
        }

        [Fact]
        public void InkIsStampedInABoxWithFractionalValues()
        {
            var ink = new Microsoft.Ink.Ink();
            ink.CreateStroke(new[] { new Point(0, 200), new Point(200, 0) });
            // 20.5 and 50.5 are turned into strings in the current culture.
            var profile = new PDFImageProfileXML { isInk = true, base64Image = Convert.ToBase64String(ink.Save()), left = 20.5.ToString(), top = "100", width = "100", height = 50.5.ToString(), page = "1" };
            PdfArray rect = new PdfReader(Stamp(BlankPdf(), profile)).GetPageN(1).GetAsArray(PdfName.Annots).GetAsDict(0).GetAsArray(PdfName.Rect);
            // Rect is left, bottom, left + width, bottom + height: 20.5, 100, 20.5 + 100, 100 +
            // 50.5.
            Assert.Equal(new[] { 20.5f, 100, 120.5f, 150.5f }, Enumerable.Range(0, 4).Select(i => rect.GetAsNumber(i).FloatValue));
        }
    }
}
