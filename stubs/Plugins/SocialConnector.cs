// Stand-in for the share plugin: prints what it would share.
using System;

public static class SocialConnector
{
    public static void Share(string text, string url, string textureUrl)
    {
        Console.WriteLine("Share: " + text + " " + url);
    }
}
