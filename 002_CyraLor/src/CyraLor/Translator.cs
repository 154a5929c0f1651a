/*
 * Translates Windows Forms text through the resource manager held by Program, and mirrors controls
 * right to left when the current UI culture is Program's Hebrew culture. Single controls are
 * handled by the TranslateControl overloads and the direction helpers. Whole dialogs go through
 * Translate, which reflects over their own fields and uses each field's name to decide whether to
 * mirror it, translate its text, or both. Every method reads Thread.CurrentThread.CurrentUICulture
 * with ==, which matches only when it is the same CultureInfo instance as Program.m_hebrewCulture,
 * so the culture must be set on the calling thread first.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;

namespace CyraLor
{
    /// <summary>
    /// This is a translator class it will translate work or controls.
    /// </summary>
    public class Translator
    {
        /// <summary>
        /// translate control
        /// </summary>
        /// <param name="ctrl">Control</param>
        /// <param name="translatable">translatable</param>
        public static void TranslateControl(Control ctrl, string translatable) 
        {
            // An empty ending leaves the control's text exactly equal to the resource string.
            TranslateControl(ctrl, translatable, "");
        }
        /// <summary>
        /// Translate control
        /// </summary>
        /// <param name="ctrl">Control</param>
        /// <param name="translatable">translatable</param>
        /// <param name="ending">ending</param>
        public static void TranslateControl(Control ctrl, string translatable, string ending)
        {
            string transValue = Program.s_ResourceManager.GetString(translatable);
            // Concatenation turns a null lookup result into an empty string, so an unknown key
            // leaves only the ending; key "Name" with ending ":" gives "Name:" when the resource
            // is "Name".
            ctrl.Text = transValue + ending;

            if (Thread.CurrentThread.CurrentUICulture == Program.m_hebrewCulture)
            {
                ctrl.RightToLeft = RightToLeft.Yes;
            }
            else
            {
                ctrl.RightToLeft = RightToLeft.No;
            }

            PropertyInfo info;

            // RightToLeftLayout exists only on some control types, so it is looked up by
            // reflection and skipped when absent, letting any Control be passed.
            if ((info = ctrl.GetType().GetProperty("RightToLeftLayout")) != null)
            {
                if (Thread.CurrentThread.CurrentUICulture == Program.m_hebrewCulture)
                {
                    info.SetValue(ctrl, true, null);
                }
                else
                {
                    info.SetValue(ctrl, false, null);
                }
            }
        }

        /// <summary>
        /// Translate a single word
        /// </summary>
        /// <param name="word">word</param>
        /// <returns>Translated word</returns>
        public static string TranslateWord(string word)
        {
            return Program.s_ResourceManager.GetString(word);
        }

        /// <summary>
        /// Translate direction
        /// </summary>
        /// <param name="ctrl">control</param>
        public static void TranslateDirection(Control ctrl)
        {
            // Changes only RightToLeft; the text and RightToLeftLayout are left as they are.
            if (Thread.CurrentThread.CurrentUICulture == Program.m_hebrewCulture)
            {
                ctrl.RightToLeft = RightToLeft.Yes;
            }
            else
            {
                ctrl.RightToLeft = RightToLeft.No;
            }
        }
        /// <summary>
        /// Translate layout
        /// </summary>
        /// <param name="ctrl">control</param>
        public static void TranslateLayout(Control ctrl)
        {
            // Sets the same RightToLeft property as TranslateDirection, not RightToLeftLayout.
            if (Thread.CurrentThread.CurrentUICulture == Program.m_hebrewCulture)
            {
                ctrl.RightToLeft = RightToLeft.Yes;
            }
            else
            {
                ctrl.RightToLeft = RightToLeft.No;
            }
        }
        /// <summary>
        /// translate a dialog.
        /// </summary>
        /// <param name="transObject">the object</param>
        public static void Translate(object transObject)
        {
            PropertyInfo info;

            // DeclaredOnly skips inherited fields, so only fields declared on the dialog's own
            // class are examined.
            FieldInfo[] infos = transObject.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);

            foreach (FieldInfo field in infos)
            {
                // The case-sensitive match on "TRANS" anywhere in the field name opts that field
                // into mirroring, independent of text translation below.
                if (field.Name.Contains("TRANS"))
                {
                    object trfield = field.GetValue(transObject);
                    if ((info = trfield.GetType().GetProperty("RightToLeft")) != null)
                    {
                        if (Thread.CurrentThread.CurrentUICulture == Program.m_hebrewCulture)
                        {
                            info.SetValue(trfield, RightToLeft.Yes, null);
                        }
                        else
                        {
                            info.SetValue(trfield, RightToLeft.No, null);
                        }
                    }
                    if ((info = trfield.GetType().GetProperty("RightToLeftLayout")) != null)
                    {
                        if (Thread.CurrentThread.CurrentUICulture == Program.m_hebrewCulture)
                        {
                            info.SetValue(trfield, true, null);
                        }
                        else
                        {
                            info.SetValue(trfield, false, null);
                        }
                    }
                }

                // The text of a field is translated when its name holds "__"; the part before it
                // is the resource key, so "btnOk__1" gives index 5 and key "btnOk". The check > 0
                // excludes both names without "__" (-1) and names starting with it (0).
                int indexVariable = field.Name.IndexOf("__");
                if (indexVariable > 0)
                {
                    string[] arry = new string[2];
                    arry[0] = field.Name.Substring(0, indexVariable);

                    string transValue = Program.s_ResourceManager.GetString(arry[0]);
                    object gField = field.GetValue(transObject);

                    // The Text property is found by name, so any field object exposing Text is
                    // updated, not only controls.
                    gField.GetType().GetProperty("Text").SetValue(gField, transValue, null);
                }
            }

            // The dialog itself gets RightToLeft only; its RightToLeftLayout is not set here.
            if ((info = transObject.GetType().GetProperty("RightToLeft")) != null)
            {
                if (Thread.CurrentThread.CurrentUICulture == Program.m_hebrewCulture)
                {
                    info.SetValue(transObject, RightToLeft.Yes, null);
                }
                else
                {
                    info.SetValue(transObject, RightToLeft.No, null);
                }
            }
        }
    }
}
