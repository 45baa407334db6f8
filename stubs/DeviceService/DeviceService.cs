// Stand-in for the DeviceService phone library. A phone is a folder: its root is the environment
// variable DEVICESERVICE_ROOT, else the folder Device beside the program. A file Device.xml there
// (a serialized Device) means a phone is plugged in; while a file Trust is there too, the phone
// waits for the user to trust this computer. Phone paths such as "/DCIM/IMG_0001.JPG" name files
// under the root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

namespace DeviceService
{
    public enum DeviceState
    {
        Unknown = 0,
        UnKnow = Unknown,
        Inited,
        WaitingForTrust,
        Connected,
        /// <summary>
        /// Connected and read.
        /// </summary>
        Activity,
        Normal = Activity,
        Disconnected,
        DFU,
        WTF
    }

    /// <summary>
    /// The phone's properties, as Device.xml holds them.
    /// </summary>
    public class Device
    {
        public string DeviceName { get; set; }
        public string PhoneNumber { get; set; }
        public string SerialNumber { get; set; }
        public string ProductType { get; set; }
        public string ProductVersion { get; set; }
        public string DeviceColor { get; set; }
        public string BorderColor { get; set; }
        public long TotalDiskCapacity { get; set; }
        public long TotalDataCapacity { get; set; }
        public long TotalDataAvailable { get; set; }
        public long TotalSystemCapacity { get; set; }
        public long TotalSystemAvailable { get; set; }
    }

    public class PhotoInfoWrapper
    {
        /// <summary>
        /// The photo's path on the phone.
        /// </summary>
        public string Path { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
    }

    public class AppInfo
    {
        public string AppName { get; set; }
        public long Size { get; set; }
    }

    /// <summary>
    /// One phone and what can be done with it.
    /// </summary>
    public class DeviceInfo
    {
        public static string Root
        {
            get
            {
                return Environment.GetEnvironmentVariable("DEVICESERVICE_ROOT")
                    ?? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Device");
            }
        }

        public DeviceState State { get; set; }

        public Device Device { get; set; }

        /// <summary>
        /// Reads the phone's properties into Device; false when no phone is plugged in.
        /// </summary>
        public bool ReadDevice()
        {
            try
            {
                using (FileStream stream = File.OpenRead(LocalPath("/Device.xml")))
                {
                    this.Device = (Device)new XmlSerializer(typeof(Device)).Deserialize(stream);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The phone paths of the files under a phone folder and its subfolders; none when the
        /// folder is missing.
        /// </summary>
        public List<string> GetFiles(string folder)
        {
            string local = LocalPath(folder);
            if (!Directory.Exists(local))
            {
                return new List<string>();
            }
            return Directory.GetFiles(local, "*", SearchOption.AllDirectories).Select(PhonePath).ToList();
        }

        public long GetFileSize(string path)
        {
            return new FileInfo(LocalPath(path)).Length;
        }

        public void CopyFromDevice(string path, string localPath)
        {
            File.Copy(LocalPath(path), localPath, true);
        }

        public void CopyToDevice(string localPath, string path)
        {
            File.Copy(localPath, LocalPath(path), true);
        }

        public void DeleteFile(string path)
        {
            File.Delete(LocalPath(path));
        }

        /// <summary>
        /// The photo library: the files under DCIM.
        /// </summary>
        public List<PhotoInfoWrapper> GetPhotos()
        {
            return GetFiles("/DCIM").Select(p => new PhotoInfoWrapper() { Path = p, Name = System.IO.Path.GetFileName(p), Size = GetFileSize(p) }).ToList();
        }

        /// <summary>
        /// One folder under Applications an app, named as the app.
        /// </summary>
        public List<AppInfo> GetApps()
        {
            string local = LocalPath("/Applications");
            if (!Directory.Exists(local))
            {
                return new List<AppInfo>();
            }
            return Directory.GetDirectories(local).Select(d => new AppInfo()
            {
                AppName = System.IO.Path.GetFileName(d),
                Size = new DirectoryInfo(d).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length)
            }).ToList();
        }

        public void UninstallApp(AppInfo app)
        {
            Directory.Delete(LocalPath("/Applications/" + app.AppName), true);
        }

        /// <summary>
        /// Removes everything from the phone but its Device.xml; false when no phone is plugged
        /// in.
        /// </summary>
        public bool Erase()
        {
            string root = LocalPath("/");
            if (!File.Exists(LocalPath("/Device.xml")))
            {
                return false;
            }
            foreach (string file in Directory.GetFiles(root).Where(f => System.IO.Path.GetFileName(f) != "Device.xml"))
            {
                File.Delete(file);
            }
            foreach (string folder in Directory.GetDirectories(root))
            {
                Directory.Delete(folder, true);
            }
            return true;
        }

        private static string LocalPath(string path)
        {
            return System.IO.Path.Combine(Root, path.TrimStart('/').Replace('/', System.IO.Path.DirectorySeparatorChar));
        }

        private static string PhonePath(string localPath)
        {
            return "/" + localPath.Substring(Root.Length).TrimStart(System.IO.Path.DirectorySeparatorChar).Replace(System.IO.Path.DirectorySeparatorChar, '/');
        }
    }

    /// <summary>
    /// Watches for a phone: reports WaitingForTrust, Connected and Disconnected as they change.
    /// </summary>
    public class DeviceWatcher
    {
        private Timer timer;
        private DeviceState lastState = DeviceState.Unknown;

        public event Action<DeviceInfo> StateChanged;

        /// <summary>
        /// Looks at the phone folder twice a second.
        /// </summary>
        public void Start()
        {
            if (timer == null)
            {
                timer = new Timer(state => Poll(), null, 0, 500);
            }
        }

        private void Poll()
        {
            DeviceState state = DeviceState.Disconnected;
            if (File.Exists(System.IO.Path.Combine(DeviceInfo.Root, "Device.xml")))
            {
                state = File.Exists(System.IO.Path.Combine(DeviceInfo.Root, "Trust")) ? DeviceState.WaitingForTrust : DeviceState.Connected;
            }
            lock (this)
            {
                if (state == lastState)
                {
                    return;
                }
                lastState = state;
                if (StateChanged != null)
                {
                    StateChanged(new DeviceInfo() { State = state });
                }
            }
        }
    }
}
