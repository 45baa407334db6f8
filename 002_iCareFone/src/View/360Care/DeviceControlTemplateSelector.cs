/*
 * Picks a device picture template from a model-name string. The template keys are looked up in the
 * resources of the nearest ancestor UserControl named deviceInfoView, so several models share one
 * picture. Any other input falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;

namespace iCareFone.View._360Care
{
    /// <summary>
    /// 注意：本类是按设备型号选择设备图片的模板选择器
    /// </summary>
    public class DeviceControlTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only string items are matched; null or any other type goes straight to the base
            // result.
            if (item != null && item is string)
            {
                // 寻找已经定义的资源，返回本次需要使用的 DataTemplate 
                UserControl obj = VisualTreeHelperEx.GetParentObject<UserControl>(container, "deviceInfoView");
                // Without that named ancestor there are no resources to search, so the base result
                // is used.
                if (obj != null)
                {
                    // Matching is exact and case-sensitive: a name that is not listed, such as
                    // "iPhone 8" or "ipad", drops out of the switch to the base result.
                    switch (item.ToString())
                    {
                        case "iPad":
                        case "iPad 2":
                        case "iPad mini":
                        case "iPad 3":
                        case "iPad 4":
                        case "iPad Air WIFI":
                        case "iPad Air LTE":
                        case "iPad mini2 WIFI":
                        case "iPad mini2 LTE":
                        case "iPad Pro 9.7-inch (WiFi)":
                        case "iPad Pro 9.7-inch (Cellular)":
                        case "iPad Pro 12.9-inch (WiFi)":
                        case "iPad Pro 12.9-inch (Cellular)":
                            // If the key is missing from the ancestor's resources, TryFindResource
                            // gives null, so this returns null rather than the base result.
                            return obj.TryFindResource("ipadTemplate") as DataTemplate;
                        case "iPhone 3G":
                        case "iPhone 3GS":
                        case "iPhone 4":
                        case "iPhone 4S":
                            return obj.TryFindResource("iphone4Template") as DataTemplate;
                        case "iPhone 5":
                        case "iPhone 5C":
                        case "iPhone 5S":
                            return obj.TryFindResource("iphone5Template") as DataTemplate;
                        case "iPhone 6":
                        case "iPhone 6 Plus":
                        case "iPhone 6S":
                        case "iPhone 6S Plus":
                        // iPhone SE shares the iPhone 6 picture, not the iPhone 5 one.
                        case "iPhone SE":
                        case "iPhone 7":
                        case "iPhone 7 Plus":
                            return obj.TryFindResource("iphone6Template") as DataTemplate;
                        // Every iPod model listed, including Classic, Nano and Shuffle, uses the
                        // one ipodTemplate picture.
                        case "iPod":
                        case "iPod touch 6G":
                        case "iPod touch 5G":
                        case "iPod touch 4G":
                        case "iPod touch 3G":
                        case "iPod touch 2G":
                        case "iPod touch 1G":
                        case "iPod 1G/2G":
                        case "iPod 3G":
                        case "iPod 4G":
                        case "iPod 4G Photo/Color":
                        case "iPod 5.5G":
                        case "iPod 5G":
                        case "iPod Classic":
                        case "iPod Classic 2G":
                        case "iPod Classic 3G":
                        case "iPod Mini 1G":
                        case "iPod Mini 2G":
                        case "iPod Nano 1G":
                        case "iPod Nano 2G":
                        case "iPod Nano 3G":
                        case "iPod Nano 4G":
                        case "iPod Nano 5G":
                        case "iPod Nano 6G":
                        case "iPod Shuffle 1G":
                        case "iPod Shuffle 2G":
                        case "iPod Shuffle 3G":
                        case "iPod Shuffle 4G":
                            return obj.TryFindResource("ipodTemplate") as DataTemplate;
                    }
                }
            }
            // The base DataTemplateSelector returns null, so no template is chosen here.
            return base.SelectTemplate(item, container);
        }
    }
}
