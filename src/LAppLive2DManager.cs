using System.Collections.Generic;

/// <summary>
/// 画面上のLive2Dモデルを管理し、表示するモデルを切り替える。
/// </summary>
public class LAppLive2DManager
{
		private List<LAppModelProxy> models = new List<LAppModelProxy>();
		
		public static LAppLive2DManager Instance { get { return Singleton<LAppLive2DManager>.instance; } }
		
		public void AddModel(LAppModelProxy model)
		{
				models.Add(model);
		}
		
		/**
		 * sceneNoが一致するモデルだけを表示し、ほかは隠す。
		 */
		public void ChangeModelSpecify(int no)
		{
				// Models of a level that has gone are let go.
				models.RemoveAll(model => model == null);
				foreach (LAppModelProxy model in models) {
						model.gameObject.SetActive(model.sceneNo == no);
				}
		}
}
