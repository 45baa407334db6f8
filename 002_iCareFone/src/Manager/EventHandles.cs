namespace iCareFone.Manager
{
    /// <summary>
    /// A null version means there is no update to offer.
    /// </summary>
    public delegate void NewVersionEventHandle(object sender, Version args);

    public delegate void ThemeChangedEventHandle(object sender, OnThemeChangedEventArgs args);

    /// <summary>
    /// The opacity is the slider's value, 0 to 100.
    /// </summary>
    public delegate void ThemeOpacityChangedEventHandle(object sender, double opacity);
}
