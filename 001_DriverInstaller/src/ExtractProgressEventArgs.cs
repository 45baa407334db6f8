/*
 * Carries an extraction progress value to ExtractProgressEventHandel subscribers.
 */
using System;

namespace DriverInstaller
{
    public class ExtractProgressEventArgs : EventArgs
    {
        public double Value { get; set; }
    }
}
