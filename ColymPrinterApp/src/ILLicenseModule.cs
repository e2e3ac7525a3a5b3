/// <summary>
/// An internal class with no fields or methods, whose constructor does nothing.
/// </summary>
internal class ILLicenseModule {
    public ILLicenseModule() {
    }
}
