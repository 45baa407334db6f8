/*
 * Holds a photo's local file and its compressed file as FileInfo pairs.
 */
using System.IO;

namespace iCareFone.ViewModel.ScanItemDetailViewModel
{
    public class PhotoCompressDisplayItem
    {
        public FileInfo localFilePath;
        public FileInfo compressedFilePath;
    }
}
