namespace iCareFone.ViewModel.ScanItemDetailViewModel
{
    /// <summary>
    /// A large file of the phone in the large-files list.
    /// </summary>
    public class LargeFilesSelectedItem : SelectableItem
    {
        /// <summary>
        /// 0 video, 1 music, 2 other.
        /// </summary>
        public int TemplateType { get; set; }

        /// <summary>
        /// The file's path on the phone.
        /// </summary>
        public string Path { get; set; }

        public string Name { get; set; }

        public long Size { get; set; }
    }
}
