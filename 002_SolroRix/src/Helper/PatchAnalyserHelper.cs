using SolroRix.Common;
using System;
using System.Collections.Generic;

namespace SolroRix.Helper
{
    // SKELETON: to be written for real.
    public static class PatchAnalyserHelper
    {
        public static IEnumerable<PatchFileVersion> GetAvailableUpdates(string version) { throw new NotImplementedException(); }
        public static PatchFile GetBuildList() { throw new NotImplementedException(); }
        public static string CheckNewVersion() { throw new NotImplementedException(); }
    }
}
