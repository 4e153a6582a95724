using System;

/// <summary>
/// One news entry. title, body and largeMessage are localisation ids; mTimestamp is milliseconds
/// since 1970 UTC or -1; type is "patch", "url-update" or "url" (arg1 holds the URL).
/// </summary>
[Serializable]
public class NewsPackageItem
{
    public string title;
    public string body;
    public string largeMessage;
    public string author;
    public long mTimestamp = -1;
    public string type;
    public string arg1;
}
