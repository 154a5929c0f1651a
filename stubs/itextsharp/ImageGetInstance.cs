// Stand-in for Image.GetInstance(System.Drawing.Image, color) of iTextSharp 4/5, which the served
// iTextSharp.LGPLv2.Core lacks: the picture is drawn over the given colour (it replaces transparent
// pixels) when one is given, and handed to the package as PNG bytes.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace iTextSharp.text
{
    public static class ImageFromDrawing
    {
        extension(Image)
        {
            public static Image GetInstance(System.Drawing.Image image, BaseColor color)
            {
                using (Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb))
                using (MemoryStream png = new MemoryStream())
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        if (color != null)
                            g.Clear(System.Drawing.Color.FromArgb(color.ToArgb()));
                        g.DrawImage(image, 0, 0, image.Width, image.Height);
                    }
                    bitmap.Save(png, ImageFormat.Png);
                    return Image.GetInstance(png.ToArray());
                }
            }
        }
    }
}
