/*
 * Maps an EraserMode to the eraser page's state template, taken from the resources of the ancestor
 * UserControl named EraserMainView.
 */
using iCareFone.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;

namespace iCareFone.View.FullDataEraser
{
    /// <summary>
    /// 注意：本类是全盘格式化各个状态视图模板选择器
    /// </summary>
    public class EraserViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is EraserMode)
            {
                // 寻找已经定义的资源，返回本次需要使用的 DataTemplate 
                UserControl obj = VisualTreeHelperEx.GetParentObject<UserControl>(container, "EraserMainView");
                if (obj != null)
                {
                    // Erasing shows QuickEraseTemplate. A mode not listed, a missing ancestor or
                    // an item that is not an EraserMode all fall back to the base selector, which
                    // returns null.
                    switch ((EraserMode)item)
                    {
                        case EraserMode.Main:
                            // A key that is absent from the resources yields null here, not the
                            // base result.
                            return obj.TryFindResource("MainTemplate") as DataTemplate;
                        case EraserMode.Erasing:
                            return obj.TryFindResource("QuickEraseTemplate") as DataTemplate;
                        case EraserMode.Success:
                            return obj.TryFindResource("SuccessTemplate") as DataTemplate;
                        case EraserMode.Failed:
                            return obj.TryFindResource("FailedTemplate") as DataTemplate;
                        case EraserMode.Canceled:
                            return obj.TryFindResource("CanceledTemplate") as DataTemplate;
                    }
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
