/*
 * Chooses a data template for large-file list entries, looking it up in the resources of the
 * enclosing UserControl named largeFilesView.
 */
using System.Windows;
using System.Windows.Controls;
using iCareFone.ViewModel.ScanItemDetailViewModel;
using Tenorshare.UI.Controls;

namespace iCareFone.ViewModel
{
    public class _360Scan_LargeFiles_Template_Selector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is LargeFilesSelectedItem)
            {
		 	UserControl _parent = VisualTreeHelperEx.GetParentObject<UserControl>(container, "largeFilesView") as UserControl;
                if (_parent != null)
                {
                    // TemplateType 1 uses MusicTemplate, and 0 or 2 use VedioTemplate;
                    // TryFindResource returns null when the key is missing.
                    switch ((item as LargeFilesSelectedItem).TemplateType)
                    {
                        case 1:                            
                            return (DataTemplate)_parent.TryFindResource("MusicTemplate");

                        case 0:
                        case 2:                             
                            return (DataTemplate)_parent.TryFindResource("VedioTemplate");
                    }
                }
            }

            // Other items, other TemplateType values or a missing parent fall through to the base
            // selector, which returns null.
            return base.SelectTemplate(item, container);	
        }
    }
}
