/*
 * Runs the shared look cycle with the pupils aimed at (-1, -1).
 */
using UnityEngine;

public class CharAnimLookUpLeft : CharAnimLookPos {
	
	public CharAnimLookUpLeft():base() {
	
	}
	
	public override void Start() {
		base.Start();
		m_Pos = new Vector2(-1f, -1f);
	}
}
