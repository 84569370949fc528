using System;

public static class BuildConfig
{
    public static readonly string BuildVersion = "1.0.0";
    public static readonly bool IsTwitterEnabled = true;

    public static string BuildType
    {
        get { return Environment.GetEnvironmentVariable("GAME_BUILD_TYPE") == "debug" ? "debug" : "release"; }
    }

    public static bool IsTestConfigsEnabled
    {
        get { return BuildType == "debug"; }
    }
}
