/*
 * A serializable list of news entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NewsPackage
{
    public List<NewsPackageItem> items = new List<NewsPackageItem>();
}
