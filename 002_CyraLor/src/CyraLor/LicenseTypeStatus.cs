/*
 * Licence tiers and states as uint flags; DEACTIVATED (192) contains the EXPIRED bit (128), so an
 * EXPIRED bit test also matches it.
 */
using System;

namespace CyraLor
{
    [Flags]
    public enum LicenseTypeStatus : uint
    {
        EVALUATION = 0u,
        BASIC = 1u,
        PROFESSIONAL = 2u,
        AUTOMATION = 4u,
        ALLCERTS = 7u,
        BASIC_ALL_CERTS = 9u,
        PROFESSIONAL_ALL_CERTS = 10u,
        AUTOMATION_ALL_CERTS = 12u,
        LAWYERS = 13u,
        AUTOMATION_LAWYERS = 14u,
        OFFLINE = 16u,
        EXPIRED = 128u,
        DEACTIVATED = 192u,
    }
}
