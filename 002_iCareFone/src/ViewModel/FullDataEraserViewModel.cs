using iCareFone.Manager;
using Tenorshare.UI.Command;
using Tenorshare.Util;
using Tenorshare.Util.Helper;
using System.Windows;
using Tenorshare.UI.Navigation;
using System.Security.Principal;
using WebLogWrapper;
using iCareFone.Byfun;



namespace iCareFone.ViewModel
{
    public class FullDataEraserViewModel : ViewModelBase
    {
        /// <summary>
        /// The eraser always opens in Main mode; the setter raises a change even for an equal
        /// value.
        /// </summary>
        public FullDataEraserViewModel()
        {
            Mode = EraserMode.Main;
        }

        private EraserMode mode;
        public EraserMode Mode
        {
            get { return mode; }
            set { mode = value; RaisePropertyChanged("Mode"); }
        }
    }
}
