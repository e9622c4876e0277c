// Stands in for UnityEngine.SystemInfo (device description from the .NET runtime).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "PC";
        public static string operatingSystem => System.Environment.OSVersion.ToString() + (System.Environment.Is64BitOperatingSystem ? " 64bit" : "");
    }
}
