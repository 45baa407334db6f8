/*
 * Delegate signatures for download progress and for extraction start, progress and completion;
 * start and completion pass plain EventArgs.
 */
using System;

namespace DriverInstaller
{
    public delegate void ProgressChangeEventHandle(DownloadProgressEventArgs arg);
    public delegate void ExtractStartEventHandel(EventArgs args);
    public delegate void ExtractProgressEventHandel(ExtractProgressEventArgs args);
    public delegate void ExtractCompleteEventHandel(EventArgs args);
}
