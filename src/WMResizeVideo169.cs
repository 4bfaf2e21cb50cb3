using System;
using System.Collections.Generic;
using UnityEngine;

public class WMResizeVideo169 : MonoBehaviour {
	public List<ScreenMgr.RATIO> m_IgnoredRatio = new List<ScreenMgr.RATIO>();

	private void Start() {
		// Ratios in the ignore list keep the authored scale.
		if (!m_IgnoredRatio.Contains(ScreenMgr.m_Ratio)) {
			float num = (float)Screen.height / (float)Screen.width;
			// For a 1080x1920 portrait screen num is about 1.78 and num2 about 2.84, so x and z
			// are divided by 2.84.
			float num2 = 1.6f * num;
			Vector3 localScale = base.transform.localScale;
			if (num2 > 1f) {
				localScale.x /= num2;
				localScale.z /= num2;
			} else {
				localScale.x /= num2;
			}
			base.transform.localScale = localScale;
		}
	}
}
