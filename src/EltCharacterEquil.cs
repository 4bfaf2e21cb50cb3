/*
 * Builds the equilateral-triangle character: eye width 8, textures from the TriangleEquil folder,
 * five behaviour states, starting in Sleeping.
 */
using UnityEngine;


public class EltCharacterEquil : EltCharacterBase {
	public EltCharacterEquil(EltShapeTriEquil _eltEquil) : base(_eltEquil)
	{
		// Eye
		m_EyeWidth = 8;

		// Asset path
		m_AssetPath += "TriangleEquil/";
		
		// Loads textures
		m_TexBody = Resources.Load<Texture2D>(m_AssetPath + "Body");
		// Unlike the diamond, no warning is logged when a texture fails to load.
		m_TexEye = Resources.Load<Texture2D>(m_AssetPath + "Eye");
		m_TexPupil = Resources.Load<Texture2D>(m_AssetPath + "Pupil");
		
		// Add behaviors
		m_Behavior.AddState(CharBehavior.StateName.Sleeping, new CharBehavior_StateSleep());
		m_Behavior.AddState(CharBehavior.StateName.Idle, new CharBehavior_StateIdle());
		m_Behavior.AddState(CharBehavior.StateName.Interact, new CharBehavior_StateInteract());
		m_Behavior.AddState(CharBehavior.StateName.JumpToPos, new CharBehavior_StateJumpToPos());
		m_Behavior.AddState(CharBehavior.StateName.JumpWin, new CharBehavior_StateJumpWin());
		
		// Set initial behavior
		m_Behavior.GoToState(CharBehavior.StateName.Sleeping);
	}
}
