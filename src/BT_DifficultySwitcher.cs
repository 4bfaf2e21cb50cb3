/*
 * Component with no behavior of its own, storing a difficulty mode and a flag that defaults to
 * false.
 */
using UnityEngine;

public class BT_DifficultySwitcher : MonoBehaviour {
	public PlPlayerStatus.Difficulty	m_DiffMode;
	public bool							m_BtIsOnTower = false;
}
