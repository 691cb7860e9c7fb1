/*
 * The constructor parses the setting text once into a LitJson tree, and every getter reads from it
 * on demand. An absent top-level list gives a count of 0, an absent string field null and an
 * absent number 0, so optional parts such as physics or pose read as missing. Only the motion
 * getters check n; the other indexed getters need n below their count and a list that is present.
 */
using LitJson;

/// <summary>
/// JSON形式のモデル設定ファイルを読む。
/// 例: {"model":"erika.moc","hit_areas":[{"name":"head","id":"D_REF.HEAD"}],
///      "motions":{"idle":[{"file":"idle.mtn","fade_in":500}]},"expressions":[{"name":"f0000","file":"f0000.exp.json"}]}
/// </summary>
public class ModelSettingJson : ModelSetting
{
		private JsonData json;
		
		public ModelSettingJson(string str)
		{
				json = JsonMapper.ToObject(str);
		}
		
		private JsonData List(string key)
		{
				return json.ContainsKey(key) ? json[key] : null;
		}
		
		private int Count(JsonData list)
		{
				return list == null ? 0 : list.Count;
		}
		
		private string String(JsonData data, string key)
		{
				return data != null && data.ContainsKey(key) ? (string)data[key] : null;
		}
		
		// Whole numbers are read as int by LitJson, so both kinds are taken.
		private float Float(JsonData data, string key)
		{
				if (data == null || !data.ContainsKey(key)) {
						return 0;
				}
				// Example: "fade_in":500 is stored as an int and gives 500f, while 0.5 is a double
				// and gives 0.5f.
				return data[key].IsDouble ? (float)(double)data[key] : (int)data[key];
		}
		
		private JsonData Motion(string name, int n)
		{
				JsonData motions = List("motions");
				// An unknown group or an n past its end yields null, which String turns into null
				// and Float into 0, so an absent motion has no file and a fade of 0.
				if (motions == null || !motions.ContainsKey(name) || n >= motions[name].Count) {
						return null;
				}
				return motions[name][n];
		}
		
		public string GetModelFile() { return String(json, "model"); }
		public int GetTextureNum() { return Count(List("textures")); }
		/// <summary>
		/// Texture entries are plain strings, not objects, so the element is cast directly.
		/// </summary>
		public string GetTextureFile(int n) { return (string)List("textures")[n]; }
		public int GetHitAreasNum() { return Count(List("hit_areas")); }
		public string GetHitAreaID(int n) { return String(List("hit_areas")[n], "id"); }
		public string GetHitAreaName(int n) { return String(List("hit_areas")[n], "name"); }
		public string GetPhysicsFile() { return String(json, "physics"); }
		public string GetPoseFile() { return String(json, "pose"); }
		
		public int GetMotionNum(string name)
		{
				JsonData motions = List("motions");
				return motions != null && motions.ContainsKey(name) ? motions[name].Count : 0;
		}
		
		public string GetMotionFile(string name, int n) { return String(Motion(name, n), "file"); }
		public string GetMotionSound(string name, int n) { return String(Motion(name, n), "sound"); }
		/// <summary>
		/// The float is truncated, so a fade of 500.7 becomes 500.
		/// </summary>
		public int GetMotionFadeIn(string name, int n) { return (int)Float(Motion(name, n), "fade_in"); }
		public int GetMotionFadeOut(string name, int n) { return (int)Float(Motion(name, n), "fade_out"); }
		public int GetExpressionNum() { return Count(List("expressions")); }
		public string GetExpressionName(int n) { return String(List("expressions")[n], "name"); }
		public string GetExpressionFile(int n) { return String(List("expressions")[n], "file"); }
		public int GetInitParamNum() { return Count(List("init_param")); }
		public string GetInitParamID(int n) { return String(List("init_param")[n], "id"); }
		public float GetInitParamValue(int n) { return Float(List("init_param")[n], "value"); }
		public int GetInitPartsVisibleNum() { return Count(List("init_parts_visible")); }
		public string GetInitPartsVisibleID(int n) { return String(List("init_parts_visible")[n], "id"); }
		public float GetInitPartsVisibleValue(int n) { return Float(List("init_parts_visible")[n], "value"); }
}
