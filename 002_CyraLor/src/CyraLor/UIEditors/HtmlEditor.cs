using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CyraLor.UIEditors
{
    /// <summary>
    /// The HTML font sizes 1 to 7.
    /// </summary>
    public enum FontSize
    {
        NA = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7
    }

    /// <summary>
    /// Edits the HTML of a mail body. Controls[0] is the WebBrowser that shows and edits the
    /// document, Controls[1] the ToolStrip with the formatting buttons. The body is kept in the
    /// control as well, so Html gives the last value set while the browser has no document loaded
    /// (also where the browser has no engine).
    /// </summary>
    public class HtmlEditor : UserControl
    {
        private static readonly string[] s_cssSizes = { "medium", "x-small", "small", "medium", "large", "x-large", "xx-large", "xx-large" };

        private readonly WebBrowser m_browser = new WebBrowser();
        private readonly ToolStrip m_toolStrip = new ToolStrip();
        private string m_html = string.Empty;
        private Color m_backColor = Color.White;
        private Color m_foreColor = Color.Black;
        private FontSize m_fontSize = FontSize.Three;

        public HtmlEditor()
        {
            m_browser.Dock = DockStyle.Fill;
            m_browser.AllowWebBrowserDrop = false;
            m_browser.IsWebBrowserContextMenuEnabled = false;
            m_browser.DocumentCompleted += browser_DocumentCompleted;
            m_toolStrip.Dock = DockStyle.Top;
            m_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            AddCommand("B", "Bold", FontStyle.Bold);
            AddCommand("I", "Italic", FontStyle.Italic);
            AddCommand("U", "Underline", FontStyle.Underline);
            Controls.Add(m_browser);
            Controls.Add(m_toolStrip);
        }

        private void AddCommand(string text, string command, FontStyle style)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.Font = new Font(button.Font, style);
            button.Click += (s, e) => m_browser.Document?.ExecCommand(command, false, null);
            m_toolStrip.Items.Add(button);
        }

        private HtmlElement Body => m_browser.Document?.Body;

        /// <summary>
        /// The inner HTML of the document's body.
        /// </summary>
        public string Html
        {
            get
            {
                return Body != null ? Body.InnerHtml ?? string.Empty : m_html;
            }
            set
            {
                m_html = value ?? string.Empty;
                if (Body != null)
                {
                    Body.InnerHtml = m_html;
                }
            }
        }

        public string BodyHtml
        {
            get => Html;
            set => Html = value;
        }

        /// <summary>
        /// The body as plain text; setting it replaces the body with that text.
        /// </summary>
        public string BodyText
        {
            get => System.Net.WebUtility.HtmlDecode(Regex.Replace(Html, "<[^>]*>", string.Empty));
            set => Html = System.Net.WebUtility.HtmlEncode(value ?? string.Empty);
        }

        /// <summary>
        /// The whole document the browser shows; its body is then replaced by Html once loaded.
        /// </summary>
        public string DocumentText
        {
            get => m_browser.DocumentText;
            set => m_browser.DocumentText = value ?? "<html><body></body></html>";
        }

        public Color EditorBackColor
        {
            get => m_backColor;
            set { m_backColor = value; ApplyStyle(); }
        }

        public Color EditorForeColor
        {
            get => m_foreColor;
            set { m_foreColor = value; ApplyStyle(); }
        }

        public FontSize FontSize
        {
            get => m_fontSize;
            set { m_fontSize = value; ApplyStyle(); }
        }

        private void ApplyStyle()
        {
            if (Body != null)
            {
                Body.Style = string.Format("background-color:{0};color:{1};font-size:{2}", ColorTranslator.ToHtml(m_backColor), ColorTranslator.ToHtml(m_foreColor), s_cssSizes[(int)m_fontSize]);
            }
        }

        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (Body != null)
            {
                Body.InnerHtml = m_html;
                Body.SetAttribute("contentEditable", "true");
                ApplyStyle();
            }
        }
    }
}
