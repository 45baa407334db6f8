using System;

namespace iCareFone.ViewModel.ScanItemDetailViewModel
{
    /// <summary>
    /// A list item that the user selects; its list counts the selection through
    /// ItemSelectChangedEvent.
    /// </summary>
    public class SelectableItem : ViewModelBase
    {
        public event ItemSelectChangedEventHandel ItemSelectChangedEvent;

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
                if (ItemSelectChangedEvent != null)
                {
                    ItemSelectChangedEvent(this, EventArgs.Empty);
                }
            }
        }
    }
}
