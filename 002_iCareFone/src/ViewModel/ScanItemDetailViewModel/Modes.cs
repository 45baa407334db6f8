namespace iCareFone.ViewModel.ScanItemDetailViewModel
{
    /// <summary>
    /// The large-files backup page's states; LargeFilesBackupAndDeleteTemplateSelector shows one
    /// template for each.
    /// </summary>
    public enum LargeFilesBackupState
    {
        Deleting,
        Complete
    }

    /// <summary>
    /// The photo backup page's states; CompressOrDeleteTemplateSelector shows one template for
    /// each.
    /// </summary>
    public enum CompressAndDeleteViewType
    {
        Delete,
        DeleteCanceling,
        DeleteComplete,
        Compress,
        CompressCanceling,
        CompressComplete
    }
}
