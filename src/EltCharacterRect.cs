/*
 * Builds the rectangle character: eye width 8, textures from the Rectangle folder, a warning
 * logged for each texture that fails to load, five behaviour states registered, and Sleeping as
 * the start state.
 */
using UnityEngine;


public class EltCharacterRect : EltCharacterBase {
	public EltCharacterRect(EltShapeQuadRect _eltRect) : base(_eltRect)
	{
		// Eye
		m_EyeWidth = 8;

		// Asset path
		m_AssetPath += "Rectangle/";
		
		// Loads textures
		m_TexBody = Resources.Load<Texture2D>(m_AssetPath + "Body");
		m_TexEye = Resources.Load<Texture2D>(m_AssetPath + "Eye");
		m_TexPupil = Resources.Load<Texture2D>(m_AssetPath + "Pupil");
		
		// Loading continues after each warning, so a missing texture is only reported in the log.
		if (m_TexBody == null)
			Debug.LogWarning("couldn't load body texture at " + m_AssetPath + "Body");
		
		if (m_TexEye == null)
			Debug.LogWarning("couldn't load eye texture at " + m_AssetPath + "Eye");
		
		if (m_TexPupil == null)
			Debug.LogWarning("couldn't load pupil texture at " + m_AssetPath + "Pupil");
		
		// Add behaviors
		m_Behavior.AddState(CharBehavior.StateName.Sleeping, new CharBehavior_StateSleep());
		// Same five states as the other polygon characters.
		m_Behavior.AddState(CharBehavior.StateName.Idle, new CharBehavior_StateIdle());
		m_Behavior.AddState(CharBehavior.StateName.Interact, new CharBehavior_StateInteract());
		m_Behavior.AddState(CharBehavior.StateName.JumpToPos, new CharBehavior_StateJumpToPos());
		m_Behavior.AddState(CharBehavior.StateName.JumpWin, new CharBehavior_StateJumpWin());
		
		// Set initial behavior
		m_Behavior.GoToState(CharBehavior.StateName.Sleeping);
	}
}
