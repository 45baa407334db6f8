/*
 * Runs the main shell window: the constructor binds the shared main view model and loads the first
 * page into menu_frame, and the left-menu buttons navigate that frame by their position in
 * menu_systemToolBox. Side panels live in this.Flyouts; ToggleFlyout flips the named one and
 * closes the others, and most menu handlers go through it. On Loaded the window subscribes to
 * theme, opacity, registration and new-version events from singleton helpers, then starts
 * registration verification and a background version check. Handlers that can be reached from a
 * background task, such as the new-version and feedback callbacks, post their UI work through
 * DispatcherHelper. The feedback form hands its text to a native send call on a background task,
 * and the result comes back through a callback.
 */
using System;
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Threading.Tasks;

using Tenorshare.UI.Controls;
using static Tenorshare.UI.Navigation.LinkCommands;
using Tenorshare.UI.Command;
using Tenorshare.Util.Helper;
using iCareFone.MessageBox;
using iCareFone.Manager;
using iCareFone.ViewModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media;

namespace iCareFone
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// DataContext is set before any navigation, so bindings in the window resolve against the
        /// shared main view model. Index 0 marks the first left-menu entry, and the page loaded
        /// below is the same one case 0 of LeftMenuButton_Checked opens.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            this.DataContext = ViewModelLocator.GetInstance().Main;

            this.menu_systemToolBox.SelectedIndex = 0;

            // This link string is only the page path; the left-menu cases append
            // "|menu_frame|Down" or "|menu_frame|Up" after it.
            NavigateLink.Execute("View/360Care/_360CareMainView.xaml", menu_frame);
        }

        #region Menu Operation

        /// <summary>
        /// Chooses the page by the checked button's position in menu_systemToolBox.Items, so
        /// reordering the items in XAML changes which page each button opens. An index outside 0 to
        /// 2, including -1 when the sender is not an item, navigates nowhere but still closes the
        /// flyouts. Case 0 uses the Down suffix and the other two use Up.
        /// </summary>
        private void LeftMenuButton_Checked(object sender, RoutedEventArgs e)
        {
            switch (this.menu_systemToolBox.Items.IndexOf(sender))
            {
                case 0:
                    NavigateLink.Execute("View/360Care/_360CareMainView.xaml|menu_frame|Down", menu_frame);
                    break;

                case 1:
                    NavigateLink.Execute("View/AdsRemover/AdsRemover_Main.xaml|menu_frame|Up", menu_frame);
                    break;

                case 2:
                    {
                        NavigateLink.Execute("View/FullDataEraser/FullDataEraserMainView.xaml|menu_frame|Up", menu_frame);
                    } 
                    break;

                default:
                    break;
            }

            // Closes any open panel after a page switch. The "as Flyout" casts need every entry in
            // Flyouts.Items to be a Flyout.
            foreach (var item in this.Flyouts.Items)
            {
                if ((item as Flyout).IsOpen)
                {
                    (item as Flyout).IsOpen = false;
                }
            }
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press that starts on a ScrollViewer is excluded, so dragging inside scrolling
            // content does not move the window.
            if (e.ButtonState == MouseButtonState.Pressed && !(e.OriginalSource is ScrollViewer))
            {
                this.DragMove();
            }
        }

        private void Btn_MainMenu_Click(object sender, RoutedEventArgs e)
        { 
            // A WPF context menu normally opens on right click; setting IsOpen here makes a left
            // click open it too.
            Btn_MainMenu.ContextMenu.IsOpen = true;
        }

        private void menu_setting_Click(object sender, RoutedEventArgs e)
        {
            ToggleFlyout("settingsFlyout");
        }
        
        private void menu_about_Click(object sender, RoutedEventArgs e)
        {
            ToggleFlyout("aboutFlyout");
        }

        /// <summary>
        /// Public entry point so other views can open a flyout by its x:Name. It closes the others
        /// and leaves the named one open, also when it already was.
        /// </summary>
        public void OpenFlyout(string name)
        {
            // ToggleFlyout would close the target if it were already open, so IsOpen is forced
            // back to true afterwards. For example, with aboutFlyout open,
            // OpenFlyout("aboutFlyout") first toggles it closed and then reopens it. The name must
            // match a flyout's x:Name, or FindName returns null and the assignment throws.
            ToggleFlyout(name);
            ((Flyout)FindName(name)).IsOpen = true;
        }

        /// <summary>
        /// Matches names with string.Equals, which is ordinal and case-sensitive. A name that
        /// matches no flyout opens nothing but still closes every open one. For example, with
        /// settingsFlyout open, ToggleFlyout("aboutFlyout") closes settings and opens about, and a
        /// second call closes about.
        /// </summary>
        private void ToggleFlyout(string name)
        {
            foreach (var item in this.Flyouts.Items)
            {
                // 切换目标 Flyout
                if ((item as Flyout).Name.Equals(name))
                {
                    (item as Flyout).IsOpen = !(item as Flyout).IsOpen;
                }
                // 关闭除目标Flyout之外的其他Flyout
                else
                {
                    if ((item as Flyout).IsOpen)
                    {
                        (item as Flyout).IsOpen = false;
                    }
                }
            }
        }
        #endregion

        #region NewVersionAndRegistration

        /// <summary>
        /// The button and the languages menu entry (next handler) both toggle the same language
        /// panel.
        /// </summary>
        private void btn_languageChoosed_Click(object sender, RoutedEventArgs e)
        {
            this.ToggleFlyout("languageFlyout");
        }

        private void menu_languages_Click(object sender, RoutedEventArgs e)
        {
            this.ToggleFlyout("languageFlyout");
        }

        private void menu_themes_Click(object sender, RoutedEventArgs e)
        {
            this.ToggleFlyout("themesFlyout");
        }

        private void menu_register_Click(object sender, RoutedEventArgs e)
        {
            this.ToggleFlyout("registerFlyout");
        }

        private void registerFlyout_OK_Click(object sender, RoutedEventArgs e)
        {
            this.ToggleFlyout("registerFlyout");
        }

        /// <summary>
        /// The check command starts before the panel is toggled. If upgradeFlyout is already open,
        /// the toggle closes it while the check still runs.
        /// </summary>
        private void menu_upgrade_Click(object sender, RoutedEventArgs e)
        {
            (ViewModelLocator.GetInstance().Upgrade).CheckCommand.Execute(null);

            this.ToggleFlyout("upgradeFlyout");
        }

        /// <summary>
        /// The panel is closed first, and only then does the install command run.
        /// </summary>
        private void upgrade_OK_Click(object sender, RoutedEventArgs e)
        {
            this.ToggleFlyout("upgradeFlyout");

            (ViewModelLocator.GetInstance().Upgrade).InstallCommand.Execute(null);
        }

        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            MessageDialogResult result = iCareFone.MessageBox.MessageDialog.Show(System.Windows.Application.Current.MainWindow, MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to stop download?");
            // The download stops only on Yes; any other answer leaves both the download and the
            // panel as they are.
            if (result == MessageDialogResult.Yes)
            {
                (ViewModelLocator.GetInstance().Upgrade).StopCommand.Execute(null);

                this.ToggleFlyout("upgradeFlyout");
            }
        }
        #endregion

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The register and upgrade panels get their own view models here, so their bindings do
            // not resolve against the main DataContext set in the constructor.
            registerFlyout.DataContext = ViewModelLocator.GetInstance().Register;
            upgradeFlyout.DataContext = ViewModelLocator.GetInstance().Upgrade;

            // Each handler is removed before it is added, so a second Loaded does not subscribe it
            // twice. Removing a delegate that was never added does nothing.
            ThemeManager.ThemeChangedEvent -= new ThemeChangedEventHandle(ThemeManager_ThemeChangedEvent);
            ThemeManager.ThemeChangedEvent += new ThemeChangedEventHandle(ThemeManager_ThemeChangedEvent);

            ThemeManager.ThemeOpacityChangedEvent -= new ThemeOpacityChangedEventHandle(ThemeManager_ThemeOpacityChangedEvent);
            ThemeManager.ThemeOpacityChangedEvent += new ThemeOpacityChangedEventHandle(ThemeManager_ThemeOpacityChangedEvent);

            // Subscribing before VerifyCode runs lets any state change raised during verification
            // reach the menu handler.
            RegisterHelper.GetInstance().RegistrationStateChangeEvent -= new RegistrationStateChangeEventHandle(MainWindow_RegistrationStateChangeEvent);
            RegisterHelper.GetInstance().RegistrationStateChangeEvent += new RegistrationStateChangeEventHandle(MainWindow_RegistrationStateChangeEvent);
             
            // 验证是否注册
            RegisterHelper.GetInstance().VerifyCode();

            // The handler is attached before the background check starts, so a result cannot
            // arrive with no listener. This subscription has no matching removal here; the handler
            // detaches itself on its first event.
            UpgradeHelper.GetInstance().NewVersionEvent += new NewVersionEventHandle(MainWindow_NewVersionEvent);
            // 检查新版本
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Runs on a thread-pool task so the window stays responsive. Its event can
                // therefore arrive off the UI thread.
                UpgradeHelper.GetInstance().CheckNewVersion();
            });
        }

        /// <summary>
        /// Unsubscribes on the first event, so later notifications do not reopen the panel. With
        /// null args it only detaches. Otherwise it reuses menu_upgrade_Click(null, null), which
        /// runs the check command and toggles the upgrade panel.
        /// </summary>
        private void MainWindow_NewVersionEvent(object sender, iCareFone.Manager.Version args)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                UpgradeHelper.GetInstance().NewVersionEvent -= new NewVersionEventHandle(MainWindow_NewVersionEvent);
                //直接显示升级界面
                if (args != null)
                {
                    menu_upgrade_Click(null, null);
                }
            });
        }

        private void MainWindow_RegistrationStateChangeEvent(object sender, RegistrationStateChangeEventArgs args) {
            // The visibility changes touch UI elements, so they are posted to the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(()=> {
                WebLogWrapper.RegistrationState state = args.State;
                // Every listed state except Timeout and Unknown shows the four register, store,
                // upgrade-to-pro and register-item entries. Timeout collapses all four, and
                // Unknown leaves them as they were. A state that is not listed falls to default,
                // which shows them.
                switch (state)
                {
                    case WebLogWrapper.RegistrationState.NotRegister:
                    case WebLogWrapper.RegistrationState.InvalidKey:
                    case WebLogWrapper.RegistrationState.NotPurchaseAd:
                        {
                            this.menu_register.Visibility = Visibility.Visible;
                            this.menu_store.Visibility = Visibility.Visible;
                            this.menu_upgrade_to_pro.Visibility = Visibility.Visible;
                            this.menu_register_item.Visibility = Visibility.Visible;
                        }
                        break;
                    case WebLogWrapper.RegistrationState.Timeout:
                        {
                            this.menu_register.Visibility = Visibility.Collapsed;
                            this.menu_store.Visibility = Visibility.Collapsed;
                            this.menu_upgrade_to_pro.Visibility = Visibility.Collapsed;
                            this.menu_register_item.Visibility = Visibility.Collapsed;
                        }
                        break;
                    case WebLogWrapper.RegistrationState.RegistrationSucceed:
                        {
                            this.menu_register.Visibility = Visibility.Visible;
                            this.menu_store.Visibility = Visibility.Visible;
                            this.menu_upgrade_to_pro.Visibility = Visibility.Visible;
                            this.menu_register_item.Visibility = Visibility.Visible;
                        }
                        break;
                    case WebLogWrapper.RegistrationState.ShowRegistrationDialog:
                        {
                            this.menu_register.Visibility = Visibility.Visible;
                            this.menu_store.Visibility = Visibility.Visible;
                            this.menu_upgrade_to_pro.Visibility = Visibility.Visible;
                            this.menu_register_item.Visibility = Visibility.Visible;
                        }
                        break;
                    case WebLogWrapper.RegistrationState.Error:
                        {
                            this.menu_register.Visibility = Visibility.Visible;
                            this.menu_store.Visibility = Visibility.Visible;
                            this.menu_upgrade_to_pro.Visibility = Visibility.Visible;
                            this.menu_register_item.Visibility = Visibility.Visible;
                        }
                        break;
                    case WebLogWrapper.RegistrationState.Unknown:
                        break;
                    default:
                        {
                            this.menu_register.Visibility = Visibility.Visible;
                            this.menu_store.Visibility = Visibility.Visible;
                            this.menu_upgrade_to_pro.Visibility = Visibility.Visible;
                            this.menu_register_item.Visibility = Visibility.Visible;
                        }
                        break;
                }
            });
        }

        private void ThemeManager_ThemeOpacityChangedEvent(object sender, double opacity)
        {
            if (this.menu_frame_bg != null)
            {
                // The value is treated as a percentage: the frame background gets its complement
                // and each flyout background gets the fraction itself. For example, 30 sets
                // menu_frame_bg to 0.7 and every FlyoutBG border to 0.3.
                this.menu_frame_bg.Opacity = 1 - opacity / 100;
            }
            foreach (var item in this.Flyouts.Items)
            {
                // Requires each flyout to contain a Border named FlyoutBG; otherwise border is
                // null and the next line throws.
                var border = (item as Flyout).GetChildObject<Border>("FlyoutBG");
                border.Opacity = opacity / 100;
            }
        }

        private void ThemeManager_ThemeChangedEvent(object sender, OnThemeChangedEventArgs args)
        {

        }

        private void BaseImageRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                var button = sender as Controls.Buttons.BaseImageRadioButton;
                // The accent comes from the checked button's DataContext. The slider's current
                // value is then applied again, so the new accent takes the chosen opacity.
                ThemeManager.ChangeAccent(button.DataContext as iCareFoneAccent);
                ThemeManager.ChangeAccentOpacity(this.ContenBgOpacity.Value);
            }
        }

        private void ContenBgOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ThemeManager.ChangeAccentOpacity(e.NewValue);
        }

        #region Button_Click
        private void menu_feedback_Click(object sender, RoutedEventArgs e)
        {
            // Submit is turned back on every time the panel is toggled from the menu, because a
            // send disables it below.
            this.btn_submit.IsEnabled = true;

            this.ToggleFlyout("feedbackFlyout");
        }
        private void Button_Submit_Click(object sender, RoutedEventArgs e)
        {
            // Email is checked before content, and only the first empty field is marked red. Text
            // made only of spaces counts as filled.
            if (TB_Email.Text.Length == 0)
            {
                TB_Email.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else if (TB_Content.Text.Length == 0)
            {
                TB_Content.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else
            {
                // Disabled before sending, so a second click cannot start another report while one
                // is running. It stays disabled after a failure until the feedback panel is opened
                // again from the menu.
                btn_submit.IsEnabled = false;
                ReportInfo info = new ReportInfo() { ReportEmail = TB_Email.Text, ReportProblem = TB_Content.Text };
                // The callback runs on the send task, so its UI work is posted through
                // DispatcherHelper. On success the panel is open, so the toggle closes it and the
                // fields are cleared. On failure the entered text stays in place.
                SendReport(info, (p, q) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (p)
                        {
                            MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, "Submitted Successfully!");
                            ToggleFlyout("feedbackFlyout");
                            TB_Email.Text = "";
                            TB_Content.Text = "";
                        }
                        else
                        {
                            MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, "Submission Failed!");
                        }
                    });
                });
            }

        }

        /// <summary>
        /// Carries the two form values to SendReport. ReportEmail is used both inside the message
        /// body and as a separate native argument.
        /// </summary>
        public class ReportInfo
        {
            public string ReportProblem { get; set; }
            public string ReportEmail { get; set; }
        }

        /// <summary>
        /// Returns at once with 0. The real outcome arrives only through the callback: true when
        /// the native call returns 0, false for any other code or when the call throws.
        /// </summary>
        private int SendReport(ReportInfo info, Action<bool, Exception> callback)
        {
            // Only the task start happens on the calling thread, which is why the return value
            // cannot carry the outcome.
            Task.Factory.StartNew(() =>
            {
                // For example, email E and problem P give "Email: E\nProblem: P".
                string msg = "Email: " + info.ReportEmail + "\nProblem: " + info.ReportProblem;
                //修改编码,否则报错
                // Each string ends in NUL and stays pinned until the call returns.
                byte[] proversion = Encoding.UTF8.GetBytes("iCareFone Cleaner\0");
                // Pinning keeps the garbage collector from moving the array while native code
                // holds its address.
                GCHandle handle = GCHandle.Alloc(proversion, GCHandleType.Pinned);
                IntPtr ptr = handle.AddrOfPinnedObject();
                byte[] data = Encoding.UTF8.GetBytes(msg + "\0");
                GCHandle handle1 = GCHandle.Alloc(data, GCHandleType.Pinned);
                IntPtr ptr1 = handle1.AddrOfPinnedObject();
                byte[] postAddress = Encoding.UTF8.GetBytes(info.ReportEmail + "\0");
                GCHandle handle2 = GCHandle.Alloc(postAddress, GCHandleType.Pinned);
                IntPtr ptr2 = handle2.AddrOfPinnedObject();
                try
                {
                    // The pointers go in the order of the first string, the email, then the
                    // message, with a zero fourth pointer.
                    int ret = InfoReportDll.SendInfoReport(ptr, ptr2, ptr1, IntPtr.Zero);
                    if (ret != 0)
                    {
                        callback.Invoke(false, null);
                    }
                    else if (ret == 0)
                    {
                        callback.Invoke(true, null);
                    }
                }
                catch (Exception ex)
                {
                    callback.Invoke(false, ex);
                }
                finally
                {
                    // Runs whether the call returns or throws, releasing all three pins so the
                    // arrays can be moved and collected again.
                    handle.Free();
                    handle1.Free();
                    handle2.Free();
                }
            });
            return 0;
        }
        #endregion End

        #region Hyperlink_Click

        /// <summary>
        /// Logs the store visit, then hands the "purchase" link of the current version to the
        /// shell. The buy and upgrade-to-pro handlers do the same; the support, product and help
        /// handlers open their links without logging.
        /// </summary>
        private void menu_store_Click(object sender, RoutedEventArgs e)
        {
            WebLogHelper.WriteWebLog(WebLogWrapper.UserOperation.RegVisitStore);
            Process.Start(VersionManager.GetInstance().CurrentVersion.Links["purchase"]);
        }

        private void click_supportCenter_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(VersionManager.GetInstance().CurrentVersion.Links["support"]);
        }

        private void btn_buy_Click(object sender, RoutedEventArgs e)
        {
            WebLogHelper.WriteWebLog(WebLogWrapper.UserOperation.RegVisitStore);
            Process.Start(VersionManager.GetInstance().CurrentVersion.Links["purchase"]);
        }

        private void menu_faceBook_Click(object sender, RoutedEventArgs e)
        {
            WebLogHelper.WriteWebLog(WebLogWrapper.UserOperation.VisitFaceBook);
            Process.Start(VersionManager.GetInstance().CurrentVersion.Links["facebook"]);
        }

        private void link_product_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(VersionManager.GetInstance().CurrentVersion.Links["product"]);
        }

        private void btn_remindUpgrade_Click(object sender, RoutedEventArgs e)
        {
            // Toggling closes the upgrade panel when it is open.
            this.ToggleFlyout("upgradeFlyout");
        }

        private void menu_upgrade_to_pro_Click(object sender, RoutedEventArgs e)
        {
            WebLogHelper.WriteWebLog(WebLogWrapper.UserOperation.RegVisitStore);
            Process.Start(VersionManager.GetInstance().CurrentVersion.Links["purchase"]);
        }

        private void menu_help_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(VersionManager.GetInstance().CurrentVersion.Links["help"]);
        }
        #endregion

    }
}
