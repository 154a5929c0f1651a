/*
 * Exercises ConvertToPdfExt the way the shell does: Initialize with the selected paths, then
 * QueryContextMenu, which gives null when the menu is not to be shown. Images are written as real
 * PNG files in a folder made for each test and deleted by Dispose. The PDF produced is read back
 * with iTextSharp's PdfReader.
 */
using ConvertToPdfExtension;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Security.Tests.ConvertToPdfExtension
{
    /// <summary>
    /// The context menu as Explorer drives it through the SharpShell stand-in: which selections show
    /// it, and what "Convert to PDF" writes.
    /// </summary>
    public class ConvertToPdfExtTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "c2pdf-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        string Png(string name, int width, int height)
        {
            string path = Path.Combine(dir, name);
            using (var bmp = new Bitmap(width, height))
                bmp.Save(path, ImageFormat.Png);
            return path;
        }

        static ContextMenuStrip Menu(params string[] paths)
        {
            var ext = new ConvertToPdfExt();
            ext.Initialize(paths);
            return ext.QueryContextMenu();
        }

        [Fact]
        public void MenuShowsOnlyWhenEverySelectedFileIsAnImage()
        {
            // Upper-case and ".jpeg" extensions must count as images too.
            Assert.NotNull(Menu("/x/a.png", "/x/b.JPG", "/x/c.jpeg"));
            Assert.Null(Menu("/x/a.png", "/x/notes.txt"));
        }

        [Fact]
        public void ConvertWritesOnePageOfTheImageSizeAndNamesASecondRunCopy()
        {
            string png = Png("photo.png", 80, 60);
            var item = ((ToolStripMenuItem)Menu(png).Items[0]).DropDownItems.Cast<ToolStripMenuItem>().First(i => i.Text == "Convert to PDF");

            // Every 200 ms the timer closes all open forms, so no window the click opens can keep
            // PerformClick from returning.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
            timer.Start();
            item.PerformClick();
            // The second click finds photo.pdf already there, so it has to write "photo -
            // Copy.pdf".
            item.PerformClick();
            timer.Stop();

            var reader = new iTextSharp.text.pdf.PdfReader(Path.Combine(dir, "photo.pdf"));
            Assert.Equal(1, reader.NumberOfPages);
            // An 80 by 60 pixel image must give a page of 80 by 60 units.
            Assert.Equal(80f, reader.GetPageSize(1).Width);
            Assert.Equal(60f, reader.GetPageSize(1).Height);
            Assert.True(File.Exists(Path.Combine(dir, "photo - Copy.pdf")));
        }
    }
}
