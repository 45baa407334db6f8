/*
 * Backs a registration form. The email and code fields are validated through IDataErrorInfo, and
 * RegistrationCommand sends them to RegisterHelper on a worker task. Mode decides which buttons
 * show (OK, Buy Now, Register, Retry), and CurrentState sets NotifyText from the result code. The
 * command moves Mode to Registering, the callback moves it to Successful or Error, and
 * RetryCommand returns it to Normal.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using WebLogWrapper;
using Tenorshare.UI.Command;
using Tenorshare.Util;
using iCareFone.Manager;
using System.Windows;
using Tenorshare.UI.Navigation;
using Tenorshare.Util.Helper;

namespace iCareFone.ViewModel
{
    public class RegisterViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Binding Members

        private string registerEmail = string.Empty;
        public string RegisterEmail
        {
            get { return registerEmail; }
            set
            {
                // The field is cleared before the comparison. Any non-empty value is therefore
                // stored and notified even if it equals the old one, while an empty value leaves
                // the field empty and raises nothing.
                registerEmail = string.Empty;//去掉邮件的默认值
                if (this.registerEmail.Equals(value))
                    return;
                registerEmail = value;
                RaisePropertyChanged("RegisterEmail");
            }
        }

        private string registerCode = string.Empty;
        public string RegisterCode
        {
            get { return registerCode; }
            set
            {
                // Same rule as RegisterEmail: the old value is dropped first, so only a non-empty
                // value raises a change.
                registerCode = string.Empty;//去掉注册码的默认值
                if (this.registerCode.Equals(value))
                    return;
                registerCode = value;
                RaisePropertyChanged("RegisterCode");

            }
        }

        private bool isRegistering;
        public bool IsRegistering
        {
            get { return isRegistering; }
            set { isRegistering = value; RaisePropertyChanged("IsRegistering"); }
        }

        private bool showRetry;
        public bool ShowRetry
        {
            get { return showRetry; }
            set { showRetry = value; RaisePropertyChanged("ShowRetry"); }
        }

        private bool showBuyNow = true;
        public bool ShowBuyNow
        {
            get { return showBuyNow; }
            set { showBuyNow = value; RaisePropertyChanged("ShowBuyNow"); }
        }

        private bool showRegister = true;
        public bool ShowRegister
        {
            get { return showRegister; }
            set { showRegister = value; RaisePropertyChanged("ShowRegister"); }
        }

        private bool showOK;
        public bool ShowOK
        {
            get { return showOK; }
            set { showOK = value; RaisePropertyChanged("ShowOK"); }
        }

        private string notifyText;

        public string NotifyText
        {
            get { return notifyText; }
            set { notifyText = value; RaisePropertyChanged("NotifyText"); }
        }

        /// <summary>
        /// Starts at Normal, matching the initial true values of ShowBuyNow and ShowRegister.
        /// </summary>
        private RegistionMode mode = RegistionMode.Normal;

        public RegistionMode Mode
        {
            get { return mode; }
            set
            {
                // Setting the current mode again does nothing, so the Show flags are rewritten
                // only on a real change.
                if (this.mode == value)
                    return;

                mode = value;

                switch (mode)
                {
                    case RegistionMode.Normal:
                        this.ShowOK = false;
                        this.ShowBuyNow = true;
                        this.ShowRegister = true;
                        this.ShowRetry = false;
                        break;
                    case RegistionMode.Registering:
                        this.ShowOK = false;
                        this.ShowBuyNow = false;
                        this.ShowRegister = false;
                        this.ShowRetry = false;
                        break;
                    case RegistionMode.Successful:
                        this.ShowOK = true;
                        this.ShowBuyNow = false;
                        this.ShowRegister = false;
                        this.ShowRetry = false;
                        break;
                    // After a failed attempt Register is hidden and Retry is shown; RetryCommand
                    // returns to Normal, which brings Register back.
                    case RegistionMode.Error:
                        this.ShowOK = false;
                        this.ShowBuyNow = true;
                        this.ShowRegister = false;
                        this.ShowRetry = true;
                        break;
                }
                RaisePropertyChanged("Mode");
            }
        }

        private RegistrationState currentState;

        public RegistrationState CurrentState
        {
            get { return currentState; }
            set
            {
                currentState = value;
                // Registering, InvalidParameters, UnknownError and All leave NotifyText unchanged,
                // so after those results it still shows the text set when the attempt began.
                switch (currentState)
                {
                    case RegistrationState.Registering:
                        break;
                    case RegistrationState.Successful:
                        this.NotifyText = "Registered successfully!";
                        break;
                    case RegistrationState.CodeInvalid:
                        this.NotifyText = "Registion code invalid!";
                        break;
                    case RegistrationState.EmailInvalid:
                        this.NotifyText = "Registion email invalid!";
                        break;
                    case RegistrationState.ReachTimeLimit:
                        this.NotifyText = "Registion code out of time!";
                        break;
                    case RegistrationState.ReachNumberLimit:
                        this.NotifyText = "Registion code out of number limit!";
                        break;
                    case RegistrationState.InvalidParameters:
                    case RegistrationState.UnknownError:
                    case RegistrationState.All:
                        break;
                }
                RaisePropertyChanged("CurrentState");
            }
        }

        public RelayCommand RegistrationCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // An empty field is re-set and its change raised by hand, because the setter
                    // returns early on empty values; this makes the binding re-read the field and
                    // its validation. Each click handles only the first empty field.
                    if (string.IsNullOrEmpty(this.RegisterEmail))
                    {
                        this.RegisterEmail = string.Empty;
                        this.RaisePropertyChanged("RegisterEmail");
                    }
                    else if (string.IsNullOrEmpty(this.RegisterCode))
                    {
                        this.RegisterCode = string.Empty;
                        this.RaisePropertyChanged("RegisterCode");
                    }
                    else
                    {
                        // IsRegistering stays true until the callback clears it, whatever the
                        // result.
                        this.IsRegistering = true;
                        this.NotifyText = "Verify registion code...";

                        this.Mode = RegistionMode.Registering;

                        Task.Factory.StartNew(() =>
                       {
                           // The email and code are read on the worker task, when it runs.
                           RegisterHelper.GetInstance().Register(this.RegisterEmail,
                               this.RegisterCode,
                               callback =>
                               {
                                   // CurrentState is set before Mode, so NotifyText already holds
                                   // the result message when the buttons change.
                                   this.CurrentState = callback;
                                   if (callback == RegistrationState.Successful)
                                   {
                                       // A web log entry is written only for a successful
                                       // registration.
                                       WebLogHelper.WriteWebLog(UserOperation.AppInstalled);
                                       this.Mode = RegistionMode.Successful;
                                   }
                                   else
                                   {
                                       this.Mode = RegistionMode.Error;
                                   }
                                   this.IsRegistering = false;
                               }, false);
                       });
                    }
                }, null);
            }
        }

        public RelayCommand RetryCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    this.Mode = RegistionMode.Normal;
                }, null);
            }
        }


        public string Error
        {
            // The object-level error is always empty; all validation is per property, in the
            // indexer.
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                // Returns an error text when the email or code fails its format check. Null means
                // valid, and any other property name is never checked.
                if (propertyName == "RegisterEmail" && !Verify.IsEmail(this.RegisterEmail))
                {
                    return "Email is not legal!";
                }

                if (propertyName == "RegisterCode" && !Verify.IsRegistrationCode(this.RegisterCode))
                {
                    return "Code is not legal!";
                }

                return null;
            }
        }

        #endregion
    }
}
