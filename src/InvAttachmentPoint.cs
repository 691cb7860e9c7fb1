using UnityEngine;

/// <summary>
/// This script is meant to be attached to [white] sockets on the model.
/// It defines what kind of item can be attached to it, as well as where.
/// In this example each attachment point is actually a child bone for the most part,
/// but the item change function can also enable or disable certain renderers as well.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// Equipment slot associated with this attachment point.
	/// </summary>

	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Change the prefab used by this attachment point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
#if UNITY_EDITOR
				DestroyImmediate(mChild);
#else
				Destroy(mChild);
#endif
			}

			if (mPrefab != null)
			{
				Transform myTrans = transform;
				mChild = Instantiate(mPrefab, myTrans.position, myTrans.rotation) as GameObject;
				Transform t = mChild.transform;
				t.parent = myTrans;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
