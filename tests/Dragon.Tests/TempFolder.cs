using System;
using System.IO;
using Xunit;

// The classes under test read and write files in the current directory and share the driver
// stand-in's state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dragon.Tests
{
    /// <summary>
    /// Runs each test in a new, empty current directory, as the program runs in its data folder.
    /// </summary>
    public abstract class TempFolder : IDisposable
    {
        private readonly string previousDirectory = Directory.GetCurrentDirectory();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dragon-test-" + Guid.NewGuid().ToString("N"));

        protected TempFolder()
        {
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previousDirectory);
            Directory.Delete(folder, true);
        }
    }
}
