using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;

// Plugin interfaces. A plugin is an assembly in the "plugins" folder beside CyraLor.exe with public
// classes that implement one or more of these interfaces; PluginLoader creates one instance of each.
namespace CTHooks
{
    /// <summary>Told about every file that failed to sign (Slot.TrySign).</summary>
    public interface IErrorSign
    {
        void FailedToSign(string fileName, DateTime time, string error);
    }

    /// <summary>Told about signed files whose mail failed (MailSender).</summary>
    public interface IFailedMail
    {
        void FailedToSendMail(string fileName, DateTime time, string description);

        void Mismatch(string fileName, DateTime time, string description);
    }

    /// <summary>Replaces the visible PDF signature image; the certificate may be null.</summary>
    public interface ICustomImage
    {
        Image GetCustomImage(Image image, X509Certificate2 cert);
    }
}

namespace CTHooks.ExternalSign
{
}

namespace CTHooks.ExternalSign.CTPcSc
{
}

namespace CTHooks.FreeText
{
}
