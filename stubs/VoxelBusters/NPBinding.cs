// Stand-in for VoxelBusters Cross Platform Native Plugins (NPBinding and its NotificationService, Sharing, MediaLibrary, UI): no device services here; notifications are only kept, nothing is shared, a screenshot is saved as a file in the device folder.
using System;
using System.Collections.Generic;
using System.IO;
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
            File.WriteAllBytes(file, BlankFrame);
            Debug.Log("MediaLibrary: screenshot saved to " + file);
            if (_onCompletion != null)
            {
                _onCompletion(true);
            }
        }

        // A blank frame: a PNG of one black pixel (8-bit RGB).
        static readonly byte[] BlankFrame =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53,
            0xDE, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x60, 0x60, 0x60, 0x00,
            0x00, 0x00, 0x04, 0x00, 0x01, 0xF6, 0x17, 0x38, 0x55, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E,
            0x44, 0xAE, 0x42, 0x60, 0x82
        };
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
