/*
 * Maps an ErasingState to its progress icon template, found in the resources of the ancestor
 * UserControl named EraserMainView, the same lookup that EraserViewTemplateSelector uses.
 */
using iCareFone.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;

namespace iCareFone.View.FullDataEraser
{
    /// <summary>
    /// 注意：本类是全盘格式化各个状态视图下图标模板选择器
    /// </summary>
    public class ProgressIconTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is ErasingState)
            {
                // 寻找已经定义的资源，返回本次需要使用的 DataTemplate 
                UserControl obj = VisualTreeHelperEx.GetParentObject<UserControl>(container, "EraserMainView");
                if (obj != null)
                {
                    // Waiting, Erasing and Over each have an icon. Any other value, an item that
                    // is not an ErasingState or a missing ancestor falls back to the base
                    // selector, which returns null.
                    switch ((ErasingState)item)
                    {
                        case ErasingState.Waiting:
                            return obj.TryFindResource("WaitingIcon") as DataTemplate;
                        case ErasingState.Erasing:
                            return obj.TryFindResource("ErasingIcon") as DataTemplate;
                        case ErasingState.Over:
                            return obj.TryFindResource("OverIcon") as DataTemplate;
                    }
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
