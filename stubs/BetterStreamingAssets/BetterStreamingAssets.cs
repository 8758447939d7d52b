// Stand-in for the BetterStreamingAssets package: reads the StreamingAssets folder (on Android it
// reads inside the APK; here the folder is Application.streamingAssetsPath). Paths are relative to it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class BetterStreamingAssets
{
    static string root;
    public static void Initialize() { root = Application.streamingAssetsPath; }
    static string Root => root ?? throw new InvalidOperationException("BetterStreamingAssets is not initialized");
    static string Full(string path) => Path.Combine(Root, path.TrimStart('/', '\\'));
    public static string[] GetFiles(string path) => GetFiles(path, "*");
    public static string[] GetFiles(string path, string searchPattern)
    {
        var dir = Full(path);
        return Directory.GetFiles(dir, searchPattern).OrderBy(f => f, StringComparer.Ordinal).Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/')).ToArray();
    }
    public static byte[] ReadAllBytes(string path) => File.ReadAllBytes(Full(path));
    public static string ReadAllText(string path) => File.ReadAllText(Full(path));
}
