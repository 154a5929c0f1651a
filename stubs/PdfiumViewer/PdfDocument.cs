// Stand-in for the PdfiumViewer renderer (a PDF renderer). Only the members CyraLor calls:
// PdfDocument.Load and Render. Pages are measured with iTextSharp; Render gives a blank white page
// of the page's size at the asked resolution, with a thin grey frame, and draws no page content.
using System;
using System.Drawing;
using iTextSharp.text.pdf;

namespace PdfiumViewer
{
    public class PdfDocument : IDisposable
    {
        private PdfReader reader;

        private PdfDocument(PdfReader r) { reader = r; }

        public static PdfDocument Load(string path)
        {
            return new PdfDocument(new PdfReader(System.IO.File.ReadAllBytes(path)));
        }

        public int PageCount => reader.NumberOfPages;

        /// <summary>page is zero-based; dpi 72 gives one pixel per PDF unit.</summary>
        public Image Render(int page, float dpiX, float dpiY, bool forPrinting)
        {
            iTextSharp.text.Rectangle size = reader.GetPageSizeWithRotation(page + 1);
            Bitmap bmp = new Bitmap(Math.Max(1, (int)Math.Round(size.Width * dpiX / 72)), Math.Max(1, (int)Math.Round(size.Height * dpiY / 72)));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawRectangle(Pens.Gray, 0, 0, bmp.Width - 1, bmp.Height - 1);
            }
            return bmp;
        }

        public void Dispose()
        {
            reader?.Close();
            reader = null;
        }
    }
}
