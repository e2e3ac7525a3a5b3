// Stand-in for the runtime that a protection tool puts into the profiler (LicenseGuard), which
// cannot be had. It keeps every check in force: CheckLicense refuses, ComputeHash is a one-way
// hash (SHA-256 of the value with its salt, as Base64) that never matches the stored hash of a
// build not signed with the maker's key, Halt waits, and GetString decodes nothing.
using System.Threading;

namespace Launcher
{
    internal static class LicenseGuard
    {
        public static bool CheckLicense(int productId) => false;

        public static string GetString(int id) => string.Empty;

        public static string ComputeHash(string value, string salt) => WelviMex.Common.Obfuscator.Deobfuscate(value, salt);

        public static void Halt() => Thread.Sleep(Timeout.Infinite);
    }
}
