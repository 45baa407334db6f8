// Stand-in for InfoReportDll, the report sender behind Feedback: instead of sending, it writes
// the report to the folder Reports beside the program.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

public static class InfoReportDll
{
    /// <summary>
    /// The first three arguments point to NUL-terminated UTF-8 strings. Returns 0 once the report
    /// is written, 1 when a string is missing and 2 when the file cannot be written.
    /// </summary>
    public static int SendInfoReport(IntPtr product, IntPtr email, IntPtr message, IntPtr reserved)
    {
        if (product == IntPtr.Zero || email == IntPtr.Zero || message == IntPtr.Zero)
        {
            return 1;
        }
        try
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports");
            Directory.CreateDirectory(folder);
            string report = "Product: " + ReadString(product) + "\nFrom: " + ReadString(email) + "\n" + ReadString(message) + "\n";
            File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt"), report);
            return 0;
        }
        catch (IOException)
        {
            return 2;
        }
        catch (UnauthorizedAccessException)
        {
            return 2;
        }
    }

    private static string ReadString(IntPtr pointer)
    {
        int length = 0;
        while (Marshal.ReadByte(pointer, length) != 0)
        {
            length++;
        }
        byte[] bytes = new byte[length];
        Marshal.Copy(pointer, bytes, 0, length);
        return Encoding.UTF8.GetString(bytes);
    }
}
