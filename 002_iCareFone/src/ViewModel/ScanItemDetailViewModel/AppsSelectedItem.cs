using DeviceService;

namespace iCareFone.ViewModel.ScanItemDetailViewModel
{
    /// <summary>
    /// An app of the phone in the apps list.
    /// </summary>
    public class AppsSelectedItem : SelectableItem
    {
        public AppInfo Info { get; set; }
    }
}
