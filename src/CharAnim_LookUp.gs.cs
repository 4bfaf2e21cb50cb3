/*
 * Runs the shared look cycle with the pupils aimed at (0, -1).
 */
using UnityEngine;

public class CharAnimLookUp : CharAnimLookPos {
	
	public CharAnimLookUp():base() {
	
	}
	
	public override void Start() {
		base.Start();
		m_Pos = new Vector2(0f, -1f);
	}
}
