/*
 * Tests VersionManager, UserManager and TaskManager against the shipped settings database, which
 * is copied back before each test. Reload builds a new manager through its non-public constructor,
 * so a value written by one instance is checked as the next instance reads it from the database.
 */
using System.Threading;
using iCareFone.Manager;
using Xunit;

namespace Tests
{
    public class VersionManagerTests
    {
        public VersionManagerTests()
        {
            TestPhone.RestoreDatabase();
        }

        [Fact]
        public void ReadsEveryFieldOfTheShippedDatabase()
        {
            // A fresh instance, so the fields come from the database rather than from changes made
            // by earlier tests.
            VersionInfo version = TestPhone.Reload<VersionManager>().CurrentVersion;

            Assert.Equal("iCareFone Cleaner", version.SoftName);
            Assert.Equal("1.0.0.0", version.Version);
            Assert.Equal("2016-08-01", version.BuildTime);
            Assert.Equal(1, version.ProductID);
            Assert.Equal(1, version.VersionID);
            Assert.Equal("", version.SkipVersion);
            Assert.Empty(version.RegisterMasks);
            Assert.Equal("http://localhost:8000/versions.xml", version.Links["versionFile"]);
            Assert.Equal(7, version.Links.Count);
        }

        [Fact]
        public void ASkippedVersionIsReadBackAfterAReload()
        {
            // It writes through one instance and reads through another, so the value must come
            // from the database.
            TestPhone.Reload<VersionManager>().SkipVersion("1.2.0.0");

            Assert.Equal("1.2.0.0", TestPhone.Reload<VersionManager>().CurrentVersion.SkipVersion);
        }

        [Fact]
        public void UserManagerAddsAndUpdatesAUserAndPicksTheEffectiveOne()
        {
            UserManager users = UserManager.GetInstance();
            Assert.Null(users.GetCurrentUserInfo());

            users.AddUser(new UserInfo() { Name = "user@example.com", Code = "ABCDE-12345", Level = 1, Effective = false });
            // A user that is not effective is not returned as the current user.
            Assert.Null(users.GetCurrentUserInfo());
            Assert.False(users.IsCurrentUserEffective());

            // The same name and code with new values; afterwards the user is effective and
            // returned as current.
            users.UpdateUser(new UserInfo() { Name = "user@example.com", Code = "ABCDE-12345", Level = 2, Effective = true, LimitCount = 3 });
            UserInfo user = users.GetCurrentUserInfo();

            Assert.Equal("user@example.com", user.Name);
            Assert.Equal(2, user.Level);
            Assert.Equal(3, user.LimitCount);
            Assert.True(users.IsCurrentUserEffective());
            TestPhone.RestoreDatabase();
        }

        [Fact]
        public void ARegisteredTaskRunsAgain()
        {
            int runs = 0;
            TaskManager.GetInstance().Register("count", () => Interlocked.Increment(ref runs));
            // The count reaches 1 without any call to Run, so Register itself starts the task
            // once. Interlocked keeps the count exact if the task runs on another thread.
            TestPhone.WaitFor(() => runs == 1);

            TaskManager.GetInstance().Run("count");

            TestPhone.WaitFor(() => runs == 2);
        }
    }
}
