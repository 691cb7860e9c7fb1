/// <summary>
/// Live2Dまわりの設定
/// </summary>
public class LAppDefine
{
		// デバッグログを出すかどうか
		public static bool DEBUG_LOG = false;
}
