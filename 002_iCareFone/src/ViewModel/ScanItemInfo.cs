/*
 * Models one row of scan results for binding: its text, total size, cleaned size and state, each
 * raising a change when set. JunkFilesItemInfo adds ScanIndex and FileSizeArray, an eight-element
 * array created in its constructor, so it is non-null on a new item.
 */
namespace iCareFone.ViewModel
{
    public class ScanItemInfo : ViewModelBase
    {
        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; RaisePropertyChanged("Content"); }
        }

        private long size;
        public long Size
        {
            get { return size; }
            set { size = value; RaisePropertyChanged("Size"); }
        }

        private long cleanedSize = 0;
        public long CleanedSize
        {
            get { return cleanedSize; }
            set { cleanedSize = value; RaisePropertyChanged("CleanedSize"); }
        }

        private ScanItemState state;
        public ScanItemState State
        {
            get { return state; }
            set { state = value; RaisePropertyChanged("State"); }
        }

    }

    public class JunkFilesItemInfo : ScanItemInfo
    {
        public JunkFilesItemInfo()
        {
            this.FileSizeArray = new long[8];
        }

        public int ScanIndex { get; set; }
        public long[] FileSizeArray { get; set; }
    }
}
