/*
 * Plain serializable holder of user preferences: an output folder and a default profile name per
 * document type, plus a preview switch and a scribble pen colour; all values start null or zero
 * except PDFEnablePreview.
 */
using System;

namespace CyraLor.classes
{
    /// <summary>
    /// The user settings: output folders and default profiles per document type.
    /// </summary>
    [Serializable]
    class SettingsData
    {
        public string PDFOutputFolder { get; set; }
        public string WordOutputFolder { get; set; }
        public string ExcelOutputFolder { get; set; }
        public string DetachedOutputFolder { get; set; }
        public string PDFDefaultProfile { get; set; }
        public string WordDefaultProfile { get; set; }
        public string ExcelDefaultProfile { get; set; }
        public string DetachedDefaultProfile { get; set; }
        public bool PDFEnablePreview { get; set; }
        public string OpenOfficeDefaultProfile { get; set; }
        public string PowerPointDefaultProfile { get; set; }
        public string XMLDefaultProfile { get; set; }
        public string XPSDefaultProfile { get; set; }
        public int ScribblePenColor { get; set; }
        public string XMLOutputFolder { get; set; }
        public string XPSOutputFolder { get; set; }
        public string PowerPointOutputFolder { get; set; }
        public string OpenOfficeOutputFolder { get; set; }
        public string ScribbleOutputFolder { get; set; }

        public SettingsData()
        {
            // Only instances built with new get preview on here; a deserializer that skips
            // constructors keeps whatever the stored data holds.
            PDFEnablePreview = true;
        }
    }
}
