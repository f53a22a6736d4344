// Stand-in for the cpu's USB driver and the cpu itself, a device that can't be had here.
// The cpu's memory is a file: the path in the environment variable SHARPAPP_USBCPU, else
// usbcpu.shp under SharpApp in the user's local application data folder. A cpu is plugged while
// that file exists; reading or writing an unplugged cpu throws IOException.
using System;
using System.IO;

namespace UsbCpu
{
    public class CpuPort
    {
        public const string PathVariable = "SHARPAPP_USBCPU";

        /// <summary>
        /// The window that a real driver sends its plug notices to. This stand-in only keeps it.
        /// </summary>
        public IntPtr WindowHandle { get; private set; }

        public void RegisterWindow(IntPtr handle)
        {
            WindowHandle = handle;
        }

        public string MemoryPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(PathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "SharpApp", "usbcpu.shp");
                return path;
            }
        }

        public bool IsPlugged { get { return File.Exists(MemoryPath); } }

        public int DataSize
        {
            get
            {
                CheckPlugged();
                return (int)new FileInfo(MemoryPath).Length;
            }
        }

        public byte[] ReadBlock(int offset, int count)
        {
            CheckPlugged();
            using (var stream = File.OpenRead(MemoryPath))
            {
                var block = new byte[Math.Max(0, Math.Min(count, (int)stream.Length - offset))];
                stream.Position = offset;
                int read = 0, n;
                while (read < block.Length && (n = stream.Read(block, read, block.Length - read)) > 0)
                    read += n;
                return block;
            }
        }

        public void WriteAll(byte[] data)
        {
            CheckPlugged();
            File.WriteAllBytes(MemoryPath, data);
        }

        private void CheckPlugged()
        {
            if (!IsPlugged)
                throw new IOException("Nenhuma cpu plugada na porta USB.");
        }
    }
}
