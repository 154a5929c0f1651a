namespace CyraLor
{
    /// <summary>
    /// The kind of licence a CLicense grants (GetLicenseType).
    /// </summary>
    public enum LicenseType
    {
        EVALUATION,
        PROFESSIONAL,
        AUTOMATION
    }
}
