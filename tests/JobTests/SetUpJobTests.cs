using System;
using System.IO;
using NUnit.Framework;

namespace Brarorix.JobTests
{
    /// <summary>
    /// The game's saved files (PlayerPrefs) go to a fresh folder for this test run.
    /// </summary>
    [SetUpFixture]
    public class SetUpJobTests
    {
        [OneTimeSetUp]
        public void UseFreshDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "BrarorixJobTests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        }
    }
}
