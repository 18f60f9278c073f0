/*
 * Stand-ins for the smaller plugins the game imports, each with only the members the scripts call:
 * OneSignal push notifications (keeps init, handlers and tags; the host can hand it a
 * notification), NativeGallery (writes the PNG into a gallery folder under persistentDataPath),
 * the decal ProjectionRenderer, the Dreamteck spline result, and AwesomeController, the rewarded
 * video ad service, which plays no ad and calls its callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class OSNotificationPayload
{
    public string title = "";
    public string body = "";
}

public class OSNotification
{
    public OSNotificationPayload payload = new OSNotificationPayload();
}

public class OSNotificationOpenedResult
{
    public OSNotification notification = new OSNotification();
}

public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }
    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class UnityBuilder
    {
        public string appID;
        public UnityBuilder HandleNotificationReceived(NotificationReceived handler) { notificationReceived = handler; return this; }
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { notificationOpened = handler; return this; }
        public void EndInit() { initialized = true; }
    }

    static NotificationReceived notificationReceived;
    static NotificationOpened notificationOpened;
    public static bool initialized;
    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    /// <summary>The tags sent to the push service for this device.</summary>
    public static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) { return new UnityBuilder { appID = appID }; }
    public static void SendTag(string tagName, string tagValue) { tags[tagName] = tagValue; }
    public static void DeleteTag(string key) { tags.Remove(key); }

    /// <summary>Host side: a push notification arrives while the app runs.</summary>
    public static void Receive(string body)
    {
        var n = new OSNotification();
        n.payload.body = body;
        if (initialized) notificationReceived?.Invoke(n);
    }

    public static void Reset() { notificationReceived = null; notificationOpened = null; initialized = false; tags.Clear(); inFocusDisplayType = OSInFocusDisplayOption.InAppAlert; }
}

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    public static string GalleryPath(string album) { return Path.Combine(Application.persistentDataPath, "Gallery", album); }

    /// <summary>Writes the texture as a PNG into the album folder; {0} in the name is the date and time.</summary>
    public static Permission SaveToGallery(Texture2D image, string album, string filenameFormatted)
    {
        string folder = GalleryPath(album);
        Directory.CreateDirectory(folder);
        string name = string.Format(filenameFormatted, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff"));
        File.WriteAllBytes(Path.Combine(folder, name), Png.Encode(image));
        return Permission.Granted;
    }
}

/// <summary>PNG encoding of a texture (8-bit RGB), through zlib.</summary>
internal static class Png
{
    internal static byte[] Encode(Texture2D tex)
    {
        var raw = new MemoryStream();
        for (int y = tex.height - 1; y >= 0; y--)
        {
            raw.WriteByte(0);
            for (int x = 0; x < tex.width; x++)
            {
                Color c = tex.GetPixel(x, y);
                raw.WriteByte((byte)(Mathf.Clamp01(c.r) * 255)); raw.WriteByte((byte)(Mathf.Clamp01(c.g) * 255)); raw.WriteByte((byte)(Mathf.Clamp01(c.b) * 255));
            }
        }
        var z = new MemoryStream();
        using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var header = new MemoryStream();
        WriteInt(header, tex.width); WriteInt(header, tex.height);
        header.Write(new byte[] { 8, 2, 0, 0, 0 });
        Chunk(png, "IHDR", header.ToArray());
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

    static void Chunk(Stream s, string type, byte[] data)
    {
        WriteInt(s, data.Length);
        byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
        s.Write(typeBytes);
        s.Write(data);
        uint crc = 0xFFFFFFFF;
        foreach (byte[] part in new[] { typeBytes, data })
            foreach (byte b in part)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
        WriteInt(s, (int)~crc);
    }
}

namespace LlockhamIndustries.Decals
{
    /// <summary>A projected decal: it keeps its texture offset; nothing is projected here.</summary>
    public class ProjectionRenderer : MonoBehaviour
    {
        public Vector2 Offset;
    }
}

namespace Dreamteck.Splines
{
    /// <summary>Where a follower stands on its spline, from 0 to 1.</summary>
    public class SplineResult
    {
        public double percent;
        public Vector3 position;
    }
}

/// <summary>The rewarded-video ad service: an ad service is not rebuilt, so no ad plays and the
/// reward callback runs at once.</summary>
public class AwesomeController
{
    public static readonly AwesomeController instance = new AwesomeController();
    public void PlayVideo(Action onEnd) { onEnd?.Invoke(); }
}
