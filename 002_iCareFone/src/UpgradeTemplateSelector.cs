/*
 * Picks the upgrade panel's template from an UpgradeMode value by looking up a resource key from
 * the enclosing Flyout named upgradeFlyout. Any other kind of item, or an unlisted mode, falls
 * back to the base selector.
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
    public class UpgradeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is UpgradeMode)
            {
                UpgradeMode mode;
                // ToString then TryParse turns the boxed enum back into the same UpgradeMode
                // value.
                UpgradeMode.TryParse<UpgradeMode>(item.ToString(), out mode);
                // Assumes the container sits inside upgradeFlyout. A missing key makes
                // TryFindResource return null, and no template is used.
                var parentFlyout = container.GetParentObject<Flyout>("upgradeFlyout");

                switch (mode)
                {
                    case UpgradeMode.Checking:
                        return parentFlyout.TryFindResource("checkingTemplate") as DataTemplate;

                    case UpgradeMode.None:
                        return parentFlyout.TryFindResource("noneTemplate") as DataTemplate;

                    case UpgradeMode.New:
                        return parentFlyout.TryFindResource("newTemplate") as DataTemplate;

                    case UpgradeMode.Download:
                        return parentFlyout.TryFindResource("downloadTemplate") as DataTemplate;

                    // This key does not follow the mode's name: Upgrade maps to "installTemplate".
                    case UpgradeMode.Upgrade:
                        return parentFlyout.TryFindResource("installTemplate") as DataTemplate;

                    default:
                        break;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
