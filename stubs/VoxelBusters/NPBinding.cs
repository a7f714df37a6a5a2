// Stand-in for VoxelBusters Cross Platform Native Plugins (NPBinding and its NotificationService, Sharing, MediaLibrary, UI): no device services here; notifications are only kept, nothing is shared, a screenshot is saved as a file in the device folder.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using VoxelBusters.NativePlugins;

public class NPBinding
{
    static NotificationService notificationService = new NotificationService();
    static Sharing sharing = new Sharing();
    static MediaLibrary mediaLibrary = new MediaLibrary();
    static VoxelBusters.NativePlugins.UI ui = new VoxelBusters.NativePlugins.UI();

    public static NotificationService NotificationService
    {
        get { return notificationService; }
    }

    public static Sharing Sharing
    {
        get { return sharing; }
    }

    public static MediaLibrary MediaLibrary
    {
        get { return mediaLibrary; }
    }

    public static VoxelBusters.NativePlugins.UI UI
    {
        get { return ui; }
    }
}

namespace VoxelBusters.NativePlugins
{
    public delegate void SharingCompletion(eShareResult _result);

    public delegate void SaveImageToGalleryCompletion(bool _saveSuccessful);

    public class NotificationService
    {
        // Scheduled local notifications by id; there is no OS to show them.
        Dictionary<string, CrossPlatformNotification> scheduled = new Dictionary<string, CrossPlatformNotification>();

        public string ScheduleLocalNotification(CrossPlatformNotification _notification)
        {
            string id = Guid.NewGuid().ToString("N");
            scheduled[id] = _notification;
            Debug.Log("ScheduleLocalNotification " + id + " at " + _notification.FireDate + ": " + _notification.AlertBody);
            return id;
        }

        public void CancelLocalNotification(string _notificationID)
        {
            if (_notificationID != null)
            {
                scheduled.Remove(_notificationID);
            }
        }
    }

    public class Sharing
    {
        // No share service (Twitter or other) exists on this machine, unless a test's own TwitterImageCommitter.TestPosts says so.
        public bool IsTwitterShareServiceAvailable()
        {
            return TwitterImageCommitter.TestPosts;
        }

        public void ShowView(ShareSheet _shareSheet, SharingCompletion _onCompletion)
        {
            Debug.Log("Sharing.ShowView: no share service, closed without sharing");
            if (_onCompletion != null)
            {
                _onCompletion(eShareResult.CLOSED);
            }
        }
    }

    public class MediaLibrary
    {
        // No gallery here: the captured frame is saved as a PNG file in the device folder's "Gallery", and the save succeeds.
        // Nothing is drawn headless, so the frame is one blank pixel.
        public void SaveScreenshotToGallery(SaveImageToGalleryCompletion _onCompletion)
        {
            string folder = Path.Combine(Application.persistentDataPath, "Gallery");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
            File.WriteAllBytes(file, BlankFramePng());
            Debug.Log("MediaLibrary: screenshot saved to " + file);
            if (_onCompletion != null)
            {
                _onCompletion(true);
            }
        }

        // The PNG signature, then a header of 1 x 1 pixels of 8-bit RGB, the zlib-packed row (its filter byte and three zero bytes), the end.
        static byte[] BlankFramePng()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
            MemoryStream row = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(row, CompressionLevel.Optimal, true))
            {
                zlib.Write(new byte[4]);
            }
            Chunk(png, "IDAT", row.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // A chunk: the data's length, the type and data, the CRC-32 of type and data.
        static void Chunk(MemoryStream png, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            byte[] word = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(word, (uint)data.Length);
            png.Write(word);
            png.Write(body);
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            png.Write(word);
        }
    }

    public class UI
    {
        // Headless: there is no touch and no popover.
        public void SetPopoverPointAtLastTouchPosition()
        {
        }
    }

    public class ShareSheet
    {
        public string Text { get; set; }

        public eShareOptions[] ExcludedShareOptions { get; set; }

        Texture2D image;

        public void AttachImage(Texture2D _texture)
        {
            this.image = _texture;
        }
    }

    public class CrossPlatformNotification
    {
        public string AlertBody { get; set; }

        public DateTime FireDate { get; set; }

        public eNotificationRepeatInterval RepeatInterval { get; set; }

        public System.Collections.IDictionary UserInfo { get; set; }

        public iOSSpecificProperties iOSProperties { get; set; }

        public AndroidSpecificProperties AndroidProperties { get; set; }

        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }

            public string AlertAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }

            public string TickerText { get; set; }
        }
    }

    public enum eNotificationRepeatInterval
    {
        NONE
    }

    // Only the type is named by src; no option is excluded by name.
    public enum eShareOptions
    {
    }

    public enum eShareResult
    {
        CLOSED
    }
}
