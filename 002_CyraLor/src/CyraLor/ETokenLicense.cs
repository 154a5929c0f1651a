using CyraLor.Pkcs11;
using System.IO;

namespace CyraLor
{
    /// <summary>
    /// A token licence on an eToken with a flash drive, which also holds the settings
    /// (GetCustomSettingsPath).
    /// </summary>
    public class ETokenLicense : CTokenLicense, ILicense
    {
        private string m_driveLetter = string.Empty;

        protected override bool ReadToken(Pkcs11Unit unit)
        {
            return unit.InitEToken(out m_driveLetter, out m_tokenLicense, out m_serialNumber);
        }

        public override string GetCustomSettingsPath()
        {
            return string.IsNullOrEmpty(m_driveLetter) ? string.Empty : m_driveLetter + Path.DirectorySeparatorChar;
        }
    }
}
