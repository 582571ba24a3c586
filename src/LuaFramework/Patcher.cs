using System.IO;
using Octodiff.Core;
using Octodiff.Diagnostics;

namespace LuaFramework {
    /// <summary>
    /// Applies an Octodiff delta to a file.
    /// </summary>
    public static class Patcher {
        /// <summary>
        /// Writes basis + delta to output. basis and output must be different files.
        /// </summary>
        public static void PatchDeltaFile(string basisFile, string deltaFile, string outputFile) {
            DeltaApplier applier = new DeltaApplier();
            using (FileStream basis = new FileStream(basisFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (FileStream delta = new FileStream(deltaFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (FileStream output = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read)) {
                applier.Apply(basis, new BinaryDeltaReader(delta, new NullProgressReporter()), output);
            }
        }
    }
}
