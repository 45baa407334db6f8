using System;

namespace iCareFone.ViewModel.ScanItemDetailViewModel
{
    /// <summary>
    /// Raised by a list item each time its IsSelected is set.
    /// </summary>
    public delegate void ItemSelectChangedEventHandel(object sender, EventArgs e);
}
