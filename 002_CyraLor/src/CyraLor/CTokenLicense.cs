using CyraLor.classes;
using CyraLor.Pkcs11;
using System;

namespace CyraLor
{
    /// <summary>
    /// A licence kept on a PKCS#11 token (the pkcs11Lib setting), read in Init. It is signed by the
    /// licence issuer, whose certificate this build does not hold, so it grants no signing.
    /// </summary>
    public class CTokenLicense : CLicense, ILicense
    {
        protected static NLog.Logger logger = NLog.LogManager.GetLogger("CTokenLicense");
        protected string m_tokenLicense = string.Empty;
        protected string m_serialNumber = string.Empty;

        public override bool IsTokenLicense() { return true; }

        public override void Init()
        {
            try
            {
                Pkcs11Unit unit = new Pkcs11Unit();
                unit.Init(CTLocalSettings.GetPkcs11Lib(), 0);
                if (ReadToken(unit))
                {
                    logger.AuditError("The token licence of token " + m_serialNumber + " cannot be verified");
                    return;
                }
            }
            catch (Exception e)
            {
                logger.AuditError(e);
            }
            logger.AuditError("No licence was read from the token");
        }

        protected virtual bool ReadToken(Pkcs11Unit unit)
        {
            return unit.InitAthenaToken(out m_tokenLicense, out m_serialNumber);
        }

        public override bool CanSign() { return false; }

        public override int SignaturesLeft() { return 0; }
    }
}
