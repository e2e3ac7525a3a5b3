/*
 * Lists seven registry root key names as an enum, valued 0 to 6 in declaration order.
 */
namespace WelviMex.ZenmeLia.Codebook.Application
{
    using Microsoft.Win32;
    public enum RegistryRootKeys
    {
        HKEY_CLASSES_ROOT = 0,
        HKEY_CURRENT_CONFIG,
        HKEY_CURRENT_USER,
        HKEY_DYN_DATA,
        HKEY_LOCAL_MACHINE,
        HKEY_PERFORMANCE_DATA,
        HKEY_USERS
    }
}
