/// <summary>
/// String constants for language codes; region-suffixed codes use an underscore, and simplified
/// Chinese has both a short "zh" and a full "zh_CN" key.
/// </summary>
public static class LangKeys
{
    public const string Japan = "jp";
    public const string Korea = "ko";
    public const string ChinaHongKong = "zh_HK";
    public const string ChinaTaiwan = "zh_tw";
    public const string ChinaSimplified = "zh";
    public const string ChinaSimplifiedFull = "zh_CN";
    public const string Russia = "ru";
    public const string Turkey = "tr";
}
