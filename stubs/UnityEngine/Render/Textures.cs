// Stands in for Unity's textures, sprites, Graphics blits and ScreenCapture: sizes and records, no pixels.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum FilterMode { Bilinear }
    public enum RenderTextureFormat { ARGB32 }
    public enum RenderTextureReadWrite { Default }

    public class Texture : Object
    {
        protected Texture() { }
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        // A 1x1 transparent PNG, standing in for any encoded image.
        internal static readonly byte[] BlankPng = System.Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // There are no pixels: reading the screen and uploading change nothing.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
            : this(width, height, depth) { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
        public void Release() { }
    }

    public class Sprite : Object
    {
        Sprite() { }
    }

    public static class Graphics
    {
        // Read by tests: how many blits ran and where the last one drew.
        public static int BlitCount;
        public static RenderTexture LastDestination;

        static Graphics() { Engine.Resetting += () => { BlitCount = 0; LastDestination = null; }; }

        public static void Blit(Texture source, RenderTexture dest) { BlitCount++; LastDestination = dest; }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { Blit(source, dest); }
    }

    public static class ScreenCapture
    {
        public static readonly List<string> Captures = new List<string>();

        static ScreenCapture() { Engine.Resetting += () => Captures.Clear(); }

        // Writes a blank PNG; a relative name lands in persistentDataPath, as on a phone.
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Texture2D.BlankPng);
            Captures.Add(path);
            Debug.Log("ScreenCapture: " + path);
        }
    }
}
