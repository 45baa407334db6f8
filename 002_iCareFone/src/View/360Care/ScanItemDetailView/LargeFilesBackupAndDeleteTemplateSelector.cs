/*
 * Picks the data template for a LargeFilesBackupState value. It looks the template up in the
 * resources of an ancestor UserControl named "BackupAndDeleteView". Deleting maps to
 * DeleteTemplate and Complete to DeleteCompleteTemplate. A null item, any other state or a missing
 * ancestor falls back to the base selector.
 */
using iCareFone.ViewModel;
using System.Windows;
using System.Windows.Controls;
using ScanItemDetailViewModel = iCareFone.ViewModel.ScanItemDetailViewModel;

namespace iCareFone.View._360Care.ScanItemDetailView
{
    public class LargeFilesBackupAndDeleteTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return base.SelectTemplate(item, container);
            }

            // The container's ancestors are searched by name, so the template resources must sit
            // on that named control.
            var frameworkElement = Tenorshare.UI.Controls.VisualTreeHelperEx.GetParentObject<UserControl>(container, "BackupAndDeleteView");
            if (frameworkElement != null)
                switch ((ScanItemDetailViewModel.LargeFilesBackupState)item)
                {
                    case ScanItemDetailViewModel.LargeFilesBackupState.Deleting:
                        // TryFindResource returns null for a missing key, and the cast then yields
                        // a null template.
                        return (DataTemplate)frameworkElement.TryFindResource("DeleteTemplate");
                    case ScanItemDetailViewModel.LargeFilesBackupState.Complete:
                        return (DataTemplate)frameworkElement.TryFindResource("DeleteCompleteTemplate");
                }

            return base.SelectTemplate(item, container);
        }
    }


}
