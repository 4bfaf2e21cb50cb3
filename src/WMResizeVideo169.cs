using System;
using System.Collections.Generic;
using UnityEngine;

public class WMResizeVideo169 : MonoBehaviour {
	public List<ScreenMgr.RATIO> m_IgnoredRatio = new List<ScreenMgr.RATIO>();

	private void Start() {
		// Ratios in the ignore list keep the authored scale.
		if (!m_IgnoredRatio.Contains(ScreenMgr.m_Ratio)) {
			float aspect = (float)Screen.height / Screen.width;
			// For a 1080x1920 portrait screen aspect is about 1.78 and divisor about 2.84, so x and z
			// are divided by 2.84.
			float divisor = 1.6f * aspect;
			Vector3 localScale = base.transform.localScale;
			if (divisor > 1f) {
				localScale.x /= divisor;
				localScale.z /= divisor;
			} else {
				localScale.x /= divisor;
			}
			base.transform.localScale = localScale;
		}
	}
}
