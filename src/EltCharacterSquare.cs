/*
 * Sets up a square character. It loads body, eye and pupil textures from one resource folder, logs
 * a warning for each texture that fails to load, registers five behaviour states and starts
 * asleep.
 */
using UnityEngine;

public class EltCharacterSquare : EltCharacterBase
{
    public EltCharacterSquare(EltShapeQuadBase _eltSquare)
        : base(_eltSquare)
    {
        m_EyeWidth = 8;
        m_AssetPath = "Skin/ShapesHead/inZeGame/Square/";
        // Each texture path is the folder followed by a file name. Resources.Load returns null
        // when nothing is found there, and the checks below report that case.
        m_TexBody = Resources.Load<Texture2D>(m_AssetPath + "Body");
        m_TexEye = Resources.Load<Texture2D>(m_AssetPath + "Eye");
        m_TexPupil = Resources.Load<Texture2D>(m_AssetPath + "Pupil");

        if (m_TexBody == null) Debug.LogWarning("couldn't load body texture at " + m_AssetPath + "Body");
        if (m_TexEye == null) Debug.LogWarning("couldn't load eye texture at " + m_AssetPath + "Eye");
        if (m_TexPupil == null) Debug.LogWarning("couldn't load pupil texture at " + m_AssetPath + "Pupil");

        // States are added before GoToState, so Sleeping is already registered when the character
        // enters it.
        m_Behavior.AddState(CharBehavior.StateName.Sleeping, new CharBehavior_StateSleep());
        m_Behavior.AddState(CharBehavior.StateName.Idle, new CharBehavior_StateIdle());
        m_Behavior.AddState(CharBehavior.StateName.Interact, new CharBehavior_StateInteract());
        m_Behavior.AddState(CharBehavior.StateName.JumpToPos, new CharBehavior_StateJumpToPos());
        m_Behavior.AddState(CharBehavior.StateName.JumpWin, new CharBehavior_StateJumpWin());
        m_Behavior.GoToState(CharBehavior.StateName.Sleeping);
    }
}
