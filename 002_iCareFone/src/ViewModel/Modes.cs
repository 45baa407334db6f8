namespace iCareFone.ViewModel
{
    /// <summary>
    /// The register flyout's states; RegistionTemplateSelector shows one template for each.
    /// </summary>
    public enum RegistionMode
    {
        Normal,
        Registering,
        Successful,
        Error
    }

    /// <summary>
    /// The upgrade flyout's states; UpgradeTemplateSelector shows one template for each.
    /// </summary>
    public enum UpgradeMode
    {
        Checking,
        None,
        New,
        Download,
        Upgrade
    }

    /// <summary>
    /// The Full Data Eraser page's states; EraserViewTemplateSelector shows one template for each.
    /// </summary>
    public enum EraserMode
    {
        Main,
        Erasing,
        Success,
        Failed,
        Canceled
    }

    /// <summary>
    /// The progress of an erase, as its icon shows it.
    /// </summary>
    public enum ErasingState
    {
        Waiting,
        Erasing,
        Over
    }

    public enum ScanItemState
    {
        Waiting,
        Scanning,
        ScanComplete,
        Cleaning,
        CleanComplete
    }
}
