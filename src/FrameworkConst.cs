/// <summary>
/// Shared constants: the config separator and the asset bundle folder paths for main and split
/// bundles.
/// </summary>
public static class FrameworkConst 
{
    public const char ConfigSplitChar = ';';
    public const string AssetBundlePath = "Assets/AssetBundle/";
    //主包路径
    public const string MainAssetBundlePath = "Assets/AssetBundle/MainAB/";
    public const string SplitAssetBundlePath = "Assets/AssetBundle/SplitAB/";
}
