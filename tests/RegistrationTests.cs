/*
 * Tests the registration view model and the register helper, each starting from the settings
 * database copied back from its shipped file. xUnit builds a new instance for each test, so every
 * test gets a fresh view model and an empty list of property names. The constructor records the
 * name of each property the view model raises as changed, so a test can check exactly which field
 * was flagged. Verify collects the states the helper raises during one VerifyCode call.
 */
using System.Collections.Generic;
using iCareFone;
using iCareFone.Manager;
using iCareFone.ViewModel;
using Xunit;

namespace Tests
{
    public class RegistrationTests
    {
        private readonly RegisterViewModel register = new RegisterViewModel();
        /// <summary>
        /// Names of changed properties, in the order they were raised, including repeats.
        /// </summary>
        private readonly List<string> changed = new List<string>();

        public RegistrationTests()
        {
            // Each test starts with only the users of the shipped database.
            TestPhone.RestoreDatabase();
            register.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        }

        [Theory]
        [InlineData("", "ABCDE-12345", "RegisterEmail", "Email is not legal!")]
        [InlineData("user@example.com", "", "RegisterCode", "Code is not legal!")]
        public void AnEmptyFieldIsFlaggedAndNothingIsAsked(string email, string code, string field, string error)
        {
            register.RegisterEmail = email;
            register.RegisterCode = code;
            // Drops the names raised by the two setters above, so only what the command raises is
            // checked.
            changed.Clear();

            register.RegistrationCommand.Execute(null);

            // Exactly one name must be raised, that of the empty field, and nothing else.
            Assert.Equal(new[] { field }, changed);
            // The indexer takes a property name and gives that field's error text.
            Assert.Equal(error, register[field]);
            Assert.Equal(RegistionMode.Normal, register.Mode);
        }

        [Fact]
        public void ACodeTheServiceRefusesEndsInError()
        {
            register.RegisterEmail = "user@example.com";
            register.RegisterCode = "ABCDE-12345";

            register.RegistrationCommand.Execute(null);
            // WaitFor checks every 20 ms for up to 10 seconds, then asserts the condition.
            TestPhone.WaitFor(() => register.Mode == RegistionMode.Error);

            Assert.Equal("Registion code invalid!", register.NotifyText);
            Assert.Equal(RegistrationState.CodeInvalid, register.CurrentState);
            Assert.True(register.ShowRetry);
            Assert.False(register.IsRegistering);
            // A refused code must leave no current user in the database.
            Assert.Null(UserManager.GetInstance().GetCurrentUserInfo());

            register.RetryCommand.Execute(null);
            Assert.Equal(RegistionMode.Normal, register.Mode);
        }

        [Fact]
        public void VerifyCodeWithNoStoredUserReportsNotRegistered()
        {
            // The shipped database has no current user, so exactly one state is raised.
            Assert.Equal(WebLogWrapper.RegistrationState.NotRegister, Assert.Single(Verify()));
        }

        [Fact]
        public void VerifyCodeWithAStoredUserIsRefusedAndSetsItInvalid()
        {
            UserManager.GetInstance().AddUser(new UserInfo() { Name = "user@example.com", Code = "ABCDE-12345", Effective = true });
            // Verifying a stored user raises InvalidKey, and the stored user is then no longer
            // effective.
            Assert.Equal(WebLogWrapper.RegistrationState.InvalidKey, Assert.Single(Verify()));
            Assert.False(UserManager.GetInstance().IsCurrentUserEffective());
            // Leaves the shipped users for any later test that does not restore them itself.
            TestPhone.RestoreDatabase();
        }

        private static List<WebLogWrapper.RegistrationState> Verify()
        {
            List<WebLogWrapper.RegistrationState> states = new List<WebLogWrapper.RegistrationState>();
            RegistrationStateChangeEventHandle onChange = (s, e) => states.Add(e.State);
            RegisterHelper.GetInstance().RegistrationStateChangeEvent += onChange;
            // The states are read only after this call returns, so only states raised before it
            // returns are counted.
            RegisterHelper.GetInstance().VerifyCode();
            RegisterHelper.GetInstance().RegistrationStateChangeEvent -= onChange;
            return states;
        }
    }
}
