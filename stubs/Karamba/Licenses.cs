// Stand-in for Karamba3D's licence (Karamba.Licenses.License). There is no licence here and none is
// made: getLicense never grants one from a key. Analysis and optimisation refuse to run without a
// held licence; only a test's own call to SetLicensedForTest makes one available.
namespace Karamba.Licenses
{
    public static class License
    {
        private static bool _availableForTest;

        /// <summary>True between a granted getLicense and unload.</summary>
        public static bool IsHeld { get; private set; }

        public static void SetLicensedForTest(bool available)
        {
            _availableForTest = available;
        }

        /// <summary>Where Karamba would look for its licence file; the stand-in has none.</summary>
        public static string licensePath()
        {
            return null;
        }

        public static bool getLicense(string key, string path)
        {
            IsHeld = _availableForTest;
            return IsHeld;
        }

        public static void unload()
        {
            IsHeld = false;
        }

        internal static void Require(string what)
        {
            if (!IsHeld)
                throw new System.InvalidOperationException($"Karamba: {what} needs a licence, and none is held.");
        }
    }
}
