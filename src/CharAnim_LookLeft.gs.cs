/*
 * Runs the shared look cycle with the pupils aimed at (-1, 0).
 */
using UnityEngine;

public class CharAnimLookLeft : CharAnimLookPos {
	
	public CharAnimLookLeft():base() {
	
	}
	
	public override void Start() {
		base.Start();
		m_Pos = new Vector2(-1f, 0f);
	}
}
