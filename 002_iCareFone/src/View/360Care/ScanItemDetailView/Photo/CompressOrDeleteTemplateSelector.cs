/*
 * Chooses the DataTemplate for a CompressAndDeleteViewType value by looking up a resource on the
 * enclosing UserControl named "CompressAndDeleteView". Each cancelling state reuses the
 * in-progress template of its own operation, and each complete state gets a template of its own.
 * If the item is not that enum, the ancestor is missing, or the value matches no case, it falls
 * back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

using Tenorshare.UI.Controls;
using iCareFone.ViewModel;
using iCareFone.View._360Care.ScanItemDetailView;
using ScanItemDetailViewModel = iCareFone.ViewModel.ScanItemDetailViewModel;

namespace iCareFone.View._360Care.ScanItemDetailView.Photo
{
    public class CompressOrDeleteTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is ScanItemDetailViewModel.CompressAndDeleteViewType)
            {
                // The templates are resolved from this named ancestor's resources, so the selector
                // only works inside that view.
                var view = VisualTreeHelperEx.GetParentObject<UserControl>(container, "CompressAndDeleteView");
                if (view != null)
                {
                    switch ((ScanItemDetailViewModel.CompressAndDeleteViewType)item)
                    {
                        case ScanItemDetailViewModel.CompressAndDeleteViewType.Compress:
                        case ScanItemDetailViewModel.CompressAndDeleteViewType.CompressCanceling:
                            // TryFindResource returns null for a missing key, and the cast then
                            // yields a null template instead of throwing.
                            return (DataTemplate)view.TryFindResource("CompressTemplate");

                        case ScanItemDetailViewModel.CompressAndDeleteViewType.CompressComplete:
                            return (DataTemplate)view.TryFindResource("CompressCompleteTemplate");
                        case ScanItemDetailViewModel.CompressAndDeleteViewType.Delete:
                        case ScanItemDetailViewModel.CompressAndDeleteViewType.DeleteCanceling:
                            return (DataTemplate)view.TryFindResource("DeleteTemplate");
                        case ScanItemDetailViewModel.CompressAndDeleteViewType.DeleteComplete:
                            return (DataTemplate)view.TryFindResource("DeleteCompleteTemplate");
                    }
                }
            }
            // This line is reached for a null or non-enum item, a missing ancestor, or an enum
            // value not listed above.
            return base.SelectTemplate(item, container);
        }
    }
}
