/*
 * Process exit codes for the license tool, passed to Environment.Exit by Program: zero for
 * success, a distinct nonzero value per failure.
 */
namespace Fork.License
{
    public enum ExitCode
    {
        Ok = 0,
        InitializeSdk = 1,
        LoadPaddleProduct = 2,
        LicenseNotActivated = 3,
        CheckLicense = 4,
        UnableFindLicenseActivation = 5,
        UnableDeactivate = 6,
        Unverified = 7,
        UnableToVerify = 8,
        ReachedActivationLimit = 9,
        UnableToActivate = 10,
        LicenseDirIsNotWriteable = 11,
        BadMethodCall = 12
    }
}
