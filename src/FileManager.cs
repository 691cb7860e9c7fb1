/*
 * Loads an audio clip from Resources by path; a missing asset gives null.
 */
using UnityEngine;

/// <summary>
/// Live2Dのリソース読み込み
/// </summary>
public class FileManager
{
		public static AudioClip LoadAssetsSound(string path)
		{
				return (AudioClip)Resources.Load(path);
		}
}
