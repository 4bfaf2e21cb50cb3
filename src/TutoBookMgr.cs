/*
 * Toggles the tutorial book. Init finds or creates a "BookButton" registered with ButtonMgr.
 * Releasing the button flips the open flag, queues an open or close sound on the level's action
 * manager, and swaps the button texture. Draw shows the full-screen tutorial image while the flag
 * is set. The three textures load from Resources when the object is constructed.
 */
using UnityEngine;

/// <summary>
/// Gère l'affichage du livre de tutorial, ainsi que les images/bouton qui l'entoure
/// </summary>
public class TutoBookMgr {
	private bool m_BookIsOpen;
	private Button m_BookButton;
	private Texture2D m_BookOpen = (Texture2D)Resources.Load("Images/BookOpen");
	private Texture2D m_BookClose = (Texture2D)Resources.Load("Images/BookClose");
	private Texture2D m_TutoBk = (Texture2D)Resources.Load("Images/TutoBk");

	public TutoBookMgr()
	{
	}

	public void Init()
	{
		m_BookIsOpen=false;

		// An existing BookButton is reused as is, with no new handler or texture, so calling Init
		// twice does not attach a second toggle.
		if(MonoSingleton<ButtonMgr>.Instance.GetButton("BookButton")!=null)
		{
			m_BookButton = MonoSingleton<ButtonMgr>.Instance.GetButton("BookButton");
		}
		else
		{
			m_BookButton = new Button("BookButton", new Vector2(0.9f, 0.2f), new Vector2(80, 80));
			m_BookButton.m_Texture = ( m_BookIsOpen? m_BookOpen : m_BookClose );
			m_BookButton.InputUp += () =>
			{
				m_BookIsOpen = ! m_BookIsOpen;
				// The sound is chosen after the flip: "Sounds/OpenBk" when the book has just
				// opened, otherwise "Sounds/CloseBk".
				ActionPlaySound act = new ActionPlaySound( "Sounds/" +  (m_BookIsOpen? "OpenBk" : "CloseBk"), 1, 0 );
				LvInst.m_Inst.m_ActMgr.Add(act);
				m_BookButton.m_Texture = ( m_BookIsOpen? m_BookOpen : m_BookClose );
			};
			MonoSingleton<ButtonMgr>.Instance.AddButton(m_BookButton);
		}
	}

	public void Update()
	{
	}

	/// <summary>
	/// Changes only the flag; the button texture still shows the last state set by a click.
	/// </summary>
	public void SetBookState(bool _value)
	{
		m_BookIsOpen = _value;
	}

	public void Draw()
	{
		//if book is open, show book
		if (m_BookIsOpen)
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard), m_TutoBk);
	}
}
