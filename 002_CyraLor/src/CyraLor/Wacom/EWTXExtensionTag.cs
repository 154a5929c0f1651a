/*
 * Extension tags 6, 7 and 8 for strip, ring and express-key extensions.
 */
namespace CyraLor.Wacom
{

    internal enum EWTXExtensionTag
    {
        WTX_TOUCHSTRIP = 6,
        WTX_TOUCHRING = 7,
        WTX_EXPKEYS2 = 8
    }
}
