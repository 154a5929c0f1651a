// Stand-in for Outlook (a host program) as reached through Microsoft.Office.Interop.Outlook.
// Only the members CyraLor calls. Nothing is sent: a mail "sent" through it is recorded in
// Application.SentMails (subject, HTML body, recipients, attachments with their bytes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }
    public enum OlAttachmentType { olByValue = 1, olByReference = 4, olEmbeddeditem = 5, olOLE = 6 }

    public class Application
    {
        public static readonly List<MailItem> SentMails = new List<MailItem>();

        public object CreateItem(OlItemType itemType)
        {
            return new MailItem();
        }
    }

    public class MailItem
    {
        public string Subject { get; set; }
        public string HTMLBody { get; set; } = string.Empty;
        public string Body => Regex.Replace(HTMLBody ?? string.Empty, "<[^>]*>", string.Empty);
        public Recipients Recipients { get; } = new Recipients();
        public Attachments Attachments { get; } = new Attachments();
        public bool Sent { get; private set; }

        public void Send()
        {
            Sent = true;
            lock (Application.SentMails)
                Application.SentMails.Add(this);
        }
    }

    public class Recipient
    {
        public string Address { get; }
        public bool Resolved { get; private set; }
        internal Recipient(string address) { Address = address; }
        public bool Resolve() { return Resolved = Address.Contains("@"); }
    }

    public class Recipients : List<Recipient>
    {
        public Recipient Add(string name)
        {
            Recipient r = new Recipient(name);
            base.Add(r);
            return r;
        }
    }

    public class Attachment
    {
        public string DisplayName { get; internal set; }
        public byte[] Content { get; internal set; }
    }

    /// <summary>Add reads the file at once, as the caller may delete it after Send.</summary>
    public class Attachments : List<Attachment>
    {
        public Attachment Add(object source, object type = null, object position = null, object displayName = null)
        {
            string path = (string)source;
            Attachment a = new Attachment { DisplayName = (displayName as string) ?? Path.GetFileName(path), Content = File.ReadAllBytes(path) };
            base.Add(a);
            return a;
        }
    }
}
