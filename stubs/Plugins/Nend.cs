// Stand-in for the nend ad plugin: banners and an interstitial that print what they would show.
using System;
using UnityEngine;

namespace NendUnityPlugin.AD
{
    public class NendAdBanner : MonoBehaviour
    {
        public void Show()
        {
            Console.WriteLine("Ad banner shown: " + name);
        }

        public void Hide()
        {
            Console.WriteLine("Ad banner hidden: " + name);
        }
    }

    public class NendAdInterstitial
    {
        public static readonly NendAdInterstitial Instance = new NendAdInterstitial();
        bool loaded;

        public void Load()
        {
            loaded = true;
        }

        public void Show()
        {
            if (loaded) {
                Console.WriteLine("Ad interstitial shown");
            }
        }
    }
}
