/*
 * A WPF user control that draws device storage as a ring chart by pushing dependency property
 * values straight into named XAML elements. Each property has a static change callback that casts
 * the sender back to the control and updates arcs or text blocks. Brush properties colour the used
 * and free parts, UsedStoragePercent sets how far the used arc sweeps, and the used and free byte
 * counts are turned into display text by one shared StorageConverter.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using iCareFone.Converters;

namespace iCareFone.Controls
{
    /// <summary>
    /// Interaction logic for StoragePieControl.xaml
    /// </summary>
    public partial class StoragePieControl : UserControl
    {
        #region Variables
        /// <summary>
        /// Static, so every instance of the control formats sizes through this one converter; it is
        /// called directly from the callbacks rather than through a XAML binding.
        /// </summary>
        private static StorageConverter converter = new StorageConverter();
        private Storyboard startStoryboard = null;

        #endregion

        #region Constructors
        public StoragePieControl()
        {
            // Creates the named elements the callbacks write to. WPF does not run change callbacks
            // for registered defaults, so each element keeps its XAML settings until a property is
            // actually set.
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The storage in use as the used arc's sweep in degrees; DeviceInfoViewModel gives it
        /// negative, so the arc runs counterclockwise from the top.
        /// </summary>
        public double UsedStoragePercent
        {
            get { return (double)GetValue(UsedStoragePercentProperty); }
            set { SetValue(UsedStoragePercentProperty, value); }
        }

        /// <summary>
        /// Byte count shown as formatted text in tb_free; it is not used to compute the arc.
        /// </summary>
        public long FreeStorage
        {
            get { return (long)GetValue(FreeStorageProperty); }
            set { SetValue(FreeStorageProperty, value); }
        }
        public long TotalStorage
        {
            get { return (long)GetValue(TotalStorageProperty); }
            set { SetValue(TotalStorageProperty, value); }
        }
        public long UsedStorage
        {
            get { return (long)GetValue(UsedStorageProperty); }
            set { SetValue(UsedStorageProperty, value); }
        }
        /// <summary>
        /// One brush paints the used ring, the used arc and the used-size text, so they always
        /// share a colour.
        /// </summary>
        public SolidColorBrush UsedColorBrush
        {
            get { return (SolidColorBrush)GetValue(UsedColorBrushProperty); }
            set { SetValue(UsedColorBrushProperty, value); }
        }

        /// <summary>
        /// Also fills arc_Total, the full circle behind the used arc, so the unused part of the pie
        /// takes the free colour.
        /// </summary>
        public SolidColorBrush FreeColorBrush
        {
            get { return (SolidColorBrush)GetValue(FreeColorBrushProperty); }
            set { SetValue(FreeColorBrushProperty, value); }
        }
        #endregion

        #region Events
        /// <summary>
        /// The default is cast to long because WPF rejects a default whose type differs from the
        /// registered type; a plain 0 would box as int and registration would throw.
        /// </summary>
        public static readonly DependencyProperty TotalStorageProperty =
            DependencyProperty.Register("TotalStorage", typeof(long), typeof(StoragePieControl),
                                        new PropertyMetadata((long)0, TotalStorageChanged));

        public static readonly DependencyProperty UsedStorageProperty =
            DependencyProperty.Register("UsedStorage", typeof(long), typeof(StoragePieControl),
                                        new PropertyMetadata((long)0, UsedStorageChanged));

        public static readonly DependencyProperty FreeStorageProperty =
            DependencyProperty.Register("FreeStorage", typeof(long), typeof(StoragePieControl),
                                        new PropertyMetadata((long)0, FreeStorageChanged));

        /// <summary>
        /// Defaults to null, so the elements keep their XAML fills until a brush is supplied.
        /// </summary>
        public static readonly DependencyProperty UsedColorBrushProperty =
            DependencyProperty.Register("UsedColorBrush", typeof(SolidColorBrush), typeof(StoragePieControl),
                                        new PropertyMetadata(null, UsedColorBrushChanged));

        public static readonly DependencyProperty FreeColorBrushProperty =
            DependencyProperty.Register("FreeColorBrush", typeof(SolidColorBrush), typeof(StoragePieControl),
                                        new PropertyMetadata(null, FreeColorBrushChanged));

        public static readonly DependencyProperty UsedStoragePercentProperty =
            DependencyProperty.Register("UsedStoragePercent", typeof(double), typeof(StoragePieControl),
                                        new PropertyMetadata((double)0, UsedStoragePercentChanged));

        private static void UsedColorBrushChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            StoragePieControl control = (StoragePieControl)dependencyObject;
            // The new value is assigned unchecked; setting the property back to null leaves these
            // elements with no fill.
            control.arc_usedRing.Fill = (SolidColorBrush)e.NewValue;
            control.arc_used.Fill = (SolidColorBrush)e.NewValue;
            control.tb_used.Foreground = (SolidColorBrush)e.NewValue;
        }
        private static void FreeColorBrushChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            StoragePieControl control = (StoragePieControl)dependencyObject;
            control.arc_freeRing.Fill = (SolidColorBrush)e.NewValue;
            control.tb_free.Foreground = (SolidColorBrush)e.NewValue;
            control.arc_Total.Fill = (SolidColorBrush)e.NewValue;
        }


        private static void TotalStorageChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            StoragePieControl control = (StoragePieControl)dependencyObject;
        }
        private static void UsedStoragePercentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            StoragePieControl control = (StoragePieControl)dependencyObject;
            // The value is copied to EndAngle as is, with no clamping and no percent-to-degree
            // conversion, so the caller must already supply degrees; for example -180 sweeps half
            // the ring.
            control.arc_used.EndAngle = (double)e.NewValue;
        }
        private static void UsedStorageChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            StoragePieControl control = (StoragePieControl)dependencyObject;
            // The boxed long is passed with null parameter and culture, and the result is cast to
            // string, so the converter must return a string for a long input.
            control.tb_used.Text = (string)converter.Convert(e.NewValue, typeof(string), null, null);
        }

        private static void FreeStorageChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            StoragePieControl control = (StoragePieControl)dependencyObject;
            // Same formatting path as the used text, so both sizes share the converter's units and
            // layout.
            control.tb_free.Text = (string)converter.Convert(e.NewValue, typeof(string), null, null);
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

    }
}
