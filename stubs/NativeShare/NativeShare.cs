// Stands in for the NativeShare plugin: each share is recorded in Shares and printed.
using System.Collections.Generic;

public static class NativeShare
{
    public static readonly List<string> Shares = new List<string>();

    static NativeShare() { UnityEngine.Engine.Resetting += Shares.Clear; }

    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        var share = body + " | " + filePath;
        Shares.Add(share);
        UnityEngine.Debug.Log("NativeShare: " + share);
    }
}
