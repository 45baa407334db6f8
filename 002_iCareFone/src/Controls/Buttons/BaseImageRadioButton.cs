using System.Windows.Controls;

namespace iCareFone.Controls.Buttons
{
    /// <summary>
    /// A radio button that shows a picture as its content, one for each theme.
    /// </summary>
    public class BaseImageRadioButton : RadioButton
    {
    }
}
