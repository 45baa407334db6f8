using System;
using WebLogWrapper;

namespace iCareFone.Manager
{
    public delegate void RegistrationStateChangeEventHandle(object sender, RegistrationStateChangeEventArgs args);

    public class RegistrationStateChangeEventArgs : EventArgs
    {
        public WebLogWrapper.RegistrationState State { get; set; }
    }

    /// <summary>
    /// Checks registrations with the licence service and reports the program's registration
    /// state through RegistrationStateChangeEvent.
    /// </summary>
    public class RegisterHelper
    {
        private static readonly object _lock = new object();
        private static RegisterHelper instance = null;

        public event RegistrationStateChangeEventHandle RegistrationStateChangeEvent;

        private RegisterHelper() { }

        public static RegisterHelper GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new RegisterHelper(); }
                }
            }

            return instance;
        }

        /// <summary>
        /// Asks the licence service about the email and code, and calls back with the attempt's
        /// result: a refusal gives CodeInvalid. On success a new user is stored, unless isVerify
        /// says that the stored user is being checked again, and RegistrationSucceed is raised.
        /// </summary>
        public void Register(string email, string code, Action<RegistrationState> callback, bool isVerify)
        {
            WebLogWrapper.RegistrationState answer = CWebLogWrapper.getInstance().CheckRegistration(VersionManager.GetInstance().CurrentVersion.ProductID, email, code);
            if (answer != WebLogWrapper.RegistrationState.RegistrationSucceed)
            {
                callback(RegistrationState.CodeInvalid);
                return;
            }
            if (!isVerify)
            {
                UserManager.GetInstance().AddUser(new UserInfo() { Name = email, Code = code, Effective = true, RegisterTime = DateTime.Now.ToString("s") });
                UserManager.GetInstance().GetCurrentUserInfo();
            }
            RaiseStateChange(WebLogWrapper.RegistrationState.RegistrationSucceed);
            callback(RegistrationState.Successful);
        }

        /// <summary>
        /// With no effective stored user, NotRegister is raised. A stored user is checked again;
        /// when the service refuses it, the user is set invalid and InvalidKey is raised.
        /// </summary>
        public void VerifyCode()
        {
            UserInfo user = UserManager.GetInstance().GetCurrentUserInfo();
            if (user == null || !user.Effective)
            {
                RaiseStateChange(WebLogWrapper.RegistrationState.NotRegister);
                return;
            }
            Register(user.Name, user.Code, state =>
            {
                if (state != RegistrationState.Successful)
                {
                    UserManager.GetInstance().SetUserInvalid();
                    RaiseStateChange(WebLogWrapper.RegistrationState.InvalidKey);
                }
            }, true);
        }

        private void RaiseStateChange(WebLogWrapper.RegistrationState state)
        {
            if (RegistrationStateChangeEvent != null)
            {
                RegistrationStateChangeEvent(this, new RegistrationStateChangeEventArgs() { State = state });
            }
        }
    }
}
