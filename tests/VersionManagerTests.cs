using iCareFone.Manager;
using Xunit;

namespace Tests
{
    public class VersionManagerTests
    {
        [Fact]
        public void LoadsTheShippedVersionIdsAndLinks()
        {
            VersionInfo version = VersionManager.GetInstance().CurrentVersion;
            Assert.Equal("1.0.0.0", version.Version);
            Assert.Equal(1, version.ProductID);
            Assert.Equal("http://localhost:8000/versions.xml", version.Links["versionFile"]);
        }
    }
}
