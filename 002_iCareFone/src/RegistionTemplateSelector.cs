/*
 * Picks the registration panel's template from a RegistionMode value by looking up a resource key
 * from the enclosing Flyout named registerFlyout. Any other kind of item, or an unlisted mode,
 * falls back to the base selector.
 */
using Tenorshare.UI.Command;
using Tenorshare.UI.Controls;
using static Tenorshare.UI.Navigation.LinkCommands;
using iCareFone.Manager;
using iCareFone.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iCareFone
{
    public class RegistionTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is RegistionMode)
            {
                RegistionMode mode;
                // ToString then TryParse turns the boxed enum back into its own value, so
                // Registering becomes "Registering" and then Registering.
                RegistionMode.TryParse<RegistionMode>(item.ToString(),out mode);
                // Assumes the container sits inside registerFlyout. TryFindResource returns null
                // when a key is missing, and in that case no template is used.
                var parentFlyout = container.GetParentObject<Flyout>("registerFlyout");

                switch (mode)
                {
                    case RegistionMode.Normal:
                        return parentFlyout.TryFindResource("NormalTemplate") as DataTemplate;

                    case RegistionMode.Registering:
                        return parentFlyout.TryFindResource("RegisteringTemplate") as DataTemplate;

                    case RegistionMode.Successful:
                        return parentFlyout.TryFindResource("SuccessfulTemplate") as DataTemplate;

                    case RegistionMode.Error:
                        return parentFlyout.TryFindResource("ErrorTemplate") as DataTemplate;

                    default:
                        break;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
