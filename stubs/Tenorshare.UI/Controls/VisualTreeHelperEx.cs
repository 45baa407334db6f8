// Stand-in for Tenorshare.UI's VisualTreeHelperEx: finds an ancestor or a descendant of a type,
// and of a name when one is given.
using System.Windows;
using System.Windows.Media;

namespace Tenorshare.UI.Controls
{
    public static class VisualTreeHelperEx
    {
        public static T GetParentObject<T>(this DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                T element = parent as T;
                if (element != null && (string.IsNullOrEmpty(name) || element.Name == name))
                {
                    return element;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        /// <summary>
        /// Depth first. Templates not yet applied, as in a control never shown, are applied on the
        /// way so that their parts are found.
        /// </summary>
        public static T GetChildObject<T>(this DependencyObject obj, string name = null) where T : FrameworkElement
        {
            FrameworkElement element = obj as FrameworkElement;
            if (element != null)
            {
                element.ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                T found = child as T;
                if (found != null && (string.IsNullOrEmpty(name) || found.Name == name))
                {
                    return found;
                }
                found = GetChildObject<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
