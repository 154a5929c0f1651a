using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace CyraLor.classes
{
    /// <summary>
    /// A class that encapsulate the protable pixel maps
    /// This class only supports the P1,P2,P3,P5 and P6 formats.
    /// </summary>
    public class PixelMap
    {
        #region member variables
        /// <summary>
        /// The header for the PPM image.
        /// </summary>
        private PixelMapHeader header;
        /// <summary>
        /// The map data
        /// </summary>
        private byte[] imageData;
        /// <summary>
        /// Holds the pixel format for the image. This is derived from the Magic Number in the header.
        /// </summary>
        private PixelFormat pixelFormat;
        /// <summary>
        /// Holds the number of bytes per pixel. This is calculated from the pixelFormat
        /// </summary>
        private int bytesPerPixel;
        /// <summary>
        /// Stride. Calculated from image width and bytes per pixel. 
        /// </summary>
        private int stride;
        /// <summary>
        /// The instance of the resulting Bitmap image.
        /// </summary>
        private Bitmap bitmap;
        #endregion

        #region Public properties
        /// <summary>
        /// Access to the header information
        /// </summary>
        public PixelMapHeader Header
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
            }
        }

        /// <summary>
        /// Access to the raw image bytes
        /// </summary>
        public byte[] ImageData
        {
            get
            {
                return imageData;
            }
            set
            {
                imageData = value;
            }
        }

        /// <summary>
        /// A System.Drawing.Imaging.PixelFormat for the current PixelMap class
        /// </summary>
        public PixelFormat PixelFormat
        {
            get
            {
                return pixelFormat;
            }
        }

        /// <summary>
        /// The number of bytes per pixel in the image data.
        /// </summary>
        public int BytesPerPixel
        {
            get
            {
                return bytesPerPixel;
            }
        }

        /// <summary>
        /// The Stride.
        /// </summary>
        /// <remarks>
        /// If just guarding against "index out of range" exceptions, use the Width value. But if planning to call the 
        /// LockBits() method in the Bitmap class, use this value.
        /// </remarks>
        public int Stride
        {
            get
            {
                return stride;
            }
            set
            {
                stride = value;
            }
        }

        /// <summary>
        /// The Bitmap class for the map.
        /// </summary>
        public Bitmap BitMap
        {
            get
            {
                return bitmap;
            }
        }

        /// <summary>
        /// Grey Map of PPM image, which uses RGB values averaged on each pixel for the respective R G B values.
        /// </summary>
        /// <remarks>
        /// Useful for testing the check of colour and Grey images. Used to convert from Color to Grey.
        /// </remarks>
        public Bitmap GreyMap
        {
            get
            {
                // Builds a new Bitmap on every read, so callers should keep the result rather than
                // read this property repeatedly.
                return CreateGreyMap();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new PixelMap given the filename.
        /// </summary>
        /// <param name="filename">The PixelMap file to load.</param>
        public PixelMap(string filename)
        {
            if (File.Exists(filename))
            {
                // The stream is closed by FromStream, through its BinaryReader.
                FileStream fs = new FileStream(filename, FileMode.Open);
                FromStream(fs);
                fs.Close();
            }
            else
            {
                throw new FileNotFoundException("The file " + filename + " does not exist", filename);
            }
        }

        /// <summary>
        /// Constructs a new PixelMap given a stream.
        /// </summary>
        /// <param name="stream">The stream</param>
        public PixelMap(Stream stream)
        {
            // The stream is read from its current position to its end and is closed when this
            // returns, whether loading succeeded or not.
            FromStream(stream);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Reads from the specified stream, until all the header information for the PixelMap is found.
        /// </summary>
        /// <param name="stream">The stream in which to read.</param>
        private void FromStream(Stream stream)
        {
            // Reads the header fields, picks the pixel format, reads the samples and builds the
            // bitmap. Any failure, including the header checks below, reaches the caller wrapped
            // in an Exception whose inner exception holds the cause.
            header = new PixelMapHeader();
            int bytesRead = 0;
            System.IO.BinaryReader binReader = new BinaryReader(stream);

            try
            {
                // bytesRead counts header fields, not bytes: 0 is the magic number, then width,
                // height and the maximum value.
                while (bytesRead < 4)
                {
                    char c = (char)binReader.PeekChar();

                    if (c == '#') // We have found a comment
                    {
                        while (binReader.ReadChar() != '\n') ; // Read to the EOL   
                    }
                    else if (char.IsWhiteSpace(c))
                    {
                        binReader.ReadChar();
                    }
                    else
                    {
                        switch (bytesRead)
                        {
                            case 0: // The first two-bytes are the "Magic Number"
                                char[] twoChars = binReader.ReadChars(2);
                                header.MagicNumber = twoChars[0].ToString() + twoChars[1].ToString();
                                bytesRead++;
                                break;
                            case 1:
                                // ReadValue stops at the first whitespace, so a comment must be
                                // preceded by whitespace to be skipped.
                                header.Width = this.ReadValue(binReader);
                                bytesRead++;
                                break;
                            case 2:
                                header.Height = this.ReadValue(binReader);
                                bytesRead++;
                                break;
                            case 3:
                                // P1 and P4 headers carry no maximum-value field, so the fourth
                                // field is counted without reading anything.
                                if (header.MagicNumber == "P1" | header.MagicNumber == "P4")
                                {
                                    bytesRead++;
                                }
                                else
                                {
                                    header.Depth = this.ReadValue(binReader);
                                    bytesRead++;
                                }
                                break;
                            default:
                                throw new Exception("Error parsing the file header.");
                        }
                    }
                }

                switch (header.MagicNumber)
                {
                    case "P1":  // PBM Bitmap - (4th value = 1, 0 only, no Depth value)
                        pixelFormat = PixelFormat.Format8bppIndexed;
                        bytesPerPixel = 1;
                        break;
                    case "P2":  // PGM Grey Map - 8 bits per pixel
                        pixelFormat = PixelFormat.Format8bppIndexed;
                        bytesPerPixel = 1;
                        break;
                    case "P3":  // PPM Colour Map - 8 bits per R, G and
                        // B = 24 bits per pixel
                        pixelFormat = PixelFormat.Format24bppRgb;
                        bytesPerPixel = 3;
                        break;
                    case "P4":  // PBM Bitmap - (Binary format)
                        throw new Exception("Binary .pbm (Magic Number P4) is not supported at this time.");
                    case "P5":  // PGM Grey Map - (Binary format)
                        pixelFormat = PixelFormat.Format8bppIndexed;
                        bytesPerPixel = 1;
                        break;
                    case "P6":  // PPM Colour Map - (Binary format)
                        pixelFormat = PixelFormat.Format24bppRgb;
                        bytesPerPixel = 3;
                        break;
                    default:
                        throw new Exception("Unknown Magic Number: " + header.MagicNumber);
                }

                if (header.Width <= 0 || header.Height <= 0)
                {
                    throw new Exception("Invalid image dimensions: " + header.Width + "x" + header.Height);
                }

                // Multiplied as long so that large headers cannot wrap round. For example, 50000 x
                // 50000 x 3 = 7,500,000,000, which is over int.MaxValue and is rejected.
                long dataSize = (long)header.Width * header.Height * bytesPerPixel;
                if (dataSize > int.MaxValue)
                {
                    throw new Exception("Image dimensions are too large: " + header.Width + "x" + header.Height);
                }

                imageData = new byte[dataSize];
                this.stride = header.Width * this.bytesPerPixel;

                // Text formats: every whitespace-separated number becomes one byte. A number is
                // stored only when whitespace follows it.
                if (header.MagicNumber == "P1" | header.MagicNumber == "P2" | header.MagicNumber == "P3")
                {
                    int binarySize = (int)(binReader.BaseStream.Length - binReader.BaseStream.Position);
                    char[] image = binReader.ReadChars(binarySize);
                    string strVal = string.Empty;
                    bytesRead = 0;
                    for (int i = 0; i < image.Length; i++)
                    {
                        if (char.IsWhiteSpace(image[i]))
                        {
                            if (strVal != string.Empty)
                            {
                                imageData[bytesRead] = this.ScaleSample(int.Parse(strVal));
                                strVal = string.Empty;
                                bytesRead++; // only count if we have a valid number ready for the image data
                            }
                        }
                        else
                        {
                            strVal += image[i].ToString();
                        }
                    }
                }
                else  // it is the binary data. We can read it all out at once.
                {
                    // Binary formats: the samples start right after the single whitespace byte
                    // that ReadValue consumed after the last header field.
                    int binarySizeAlt = (int)(binReader.BaseStream.Length - binReader.BaseStream.Position);
                    imageData = binReader.ReadBytes(binarySizeAlt);
                    if (imageData.Length < dataSize)
                    {
                        throw new Exception("The image data is shorter than the header dimensions require.");
                    }
                    if (header.Depth > 255)
                    {
                        // Two bytes per sample, most significant first.
                        byte[] samples = new byte[dataSize];
                        for (int i = 0; i < samples.Length; i++)
                        {
                            samples[i] = this.ScaleSample((imageData[2 * i] << 8) | imageData[2 * i + 1]);
                        }
                        imageData = samples;
                    }
                    else
                    {
                        for (int i = 0; i < imageData.Length; i++)
                        {
                            imageData[i] = this.ScaleSample(imageData[i]);
                        }
                    }
                }

                // Reversing the whole buffer turns each R,G,B triple into B,G,R, which is the byte
                // order GDI+ uses for Format24bppRgb. It also reverses the pixel order, and the
                // 180 degree rotation below undoes that.
                this.ReorderBGRtoRGB();

                // Copying the buffer straight into a Bitmap needs a stride that is a multiple of 4.
                // For example, width 4 at 3 bytes gives 12 and fits, but width 5 gives 15 and is
                // drawn pixel by pixel instead.
                if (stride % 4 == 0)
                {
                    bitmap = CreateBitMap();
                }
                else
                {
                    bitmap = CreateBitmapOffSize();
                }

                // Restores the orientation that ReorderBGRtoRGB reversed. It applies to both
                // paths, so it must stay after bitmap creation.
                bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
            }
            catch (EndOfStreamException e)
            {
                Console.WriteLine(e.Message);
                throw new Exception("Error reading the stream! ", e);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw new Exception("Error reading the stream! ", e);
            }
            finally
            {
                // Closing the reader also closes the underlying stream.
                binReader.Close();
            }
        }

        /// <summary>
        /// Changes the ImageData so that the bytes are in a BGR order.
        /// </summary>
        private void ReorderBGRtoRGB()
        {
            // Reverses every byte of imageData: byte i moves to Length-1-i, which reverses both
            // the pixels and the channels within each pixel.
            byte[] tempData = new byte[this.imageData.Length];
            for (int i = 0; i < this.imageData.Length; i++)
            {
                tempData[i] = imageData[(imageData.Length - 1) - i];
            }
            imageData = tempData;
        }

        /// <summary>
        /// Scales a sample from the header's maximum value to the 0-255 range.
        /// </summary>
        private byte ScaleSample(int sample)
        {
            if (header.Depth > 0 && header.Depth != 255)
            {
                return (byte)((long)sample * 255 / header.Depth);
            }
            return (byte)sample;
        }

        /// <summary>
        /// A helper method to read the value from the stream. For headers only.
        /// </summary>
        /// <param name="binReader">The binary reader object</param>
        /// <returns>An integer value</returns>
        private int ReadValue(BinaryReader binReader)
        {
            string str = string.Empty;
            // Builds one header token. Exactly one whitespace byte is consumed after it, so the
            // binary samples that follow are not shifted.
            while (!char.IsWhiteSpace((char)binReader.PeekChar()))
            {
                str += binReader.ReadChar().ToString();
            }

            binReader.ReadByte(); // slurp the whitespace

            return int.Parse(str);
        }

        /// <summary>
        /// Creates the Bitmap based on the PixelMap header information.
        /// </summary>
        /// <returns>A .NET Bitmap object. This should be in the RGB format.</returns>
        private Bitmap CreateBitMap()
        {
            // The image data is copied into memory owned by the Bitmap.
            Bitmap bmp = new Bitmap(header.Width, header.Height, pixelFormat);
            if (pixelFormat == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = bmp.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                if (header.MagicNumber == "P1")
                {
                    palette.Entries[0] = Color.White;
                    palette.Entries[1] = Color.Black;
                }
                bmp.Palette = palette;
            }
            BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, header.Width, header.Height), ImageLockMode.WriteOnly, pixelFormat);
            Marshal.Copy(imageData, 0, bmpData.Scan0, stride * header.Height);
            bmp.UnlockBits(bmpData);

            return bmp;
        }

        private Bitmap CreateGreyMap()
        {
            // The grey map is always 24 bits per pixel. Its size and stride come from width x 3
            // even for 8-bit sources, so they can differ from the stride field.
            long greySize = (long)header.Width * header.Height * 3;
            if (header.Width <= 0 || header.Height <= 0 || greySize > int.MaxValue)
            {
                throw new Exception("Invalid image dimensions: " + header.Width + "x" + header.Height);
            }
            byte[] greyData = new byte[greySize];
            int stride = header.Width * 3;
            // Same multiple-of-4 rule as in FromStream, checked against the 24-bit grey stride.
            // For example, an 8-bit image of width 5 gives a grey stride of 15 and takes the slow
            // path.
            if (stride % 4 != 0)
            {
                return CreateGreyMapOffSize(greyData);
            }
            byte greyByte;

            switch (pixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    for (int i = 0; i < imageData.Length; i += 3)
                    {
                        byte red = imageData[i];
                        byte green = imageData[i + 1];
                        byte blue = imageData[i + 2];
                        // The operands are widened to int, so the sum of up to 765 cannot
                        // overflow. Because the average does not depend on channel order, the
                        // B,G,R order left by the reversal does not matter here. For example, (10
                        // + 20 + 31) / 3 = 20.
                        greyByte = (byte)((red + green + blue) / 3);
                        greyData[i] = greyByte;
                        greyData[i + 1] = greyByte;
                        greyData[i + 2] = greyByte;
                    }
                    break;
                case PixelFormat.Format8bppIndexed:  // Simple map 1 byte per pixel. (P1, P2, P5)
                    int greyCnt = 0;
                    for (int i = 0; i < imageData.Length; i++)
                    {

                        // Each 8-bit sample fills three identical bytes: sample i goes to bytes
                        // 3i, 3i+1 and 3i+2.
                        greyCnt = 3 * i;
                        greyByte = imageData[i];
                        if (this.header.MagicNumber == "P1")
                        {
                            // P1 samples are 0 or 1, and 1 means black.
                            greyByte = (byte)(greyByte == 1 ? 0 : 255);
                        }

                        greyData[greyCnt] = greyByte;
                        greyData[greyCnt + 1] = greyByte;
                        greyData[greyCnt + 2] = greyByte;
                    }
                    break;
                default:
                    throw new Exception("Unsupported Pixel Format: " + this.pixelFormat.ToString());
            }

            Bitmap bitmap = new Bitmap(header.Width, header.Height, PixelFormat.Format24bppRgb);
            BitmapData greyBits = bitmap.LockBits(new Rectangle(0, 0, header.Width, header.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            Marshal.Copy(greyData, 0, greyBits.Scan0, greyData.Length);
            bitmap.UnlockBits(greyBits);
            // The data is still in the reversed order, so this rotation restores the orientation,
            // as in FromStream.
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
            return bitmap;
        }

        /// <summary>
        /// Creates a bitmap whose stride is not divisible by 4.
        /// </summary>
        /// <returns>A Bitmap object</returns>
        private Bitmap CreateBitmapOffSize()
        {
            // Slow path used when the stride is not a multiple of 4. A new Bitmap owns its own
            // memory, and each pixel is set one at a time.
            Bitmap bitmap = new Bitmap(header.Width, header.Height, PixelFormat.Format24bppRgb);

            Color colour = new Color();
            for (int i = 0; i < header.Width; i++)
            {
                for (int j = 0; j < header.Height; j++)
                {
                    // Pixel index in row-major order. For 3-byte formats it is multiplied by 3
                    // below. For example, with width 5, pixel (2, 1) has index 7 and starts at
                    // byte 21.
                    int idx = i + (j * header.Width);

                    switch (header.MagicNumber)
                    {
                        case "P1":
                            byte c = imageData[idx];
                            c = (byte)(c == 1 ? 0 : 255);
                            colour = Color.FromArgb(c, c, c);
                            break;
                        case "P2":
                            byte r = imageData[idx];
                            colour = Color.FromArgb(r, r, r);
                            break;
                        case "P3":
                            idx = 3 * idx;
                            byte d = imageData[idx];
                            byte e = imageData[idx + 1];
                            // After the reversal the bytes of a pixel are B,G,R, so red comes from
                            // idx + 2.
                            colour = Color.FromArgb(imageData[idx + 2], e, d);
                            break;
                        case "P5":
                            byte r1 = imageData[idx];
                            colour = Color.FromArgb(r1, r1, r1);
                            break;
                        case "P6":
                            idx = 3 * idx;
                            byte b = imageData[idx];
                            byte g = imageData[idx + 1];
                            colour = Color.FromArgb(imageData[idx + 2], g, b);
                            break;
                    }
                    bitmap.SetPixel(i, j, colour);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Creates a grey bitmap whose stride is not divisible by 4.
        /// </summary>
        /// <returns>A Bitmap object</returns>
        private Bitmap CreateGreyMapOffSize(byte[] greyData)
        {
            Bitmap bitmap = new Bitmap(header.Width, header.Height, PixelFormat.Format24bppRgb);
            Color colour = new Color();

            int x = 0;
            // y starts at -1 because it is incremented at the first pixel of every row, including
            // the first. For example, with width 5, index 7 gives y = 1 and x = 2.
            int y = -1;
            byte greyByte;

            switch (pixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    for (int i = 0; i < imageData.Length; i += 3)
                    {
                        int idx = i / 3;
                        if ((idx % header.Width) == 0)
                        {
                            y++;
                        }
                        x = idx - (y * header.Width);
                        byte red = imageData[i];
                        byte green = imageData[i + 1];
                        byte blue = imageData[i + 2];
                        greyByte = (byte)((red + green + blue) / 3);
                        colour = Color.FromArgb(greyByte, greyByte, greyByte);
                        bitmap.SetPixel(x, y, colour);
                    }
                    break;
                case PixelFormat.Format8bppIndexed:  // Simple map 1 byte per pixel. (P1, P2, P5)
                    for (int i = 0; i < imageData.Length; i++)
                    {
                        int idx = i;
                        if ((i % header.Width) == 0)
                        {
                            y++;
                        }
                        x = idx - (y * header.Width);
                        greyByte = imageData[i];
                        if (this.header.MagicNumber == "P1")
                        {
                            greyByte = (byte)(greyByte == 1 ? 0 : 255);
                        }
                        colour = Color.FromArgb(greyByte, greyByte, greyByte);
                        bitmap.SetPixel(x, y, colour);
                    }
                    break;
                default:
                    throw new Exception("Unsupported Pixel Format: " + this.pixelFormat.ToString());
            }
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
            return bitmap;
        }

        #endregion

        #region Private AND Public Class
        /// <summary>
        /// This structure encapsulates the information in a header
        /// </summary>
        [Serializable]
        public struct PixelMapHeader
        {
            /// <summary>
            /// The "Magic Number" for the Header.
            /// </summary>
            private string magicNumber;
            /// <summary>
            /// Width of map.
            /// </summary>
            private int width;
            /// <summary>
            /// Height of map.
            /// </summary>
            private int height;
            /// <summary>
            /// Depth of map.
            /// </summary>
            private int depth;

            /// <summary>
            /// Holds the magic number of all PPMs
            /// </summary>
            public string MagicNumber
            {
                get
                {
                    return magicNumber;
                }
                set
                {
                    magicNumber = value;
                }
            }
            /// <summary>
            /// Access to the Width of the pixel map.
            /// </summary>
            public int Width
            {
                get
                {
                    return width;
                }
                set
                {
                    width = value;
                }
            }
            /// <summary>
            /// Access to the Height of the pixel map.
            /// </summary>
            public int Height
            {
                get
                {
                    return height;
                }
                set
                {
                    height = value;
                }
            }
            /// <summary>
            /// Access to the Depth of the pixel map. (If any)
            /// </summary>
            public int Depth
            {
                get
                {
                    return depth;
                }
                set
                {
                    depth = value;
                }
            }
        }
        #endregion
    }
}
