/*
 * Converts screen pixels to model units measured from the screen centre and forwards drags, taps,
 * flicks and, after StartAccel, acceleration to the model. SetupView must run before any touch,
 * because unitsPerPixel is 0 until then and every point would map to 0.
 */
using UnityEngine;

/// <summary>
/// 画面の座標をモデルの座標にして、タッチと加速度をモデルに渡す。
/// The model's canvas (2 units wide in model coordinates) is fitted into the screen, centred.
/// </summary>
public class LAppView
{
		// これ以上動いたらフリック(画面幅に対する割合)
		private const float FlickRate = 0.1f;
		
		private LAppModel model;
		private float unitsPerPixel;
		private Vector3 touchStart;
		private bool accel = false;
		
		public LAppView(LAppModel model, Transform transform)
		{
				this.model = model;
		}
		
		public void StartAccel()
		{
				accel = true;
		}
		
		// 幅か高さのどちらかで画面に合わせる
		public void SetupView(float width, float height)
		{
				// Example: a 1000 by 1000 canvas on an 800 by 600 screen gives max(0.0025,
				// 0.00333) = 0.00333, so the height fits and x spans about ±1.33.
				unitsPerPixel = Mathf.Max(2f / Screen.width, 2f * height / width / Screen.height);
		}
		
		public void Update(Vector3 acceleration)
		{
				if (accel) {
						model.setAccel(acceleration.x, acceleration.y, acceleration.z);
				}
		}
		
		private float ToModelX(Vector3 p)
		{
				return (p.x - Screen.width / 2f) * unitsPerPixel;
		}
		
		private float ToModelY(Vector3 p)
		{
				return (p.y - Screen.height / 2f) * unitsPerPixel;
		}
		
		// ドラッグは-1..1
		private void Drag(Vector3 p)
		{
				model.setDrag(Mathf.Clamp(ToModelX(p), -1f, 1f), Mathf.Clamp(ToModelY(p), -1f, 1f));
		}
		
		public void TouchesBegan(Vector3 p)
		{
				touchStart = p;
				Drag(p);
		}
		
		public void TouchesMoved(Vector3 p)
		{
				Drag(p);
		}
		
		/**
		 * 指を離したとき、ほとんど動いていなければタップ、動いていればフリック(始点で判定)
		 */
		public void TouchesEnded(Vector3 p)
		{
				model.setDrag(0, 0);
				// The threshold is a tenth of the screen width, 80 pixels on an 800-wide screen.
				if (Vector3.Distance(touchStart, p) < Screen.width * FlickRate) {
						model.TapEvent(ToModelX(p), ToModelY(p));
				} else {
						model.FlickEvent(ToModelX(touchStart), ToModelY(touchStart));
				}
		}
}
