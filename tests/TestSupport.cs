using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using DeviceService;
using iCareFone.Manager;
using Xunit;

// The managers are singletons over one phone folder and one database: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The phone folder that the device stand-in reads, the settings database, and waiting.
    /// </summary>
    internal static class TestPhone
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "iCareFoneTests-" + Process.GetCurrentProcess().Id);

        static TestPhone()
        {
            Environment.SetEnvironmentVariable("DEVICESERVICE_ROOT", Root);
            DeviceManager.GetInstance().ConnectDevice();
        }

        public static DeviceState State
        {
            get { return DeviceManager.GetInstance().CurrentDevice.State; }
        }

        /// <summary>
        /// Plugs in a phone with no files and waits until it is read.
        /// </summary>
        public static void PlugIn()
        {
            Unplug();
            Directory.CreateDirectory(Root);
            WriteDeviceXml();
            WaitFor(() => State == DeviceState.Activity);
        }

        public static void Unplug()
        {
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
            WaitFor(() => State == DeviceState.Disconnected);
        }

        public static void WriteDeviceXml()
        {
            Device device = new Device() { DeviceName = "Test Phone", ProductType = "iPhone7,2", ProductVersion = "10.0", SerialNumber = "SN1", TotalDiskCapacity = 64L << 30 };
            // Written aside and moved in, so that the phone is never seen half written.
            string written = Path.Combine(Root, "Device.tmp");
            using (FileStream stream = File.Create(written))
            {
                new XmlSerializer(typeof(Device)).Serialize(stream, device);
            }
            File.Move(written, Path.Combine(Root, "Device.xml"));
        }

        public static string Local(string phonePath)
        {
            return Path.Combine(Root, phonePath.TrimStart('/'));
        }

        /// <summary>
        /// A phone file of the given size; sizes of megabytes are written as sparse files.
        /// </summary>
        public static string WriteFile(string phonePath, long size)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Local(phonePath)));
            using (FileStream stream = File.Create(Local(phonePath)))
            {
                stream.SetLength(size);
            }
            return phonePath;
        }

        public static bool Exists(string phonePath)
        {
            return File.Exists(Local(phonePath));
        }

        /// <summary>
        /// Puts the shipped iCareFone.db back and rereads the users.
        /// </summary>
        public static void RestoreDatabase()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shipped", "iCareFone.db"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iCareFone.db"), true);
            UserManager.GetInstance().GetCurrentUserInfo();
        }

        /// <summary>
        /// A new instance of a singleton, as the next start of the program reads it.
        /// </summary>
        public static T Reload<T>()
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }
    }

    /// <summary>
    /// An HTTP server on a free port of this machine that answers with the given handler.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LocalServer(Action<HttpListenerContext> handler)
        {
            Port = FreePort();
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(state => Answer(handler, context));
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public string Url(string path)
        {
            return "http://localhost:" + Port + path;
        }

        /// <summary>
        /// A port on which nothing listens.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private static void Answer(Action<HttpListenerContext> handler, HttpListenerContext context)
        {
            try
            {
                handler(context);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }
    }
}
