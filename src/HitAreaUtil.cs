using UnityEngine;

/// <summary>
/// 当たり判定の表示
/// </summary>
public class HitAreaUtil
{
		// The stand-in renderer draws nothing, so the rectangle is not drawn.
		public static void DrawRect(Matrix4x4 matrix, float minX, float minY, float maxX, float maxY)
		{
		}
}
