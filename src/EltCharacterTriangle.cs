/*
 * Sets up the base triangle character. It loads body, eye and pupil textures from its resource
 * folder, registers the Sleeping, Idle, Interact, JumpToPos and JumpWin states and enters
 * Sleeping. No warning is logged here when a texture is missing.
 */
using UnityEngine;

public class EltCharacterTriangle : EltCharacterBase
{
    public EltCharacterTriangle(EltShapeTriBase _eltTri)
        : base(_eltTri)
    {
        m_EyeWidth = 8;
        m_AssetPath = "Skin/ShapesHead/inZeGame/TriangleBase/";
        m_TexBody = Resources.Load<Texture2D>(m_AssetPath + "Body");
        m_TexEye = Resources.Load<Texture2D>(m_AssetPath + "Eye");
        m_TexPupil = Resources.Load<Texture2D>(m_AssetPath + "Pupil");

        m_Behavior.AddState(CharBehavior.StateName.Sleeping, new CharBehavior_StateSleep());
        m_Behavior.AddState(CharBehavior.StateName.Idle, new CharBehavior_StateIdle());
        m_Behavior.AddState(CharBehavior.StateName.Interact, new CharBehavior_StateInteract());
        m_Behavior.AddState(CharBehavior.StateName.JumpToPos, new CharBehavior_StateJumpToPos());
        m_Behavior.AddState(CharBehavior.StateName.JumpWin, new CharBehavior_StateJumpWin());
        m_Behavior.GoToState(CharBehavior.StateName.Sleeping);
    }
}
