using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CyraLor.classes;
using CyraLor.InkForm;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.Ink;
using CTHooks;
using NLog;

namespace CyraLor.slots
{
    /// <summary>
    /// Signs a PDF by adding either an ink annotation built from pen strokes or a raster image at
    /// the profile's box. It never checks a certificate, connection or license, since no rule or
    /// profile name is passed to the base.
    /// </summary>
    class PdfImageSlot : Slot
    {
        private PDFImageProfileXML profileXML;

        public PdfImageSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, PDFImageProfileXML _profileXML, bool showSuccessSignDlg = true)
            : base(inputFile, outputFile, inputStream, outputStream, null, null, showSuccessSignDlg)
        {
            profileXML = _profileXML;
        }

        /// <summary>
        /// Set only after a successful pen capture, so it keeps the previous capture's bitmap when
        /// the dialog is cancelled.
        /// </summary>
        public static Bitmap LastAcquiredInkBitmap { get; set; }

        /// <summary>
        /// Returns one float array per stroke, alternating x and y, fitted into the destination
        /// box. Returns null when the pad is not an IPEN pad or the dialog is not confirmed with
        /// OK.
        /// </summary>
        public static float[][] AcquireInk(float destLeft, float destTop, float destHeight, float destWidth)
        {
            if (CTLocalSettings.GetPadType() == PadType.IPEN)
            {
                // The signature is scaled uniformly to the box's shorter side, so its aspect ratio
                // is kept and its longer side fits a square of that size.
                float SigBoxMinWH = Math.Min(destHeight, destWidth);

                InkForm.InkForm f = new InkForm.InkForm();
                f.StartPosition = FormStartPosition.CenterScreen;

                if (f.ShowDialog() == DialogResult.OK)
                {

                    //We pass the signature as an array of points!
                    /*
                    *
                    *1. get the sig as array of points 			
                    *2. get sig rect
                    *3. scale the points to fit
                    *3. get the shifting vector to the start of the destination rectangle
                    *4. transform again the sigrect
                    *5. get the distance of the transformed sigrect from it's
                    *destination rectangle#
                    *6. apply the shifting vector onto each point in the first array
                    *7. convert each point to gab
                    *
                    *
                    */
                    Microsoft.Ink.Ink ink = new Ink();
                    ink.Load(f.IsfImage);

                    //1-3
                    //Scale signature to fit it's SigBox
                    System.Drawing.Rectangle r = ink.GetBoundingBox(BoundingBoxMode.PointsOnly);
                    int SigL = r.Left;
                    int SigT = r.Top;
                    int SigR = r.Right;
                    int SigB = r.Bottom;
                    // Uses the larger of the signature's width and height so that both fit. A
                    // single-point signature gives zero here, and the ratio becomes infinite.
                    float SigRW = Math.Max(Math.Abs(SigB - SigT), Math.Abs(SigR - SigL));
                    // For example, a 100x40 box and ink spanning 2000 by 800 units gives 40 / 2000
                    // = 0.02.
                    float CompositeWHRatio = SigBoxMinWH / SigRW;

                    Matrix m = new Matrix();
                    m.Reset();
                    m.Scale(CompositeWHRatio, CompositeWHRatio, MatrixOrder.Append);
                    ink.Strokes.Transform(m);

                    //4-5
                    m.Reset();
                    r = ink.GetBoundingBox(BoundingBoxMode.PointsOnly);
                    SigL = r.Left;
                    SigT = r.Top;
                    SigR = r.Right;
                    SigB = r.Bottom;
                    // Moves the bottom-left corner of the scaled ink to the origin and then onto
                    // the box's left/top corner. PDF y grows upward, so the box's bottom edge
                    // lines up with the ink's bottom.
                    m.Translate(-SigL, -SigB, MatrixOrder.Append);
                    m.Translate(destLeft, destTop, MatrixOrder.Append);
                    ink.Strokes.Transform(m);

                    SigR = ink.Strokes.GetBoundingBox(BoundingBoxMode.PointsOnly).Right;
                    SigL = ink.Strokes.GetBoundingBox(BoundingBoxMode.PointsOnly).Left;

                    SigT = ink.GetBoundingBox(BoundingBoxMode.PointsOnly).Top;
                    SigB = ink.GetBoundingBox(BoundingBoxMode.PointsOnly).Bottom;

                    // The leftover space on each axis is split in half to centre the signature
                    // inside the box.
                    float DiffW = destWidth - Math.Abs(SigR - SigL);
                    float DiffH = destHeight - Math.Abs(SigT - SigB);

                    m.Reset();
                    m.Translate(DiffW / 2, 0);
                    m.Translate(0, DiffH / 2);
                    ink.Strokes.Transform(m);

                    //6-7 shifting all points + inverting the Sigt-sigb axis
                    float[][] retval = new float[ink.Strokes.Count][];
                    for (int i = 0; i < retval.Length; i++)
                    {
                        int[] pts = ink.Strokes[i].GetPacketData();
                        retval[i] = new float[pts.Length];

                        for (int j = 0; j < pts.Length; j++)
                        {
                            retval[i][j] = pts[j];
                        }

                        // Odd indexes are y values, which assumes the packet data holds only x,y
                        // pairs per point.
                        for (int j = 1; j < pts.Length; j += 2)
                        {
                            // Mirrors y, because screen y grows downward and PDF y grows upward.
                            // The ink lay in destTop - height .. destTop; adding the box height
                            // puts it in the box, destTop .. destTop + destHeight (destTop is the
                            // box's lower edge, as in Sign). SigT and SigB were measured before
                            // the centring shift.
                            retval[i][j] = (SigB - (float)pts[j]) + SigT + destHeight;
                        }
                    }

                    LastAcquiredInkBitmap = f.InkBitmap;
                    return retval;
                }

            }
            return null;
        }


        public override ErrorNumbers Sign()
        {
            PdfReader reader = new PdfReader(new RandomAccessFileOrArray(InputStream), null);
            PdfStamper stamper = new PdfStamper(reader, OutputStream, reader.PdfVersion, true);

            // The profile gives top measured from the page's top edge. This converts it to PDF's
            // bottom-origin system, using the page height with rotation taken into account. It
            // overwrites profileXML.top, so calling Sign twice would convert the value twice.
            if (profileXML.reverseCoordinates)
            {
                iTextSharp.text.Rectangle sizeWithRotation = reader.GetPageSizeWithRotation(int.Parse(profileXML.page));
                double height = sizeWithRotation.Height;

                // For example, an 842 page height, top 100 and height 50 gives 842 - 100 - 50 =
                // 692.
                // Rounded to whole units (A4 is 841.89 high).
                profileXML.top = Math.Round(height - float.Parse(profileXML.top) - float.Parse(profileXML.height)).ToString();
            }

            byte[] imageContent = null;
            // When inkPoints is absent, base64Image holds either a raster image or, for ink,
            // serialized ink data that is loaded below.
            if (profileXML.inkPoints == null)
            {
                imageContent = Convert.FromBase64String(profileXML.base64Image);
                MemoryStream imageInputStream = new MemoryStream();
                imageInputStream.Write(imageContent, 0, imageContent.Count());
                imageInputStream.Position = 0;
            }

            // Ink signatures become a vector ink annotation, while image signatures are drawn into
            // the page content.
            if (profileXML.isInk)
            {
                if (profileXML.inkPoints == null)
                {
                    float SigBoxW = float.Parse(profileXML.width);
                    float SigBoxH = float.Parse(profileXML.height);
                    float SigBoxTop = float.Parse(profileXML.top);
                    float SigBoxLeft = float.Parse(profileXML.left);
                    float SigBoxMinWH = Math.Min(SigBoxW, SigBoxH);

                    Microsoft.Ink.Ink ink = new Ink();
                    ink.Load(imageContent);

                    //1-3
                    //Scale signature to fit it's SigBox
                    System.Drawing.Rectangle r = ink.GetBoundingBox(BoundingBoxMode.CurveFit);
                    int SigT = r.Top;
                    int SigB = r.Bottom;
                    // Scales by the ink's height alone, not by its larger side as AcquireInk does,
                    // so wide signatures can extend past the box width.
                    float compositeRatio = SigBoxMinWH / Math.Abs(SigB - SigT);

                    Matrix m = new Matrix();
                    m.Reset();
                    // The order matters: move the bottom-left corner to the origin, then scale,
                    // then move to the box, so scaling does not also scale the offset. Ink y grows
                    // downward and PDF y upward, so y is scaled negative to keep it upright.
                    m.Translate(-r.Left, -r.Bottom, MatrixOrder.Append);
                    m.Scale(compositeRatio, -compositeRatio, MatrixOrder.Append);
                    m.Translate(SigBoxLeft, SigBoxTop, MatrixOrder.Append);
                    ink.Strokes.Transform(m);

                    float[][] retval = new float[ink.Strokes.Count][];
                    for (int i = 0; i < retval.Count(); i++)
                    {
                        int[] pts = ink.Strokes[i].GetPacketData();
                        retval[i] = new float[pts.Length];
                        for (int j = 0; j < pts.Length; j++)
                        {
                            retval[i][j] = pts[j];
                        }
                    }
                    // The box values are parsed again here as floats, like the transform above.
                    iTextSharp.text.Rectangle rect = new iTextSharp.text.Rectangle(float.Parse(profileXML.left), float.Parse(profileXML.top), float.Parse(profileXML.left) + float.Parse(profileXML.width), float.Parse(profileXML.top) + float.Parse(profileXML.height));
                    PdfAnnotation ink_annot = PdfAnnotation.CreateInk(stamper.Writer, rect, "", retval);
                    ink_annot.Flags = iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT;
                    ink_annot.Color = iTextSharp.text.BaseColor.Blue;
                    stamper.AddAnnotation(ink_annot, int.Parse(profileXML.page));
                }
                else
                {
                    // The points arrive already in page coordinates, for example from AcquireInk,
                    // so the annotation rectangle is left empty.
                    iTextSharp.text.Rectangle rect = new iTextSharp.text.Rectangle(0, 0, 0, 0);
                    PdfAnnotation ink_annot = PdfAnnotation.CreateInk(stamper.Writer, rect, "", profileXML.inkPoints);
                    ink_annot.Flags = iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT;
                    iTextSharp.text.BaseColor c = new iTextSharp.text.BaseColor(profileXML.penColor.ToArgb());
                    ink_annot.Color = c;
                    stamper.AddAnnotation(ink_annot, int.Parse(profileXML.page));

                }

                stamper.Close();
            }
            else
            {
                iTextSharp.text.Image iTextImage = iTextSharp.text.Image.GetInstance(imageContent);
                // SetAbsolutePosition takes the lower-left corner, which is why top needed the
                // bottom-origin conversion when the coordinates are reversed.
                iTextImage.SetAbsolutePosition(float.Parse(profileXML.left), float.Parse(profileXML.top));
                iTextImage.ScaleAbsoluteWidth(float.Parse(profileXML.width));
                iTextImage.ScaleAbsoluteHeight(float.Parse(profileXML.height));
                PdfContentByte cb = stamper.GetOverContent(int.Parse(profileXML.page));
                cb.AddImage(iTextImage);
                stamper.Close();
            }

            return ErrorNumbers.Success;
        }

        private class CPoint { public int x, y; };
    }
}
