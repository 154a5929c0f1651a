//------------------------------------------------------------------------------
// Strongly typed access to Resources/AppStrings.resx.
//------------------------------------------------------------------------------

namespace ConvertToPdfExtension.Resources {
    using System;
    using System.Globalization;
    using System.Resources;

    internal class AppStrings {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal AppStrings() {
        }

        internal static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("ConvertToPdfExtension.Resources.AppStrings", typeof(AppStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap ctd {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ctd", resourceCulture); }
        }

        internal static System.Drawing.Bitmap adobe_pdf {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("adobe_pdf", resourceCulture); }
        }

        /// <summary>Convert to PDF{0}</summary>
        internal static string ContextMenuCaption {
            get { return ResourceManager.GetString("ContextMenuCaption", resourceCulture); }
        }

        /// <summary>{0}{1}{2}</summary>
        internal static string ConvertFilePostfix {
            get { return ResourceManager.GetString("ConvertFilePostfix", resourceCulture); }
        }

        /// <summary>{0}_signed{1}{2}</summary>
        internal static string SignFileNamePostfix {
            get { return ResourceManager.GetString("SignFileNamePostfix", resourceCulture); }
        }

        /// <summary>Could not convert {0} to PDF. {1}</summary>
        internal static string ConvertToPdfFailureMessage {
            get { return ResourceManager.GetString("ConvertToPdfFailureMessage", resourceCulture); }
        }

        /// <summary>{0} was converted to PDF.</summary>
        internal static string ConvertToPdfSuccessMessage {
            get { return ResourceManager.GetString("ConvertToPdfSuccessMessage", resourceCulture); }
        }

        /// <summary>{0} of {1} files were converted to PDF.</summary>
        internal static string ConvertToPdfMultipleSuccessMessage {
            get { return ResourceManager.GetString("ConvertToPdfMultipleSuccessMessage", resourceCulture); }
        }
    }
}
