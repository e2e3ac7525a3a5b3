/// <summary>
/// Runs the license verification every time an instance is constructed.
/// </summary>
internal class ILLicenseModule
{
    public ILLicenseModule()
    {
        LicenseCheck.Verify();
    }
}
