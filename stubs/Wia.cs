/*
 * Stand-in for the WIA scanner device (a device can't be had here). The environment variable
 * WIA_SCANNER_PAGES names a folder: while it is set, DeviceManager lists one scanner whose feeder
 * holds that folder's image files, fed in name order, one per transfer and each once a process;
 * when none is left a transfer throws WIA's paper-empty COMException. With no folder set there
 * is no device. Only the members that DocumentScanner calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace WIA
{
    public class DeviceManager
    {
        public DeviceInfos DeviceInfos { get; } = new DeviceInfos(Environment.GetEnvironmentVariable("WIA_SCANNER_PAGES"));
    }

    public class DeviceInfos : IEnumerable
    {
        readonly List<DeviceInfo> infos = new List<DeviceInfo>();

        internal DeviceInfos(string folder)
        {
            if (!string.IsNullOrEmpty(folder)) infos.Add(new DeviceInfo(Path.GetFullPath(folder)));
        }

        public int Count => infos.Count;

        /// <summary>One-based, as WIA counts.</summary>
        public DeviceInfo this[int index] => infos[index - 1];

        public IEnumerator GetEnumerator() => infos.GetEnumerator();
    }

    public class DeviceInfo
    {
        readonly string folder;

        internal DeviceInfo(string folder)
        {
            this.folder = folder;
            Properties = new Properties(new Dictionary<int, object>
            {
                [3] = "DocumentScanner stand-in",
                [5] = 0x00010001,
                [7] = "Folder scanner " + Path.GetFileName(folder),
            });
        }

        public string DeviceID => folder;

        public Properties Properties { get; }

        public Device Connect() => new Device(folder);
    }

    public class Properties
    {
        readonly Dictionary<int, object> values;

        internal Properties(Dictionary<int, object> values) { this.values = values; }

        public object GetProperty(int id) => values[id];
    }

    public class Device
    {
        internal Device(string folder) { Items = new Items(new Item(folder)); }

        public Items Items { get; }
    }

    public class Items
    {
        readonly Item item;

        internal Items(Item item) { this.item = item; }

        /// <summary>One-based, as WIA counts; the feeder is the only item.</summary>
        public Item this[int index] => index == 1 ? item : throw new ArgumentOutOfRangeException(nameof(index));
    }

    public class Item
    {
        static readonly int paperEmpty = unchecked((int)0x80210003);
        static readonly HashSet<string> fed = new HashSet<string>();
        readonly string folder;

        internal Item(string folder) { this.folder = folder; }

        /// <summary>Feeds the next page and hands it back as BMP, whatever format is asked.</summary>
        public object Transfer(string formatID)
        {
            string page;
            lock (fed)
            {
                page = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f => !fed.Contains(f));
                if (page == null) throw new COMException("There are no documents in the document feeder.", paperEmpty);
                fed.Add(page);
            }
            using (var image = System.Drawing.Image.FromFile(page))
            using (var bmp = new MemoryStream())
            {
                image.Save(bmp, System.Drawing.Imaging.ImageFormat.Bmp);
                return new ImageFile(new Vector(bmp.ToArray()));
            }
        }
    }

    public class ImageFile
    {
        internal ImageFile(Vector fileData) { FileData = fileData; }

        public Vector FileData { get; }
    }

    public class Vector
    {
        readonly byte[] data;

        internal Vector(byte[] data) { this.data = data; }

        public object get_BinaryData() => data;
    }
}
