/*
 * Trigger volume that kills items entering it by sending Kill to the parent of each Item-tagged
 * collider.
 */
using UnityEngine;

public class KillZone : MonoBehaviour {
	private void OnTriggerEnter(Collider other) {
		// 触碰到地面物体(不是Item)的话直接返回
		if (!other.CompareTag ("Item"))
			return;

		// Item的Parent都会有ItemInfo,如果没有的话，就是传送平台
		if (other.transform.parent == null)
			return;

		// DontRequireReceiver lets a parent with no Kill method pass silently.
		other.transform.parent.SendMessage ("Kill", null, SendMessageOptions.DontRequireReceiver);
	}
}
