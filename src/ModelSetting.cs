/// <summary>
/// モデル設定ファイルの内容
/// </summary>
public interface ModelSetting
{
		string GetModelFile();
		int GetTextureNum();
		/// <summary>
		/// Every indexed getter takes n from 0 up to its count getter's result minus 1.
		/// </summary>
		string GetTextureFile(int n);
		int GetHitAreasNum();
		string GetHitAreaID(int n);
		string GetHitAreaName(int n);
		string GetPhysicsFile();
		string GetPoseFile();
		/// <summary>
		/// Motions are grouped by name; GetMotionFile, GetMotionSound and the fade getters take the
		/// group name and an index inside that group.
		/// </summary>
		int GetMotionNum(string name);
		string GetMotionFile(string name, int n);
		string GetMotionSound(string name, int n);
		int GetMotionFadeIn(string name, int n);
		int GetMotionFadeOut(string name, int n);
		int GetExpressionNum();
		string GetExpressionName(int n);
		string GetExpressionFile(int n);
		int GetInitParamNum();
		string GetInitParamID(int n);
		float GetInitParamValue(int n);
		int GetInitPartsVisibleNum();
		string GetInitPartsVisibleID(int n);
		float GetInitPartsVisibleValue(int n);
}
