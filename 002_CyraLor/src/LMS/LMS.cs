/*
 * Licence-manager enums for how a licence is checked, what a check returns, whom a licence binds
 * and where it is saved; every value is an explicit number.
 */
using System;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Web;
using System.Runtime.Serialization.Json;

namespace LMS
{
    public enum Action { Add, Update };

    public enum CheckLicenseOnlineOrOffline
    {
        ConnectedToTheNetworkInstantCheck = 0,
        ConnectedToTheNetworkTimePresenceCheck = 1,
        ConnectedToTheNetworkCallCountCheck = 2,
        OfflineCheck = 3
    }

    public enum LMSResult
    {
        Success = 0,
        General_Error = 1,
        Expired = 2,
        Invalid_License = 3,
        License_Not_Found = 4,
        Deactivated = 5,
        WrongMachineData = 6,
        DMZGeneralError = 7,
        DMZConnectionError = 8,
        VerifySignatureFailure = 9,
        NoSignature = 10
    }

    /// <summary>
    /// Machine is 0, so a HasFlag(Machine) test is always true; User | internet gives 3.
    /// </summary>
    [FlagsAttribute]
    public enum LicenseType
    {
        Machine = 0,
        User = 1,
        internet = 2
    }

    public enum SaveType
    {
        IsolatedStorage = 0,
        Registry = 1,
        LocalStorage = 2
    }
}
