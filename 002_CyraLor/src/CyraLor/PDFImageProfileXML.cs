/*
 * Plain data holder for placing an image or ink points on a PDF page; it has no load or save
 * logic.
 */
using System.Drawing;

namespace CyraLor
{
    public class PDFImageProfileXML
    {
        public string image, base64Image;
        public float[][] inkPoints;
        
        public string left, top, width, height, page;
        public bool reverseCoordinates = false, isInk = false;
        public Color penColor;

        public PDFImageProfileXML()
        {
        }
    }
}
