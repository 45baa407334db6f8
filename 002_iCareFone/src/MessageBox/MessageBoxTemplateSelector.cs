/*
 * Chooses one of four message-dialog templates from a MessageDialogType value. It finds the
 * enclosing MetroWindow named "iCareFoneMessageDialog" in the visual tree and looks the template
 * up as a resource of that window under the enum member's own name.
 */
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;

namespace iCareFone.MessageBox
{
    public class MessageBoxTemplateSelector : DataTemplateSelector
    {
        // select your template depending on the dataType. The first parameter is generated
        // in your Binding-Path in xaml

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // With a null container or item, no lookup happens and the base selector's result,
            // null, is returned.
            if (container != null && item != null)
            {
                MetroWindow messageBox = VisualTreeHelperEx.GetParentObject<MetroWindow>(container, "iCareFoneMessageDialog");
                // The bound item is cast straight to the enum, so any other type throws
                // InvalidCastException here.
                MessageDialogType messageType = (MessageDialogType)item;
                // Values with no case here, such as None, fall through to the base selector, which
                // returns null.
                switch (messageType)
                {
                    case MessageDialogType.QuestionWithOKTemplate:
                        return (DataTemplate)messageBox.FindResource("QuestionWithOKTemplate");
                    case MessageDialogType.QuestionWithOKCancelTemplate:
                        return (DataTemplate)messageBox.FindResource("QuestionWithOKCancelTemplate");
                    case MessageDialogType.InformationWithOKTemplate:
                        return (DataTemplate)messageBox.FindResource("InformationWithOKTemplate");
                    case MessageDialogType.QuestionWithYesNoTemplate:
                        return (DataTemplate)messageBox.FindResource("QuestionWithYesNoTemplate");
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
