/*
 * Returns the last path segment of a URL, e.g. "c.png" for "/a/b/c.png?x=1" on a host.
 */
using System;
using System.IO;

public class UriHelper
{
	public static string GetFileName(string url)
	{
		return Path.GetFileName(new Uri(url).AbsolutePath);
	}
}
