/*
 * Runs a book-style screen that lists the player's badges by category, plus an evolution page and
 * a goal page. Init fills the per-category badge lists from the saved chapter and level status.
 * SetBtPolydex then instantiates the card prefab that Init loads, and Start lays out the GUI and
 * builds a BadgeButton for each badge. AddCrtLevelBadge adds later badges, their buttons and their
 * recto/verso pairings. Open and Close switch input between the book and the game, and the host
 * drives Update, FixedUpdate and OnGUI, which do nothing while m_IsActive is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class Polydex
{
	/// <summary>
	/// Wraps one BadgeInfo, loads its four textures once at construction, and links to its
	/// BadgeButton and to the partner badge on the other side of the same card.
	/// </summary>
	public class Badge
	{
		public TutoBk.BadgeInfo GetInfo(){ return m_Info; }
		public bool IsPowerCat(){ return m_Info.m_Category == TutoBk.BadgeInfo.Category.Power;  }
		public Texture2D GetTexture() { return m_Tex; }
		public Texture2D GetSelTexture() { return m_SelTex; }
		public Texture2D GetCardTexture() {  return m_CardTex; }
		public Texture2D GetBadgeTexture() {  return m_BadgeTex; }
		public string GetName() { return m_Info.m_Name; }
		public string GetDescription() { return m_Info.m_Description; }
		public bool IsUltimateBadge() { return m_Info.m_IsUltimate; }
		public TutoBk.BadgeInfo.Category GetCategory() { return m_Info.m_Category; }
		public Vector2 GetPos() { return m_Info.m_Pos; }
		public bool IsUnlocked() { return m_IsUnlocked;  }
		public void SetUnlocked( bool _unlocked ) { m_IsUnlocked = _unlocked; }
		public Badge GetFlippedBadge() { return m_FlippedBadge;  }
		/// <summary>
		/// Called in pairs by ComputeFlippedBadge: the badge that names a verso gets true and its
		/// partner gets false.
		/// </summary>
		public void SetFlippedBadge( Badge _Badge , bool _IsRecto )
		{
			m_FlippedBadge = _Badge;
			m_Info.m_IsRecto = _IsRecto;
			// Compute the good texture for the badge button //
			if (m_Info.m_IsRecto == false && _Badge.IsPowerCat() == false)
			{
				// Runs only for the verso side whose partner is not a Power badge. The button
				// textures are reloaded through GetFullPath after m_IsRecto was set above, and the
				// button, if one exists yet, is told to rebuild from them.
				m_Tex = Resources.Load<Texture2D>( m_Info.GetFullPath() );
				m_SelTex = Resources.Load<Texture2D>( m_Info.GetFullPathSelected() );
				if (m_Button != null) m_Button.RecomputeTextures();
			}
		}
		public bool IsRecto() { return m_Info.m_IsRecto;  } 
		public string GetVersoBadgeName() { return m_Info.m_VersoName; }
		public void SetButton( BadgeButton _Bt ) { m_Button = _Bt; }

		public Badge() {}
		/// <summary>
		/// Resources.Load returns null for a path with no asset, so a bad path in the info leaves
		/// that texture null instead of failing here.
		/// </summary>
		public Badge( TutoBk.BadgeInfo _Info )
		{
			m_Info = _Info;
			m_Tex = Resources.Load<Texture2D>( m_Info.GetFullPath() );
			m_SelTex = Resources.Load<Texture2D>( m_Info.GetFullPathSelected() );
			m_CardTex = Resources.Load<Texture2D>( m_Info.m_CardTexPath );
			m_BadgeTex = Resources.Load<Texture2D>( m_Info.m_BadgeTexPath );
		}

		TutoBk.BadgeInfo m_Info;
		Texture2D m_Tex;
		Texture2D m_SelTex;
		Texture2D m_CardTex;
		Texture2D m_BadgeTex;
		bool m_IsUnlocked;
		/// <summary>
		/// Set by CreateBadgeButton through SetButton and null before that. Open,
		/// RemoveAllBadgeHighlight, SetHighlightedBadge and FlipBadge dereference it, so every
		/// badge they reach must already have a button.
		/// </summary>
		public BadgeButton m_Button;

		/// <summary>
		/// The other side of a recto/verso pair, or null. ComputeFlippedBadge sets it on both
		/// badges at once, so A pointing to B means B points to A.
		/// </summary>
		Badge m_FlippedBadge;
	}

	/// <summary>
	/// Holds one evolution entry's info together with its character texture and its shield value
	/// texture, both loaded at construction. DrawEvoPage and ComputeInputEvoPage read them.
	/// </summary>
	public class EvoDisplay
	{
		public string GetName() { return m_Info.m_Name; }
		public TutoBk.EvoInfo GetInfo() { return m_Info; }
		public Texture2D GetCharTex() { return m_CharTex; }
		public Texture2D GetValueTex() { return m_ValueTex; }

		public EvoDisplay() {}
		public EvoDisplay( TutoBk.EvoInfo _Info ) 
		{
			m_Info = _Info;
			m_CharTex = Resources.Load<Texture2D>( _Info.m_CharTexPath );
			m_ValueTex = Resources.Load<Texture2D>( _Info.m_ShieldValuePath );
		}

		TutoBk.EvoInfo m_Info;
		Texture2D m_CharTex;
		Texture2D m_ValueTex;
		Texture2D m_ShieldTex;
	}



	// Goal Text
	public GameObject m_GoTextGoal;

	// Input Management
	public bool m_IsActive = true;
	/// <summary>
	/// When false, Open(List) returns right after marking the opening frame, and OnClickBtPolydex
	/// neither opens nor closes the book.
	/// </summary>
	bool m_IsBtOpenActive = true;
	BT_Polydex m_BtPolydex;

	// Goal Sheperd
	public GameObject m_Shepherd;

	// Categories Management
	TutoBk.BadgeInfo.Category m_CrtCategory = TutoBk.BadgeInfo.Category.Goal;

	// Polydex opening state management //
	bool m_OpeningFrame = false;

	// ActionMgr
	ActionMgr m_ActMgr = new ActionMgr();

	// ActionMgr Goal Bubble
	ActionMgr m_ActMgrGoal = new ActionMgr();

	// Badge Management
	Dictionary<TutoBk.BadgeInfo.Category , List<Badge> > m_DBadgesPerCat = new Dictionary<TutoBk.BadgeInfo.Category , List<Badge>>();
	/// <summary>
	/// Start creates only the Triangle, Quad and Power keys. CreateBadgeButton indexes this
	/// dictionary by the badge's category, so a badge of any other category would throw
	/// KeyNotFoundException there. It also means UpdateDisplayedBadges leaves no button active on
	/// the Evolution or Goal pages.
	/// </summary>
	Dictionary<TutoBk.BadgeInfo.Category , List<BadgeButton> > m_DBadgeBtPerCat = new Dictionary<TutoBk.BadgeInfo.Category , List<BadgeButton> >();

	/// <summary>
	/// Badges to present on the next Open. The first one is selected and its category shown, each
	/// gets an appear animation, and Close empties the list.
	/// </summary>
	List<Badge> m_LFocusedBadge = new List<Badge>();

	// Array for Evolution
	List<EvoDisplay> m_LEvoDisplay = new List<EvoDisplay>();


	// Badge Display //
	Vector2 m_BadgeSize = new Vector2( 100.0f , 100.0f );
	Vector2 m_BadgeDisplayPos = new Vector2( 100.0f , 180.0f );
	Vector2 m_BadgeDisplaySpacing = new Vector2( 10.0f , 5.0f );


	// Texture Management //
	Rect m_RBlackBorder;
	Rect m_RBook;
	Rect m_ROpenBook;
	Rect m_RBg;
	Rect m_RInputBg;
	Rect m_RInputBgTitle;

	Texture2D m_BookClosedTex;
	Texture2D m_BookOpenTex;
	Texture2D m_BgTex;
	Texture2D m_TexBlackBg;
	Texture2D m_CardRectoTex;
	Texture2D m_CardVersoTex;
	Texture2D m_CardFlipBtTex;

	// Category Management //
	Texture2D m_CatTriTex;
	Texture2D m_CatQuadTex;
	Texture2D m_CatPowTex;
	Texture2D m_CatEvoTex;

	Texture2D m_CatEvoMark;
	Texture2D m_CatTriMark;
	Texture2D m_CatQuadMark;
	Texture2D m_CatPowMark;
	Texture2D m_CatGoalMark;

	Texture2D m_CrtCatMarkTex;

	Texture2D m_LabelCatBgTex;
	Texture2D m_LabelCatBgBorderLTex;
	Texture2D m_LabelCatBgBorderRTex;

	Texture2D m_LeftArrowTex;
	Texture2D m_RightArrowTex;

	Texture2D m_EvoLineTex;
	Texture2D m_ShieldTriTex;
	Texture2D m_ShieldQuadTex;

	Color m_EvoTriColor = new Color( 0.20f , 0.34f , 0.00f , 1.00f);
	Color m_EvoQuadColor = new Color( 0.39f , 0.00f , 0.14f , 1.00f);

	Color m_CatLabelColor = new Color( 0.91f , 0.76f , 0.54f);

	ButtonScreenRatio m_BtCatDown;
	ButtonScreenRatio m_BtCatUp;

	float m_CatLabelPosY = 90.0f;
	float m_CatLabelWidth = 220.0f;

	Rect m_RCatEvo;
	Rect m_RCatTri;
	Rect m_RCatQuad;
	Rect m_RCatPow;

	Rect m_RLabelCatBg;
	Rect m_RLabelCatBorderL;
	Rect m_RLabelCatBorderR;

	Rect m_RLabelCat;
	Rect m_RLabelTitle;

	Rect m_RCatMark;
	Rect m_RCatArrowL;
	Rect m_RCatArrowR;

	Rect m_RCardName;
	Rect m_RCardDesc;


	Rect m_RCard;
	Rect m_RCardFlipBt;

	Camera m_PolyDexCam;

	Badge m_SelectedBadge;
	BadgeButton m_SelectedButton;

	// Help Management //
	bool m_HelpActive;


	// Id Card information //
	public GameObject m_IDCardInstance;

	// Card //
	ActionFlipPolydexCard m_ActionFlip;

	GameObject m_CardPrefab;
	GameObject m_CardGO;

	public static Vector3 m_FlipBtHiddenPos = new Vector3( 0.0f , -1.0f , 212.0f );
	GameObject m_FlipBtRectoGO;
	GameObject m_FlipBtVersoGO;

	AutoMultiligual m_RectoDescText;
	AutoMultiligual m_VersoDescText;
	AutoMultiligual m_RectoNameText;
	AutoMultiligual m_VersoNameText;

	MeshRenderer m_RectoPicRenderer;
	MeshRenderer m_VersoPicRenderer;


	//***************************************************************
	public void Start()
	{
		// Find throws nothing when the object is missing but returns null, and the next line then
		// fails, so scene objects with these names must exist before Start runs.
		m_GoTextGoal = GameObject.Find("PolydexGoaText");
		m_GoTextGoal.GetComponent<TextMesh>().text = TextMgr.Get("Polydex.Goal");

		m_PolyDexCam = GameObject.Find("CamPolyDex").GetComponent<Camera>();

		m_IsOpened = false;

		m_SelectedBadge = null;
		m_SelectedButton = null;


		m_CardRectoTex 		= Resources.Load<Texture2D>("Images/Polydex/cardRecto");
		m_CardVersoTex 		= Resources.Load<Texture2D>("Images/Polydex/cardVerso");
		m_CardFlipBtTex 	= Resources.Load<Texture2D>("Images/Polydex/flipButton");

		m_BgTex 			= Resources.Load<Texture2D>("Images/Polydex/background");

		m_TexBlackBg 		= Resources.Load<Texture2D>( "Std/Tex/Simple/Black64" );

		m_BookClosedTex 	= Resources.Load<Texture2D>( "Images/Polydex/BookButtonClosed" );
		m_BookOpenTex 		= Resources.Load<Texture2D>( "Images/Polydex/BookButtonOpen" );

		m_CatEvoTex			= Resources.Load<Texture2D>( "Images/Polydex/evoBg" );
		m_CatTriTex			= Resources.Load<Texture2D>( "Images/Polydex/triBg" );
		m_CatQuadTex 		= Resources.Load<Texture2D>( "Images/Polydex/quadBg" );
		m_CatPowTex 		= Resources.Load<Texture2D>( "Images/Polydex/powBg" );
		
		m_CatGoalMark 		= Resources.Load<Texture2D>("Images/Polydex/Cat01");
		m_CatEvoMark 		= Resources.Load<Texture2D>("Images/Polydex/Cat02");
		m_CatTriMark 		= Resources.Load<Texture2D>("Images/Polydex/Cat03");
		m_CatQuadMark 		= Resources.Load<Texture2D>("Images/Polydex/Cat04");
		m_CatPowMark 		= Resources.Load<Texture2D>("Images/Polydex/Cat05");

		m_CrtCatMarkTex 	= m_CatGoalMark;

		m_LabelCatBgTex 	= Resources.Load<Texture2D>( "Images/Polydex/cadreM" );
		m_LabelCatBgBorderLTex 	= Resources.Load<Texture2D>( "Images/Polydex/cadreG" );
		m_LabelCatBgBorderRTex 	= Resources.Load<Texture2D>( "Images/Polydex/cadreD" );

		m_LeftArrowTex = Resources.Load<Texture2D>( "Images/Polydex/LeftArrow" );
		m_RightArrowTex = Resources.Load<Texture2D>( "Images/Polydex/RightArrow" );

		m_EvoLineTex = Resources.Load<Texture2D>( "Images/Polydex/Evolution/DottedLine" );
		m_ShieldTriTex = Resources.Load<Texture2D>( "Images/Polydex/Evolution/Shield_TRI" );
		m_ShieldQuadTex = Resources.Load<Texture2D>( "Images/Polydex/Evolution/Shield_QUA" );
	

		// Uses raw screen pixels without AdaptToScreenRKeepRatio, so the dimming quad always
		// covers the whole screen.
		m_RBlackBorder = new Rect( 0 , 0 , Screen.width , Screen.height );

		// Category display //
		m_RCatEvo = 	GUIUtil.AdaptToScreenRKeepRatio( new Rect( 	0f , 0f , m_CatEvoTex.width , m_CatEvoTex.height ) );
		// The Triangle, Quad and Power backgrounds share the same reference offset. The Evolution
		// background sits at the origin.
		m_RCatTri = 	GUIUtil.AdaptToScreenRKeepRatio( new Rect( 	57.0f , 81.0f , m_CatTriTex.width , m_CatTriTex.height ) );
		m_RCatQuad = 	GUIUtil.AdaptToScreenRKeepRatio( new Rect( 	57.0f , 81.0f , m_CatQuadTex.width , m_CatQuadTex.height ) );
		m_RCatPow = 	GUIUtil.AdaptToScreenRKeepRatio( new Rect( 	57.0f , 81.0f , m_CatPowTex.width , m_CatPowTex.height ) );

		float labelHeight = m_LabelCatBgTex.height;
		// Centred on the reference width. With m_CatLabelWidth 220, x is RefScreen.x/2 - 110.
		m_RLabelCatBg 		= new Rect(  GUIUtil.RefScreen.x/2 - m_CatLabelWidth/2 , m_CatLabelPosY , m_CatLabelWidth , labelHeight );
		m_RLabelCat 		= new Rect(  GUIUtil.RefScreen.x/2 - m_CatLabelWidth/2 , m_CatLabelPosY , m_CatLabelWidth , labelHeight );
		m_RLabelCatBorderL  = new Rect(  m_RLabelCatBg.GetPosition().x - m_LabelCatBgBorderLTex.width , m_CatLabelPosY  , m_LabelCatBgBorderLTex.width , m_LabelCatBgBorderLTex.height );		
		m_RLabelCatBorderR  = new Rect(  m_RLabelCatBg.GetPosition().x + m_CatLabelWidth , m_CatLabelPosY  , m_LabelCatBgBorderRTex.width , m_LabelCatBgBorderRTex.height );		
		
		// Each arrow sits 5 reference units outside its border piece and is centred on the
		// border's height. The two lines after this push both arrows 20 units further out, a
		// 25-unit gap in total.
		m_RCatArrowL = new Rect(  m_RLabelCatBorderL.GetPosition().x - m_LeftArrowTex.width - 5 , m_RLabelCatBorderL.GetPosition().y + m_RLabelCatBorderL.height/2 - m_LeftArrowTex.height/2 , m_LeftArrowTex.width , m_LeftArrowTex.height );
		m_RCatArrowR = new Rect(  m_RLabelCatBorderR.GetPosition().x + m_RLabelCatBorderR.width +5 , m_RLabelCatBorderR.GetPosition().y + m_RLabelCatBorderR.height/2 - m_RightArrowTex.height/2 , m_RightArrowTex.width , m_RightArrowTex.height );
		m_RCatArrowL.x -= 20;
		m_RCatArrowR.x += 20;
		
		// Conversion happens only after all the relative offsets above were computed, so the
		// arrows and borders keep their spacing in reference units.
		m_RLabelCatBg 			= GUIUtil.AdaptToScreenRKeepRatio( m_RLabelCatBg );
		m_RLabelCat 			= GUIUtil.AdaptToScreenRKeepRatio( m_RLabelCat );
		m_RLabelCatBorderL 		= GUIUtil.AdaptToScreenRKeepRatio( m_RLabelCatBorderL );
		m_RLabelCatBorderR 		= GUIUtil.AdaptToScreenRKeepRatio( m_RLabelCatBorderR );
		m_RCatArrowR 			= GUIUtil.AdaptToScreenRKeepRatio( m_RCatArrowR );
		m_RCatArrowL 			= GUIUtil.AdaptToScreenRKeepRatio( m_RCatArrowL );

		// The mark rect is sized from the Triangle mark, so all five mark textures are drawn into
		// this one rect.
		m_RCatMark = new Rect(  GUIUtil.RefScreen.x/2 - m_CatTriMark.width/2f ,  135 , m_CatTriMark.width , m_CatTriMark.height );
		m_RCatMark = GUIUtil.AdaptToScreenRKeepRatio( m_RCatMark );
		

		float titleWidth = 300;
		float titleHeight = 50;
		m_RLabelTitle = GUIUtil.AdaptToScreenRKeepRatio( new Rect(  GUIUtil.RefScreen.x/2 - titleWidth/2 , 32.0f , titleWidth , titleHeight ) );

		Rect rBg = new Rect(0, 0, m_BgTex.width, m_BgTex.height);
		m_RBg = GUIUtil.AdaptToScreenRKeepRatio( rBg );

		m_RBook = new Rect( 0 , 0 , m_BookClosedTex.width , m_BookClosedTex.height );

		// Shrinks the background by 15% in height and 10% in width, recentres it, then moves it
		// down by 2.25% of the background height. For a 1000-unit-tall background the height
		// becomes 850, the top goes from 75 to 97.5 and the bottom ends at 947.5.
		m_RInputBg = m_RBg;
		m_RInputBg.height -= m_RBg.height * 0.15f;
		m_RInputBg.width -= m_RBg.width * 0.1f;
		m_RInputBg = GeometryUtil.SyncRectCenter( m_RInputBg , m_RBg.center );
		m_RInputBg.y += m_RBg.height * 0.15f * 0.15f;

		// The title strip is 40% as wide and 8.5% as tall as the input area and sits right on top
		// of it. CheckCliclOutise treats both rects as inside the book.
		m_RInputBgTitle = new Rect( 0 , 0 , m_RInputBg.width * 0.4f , m_RInputBg.height * 0.085f );
		m_RInputBgTitle.x = m_RInputBg.center.x - m_RInputBgTitle.width / 2;
		m_RInputBgTitle.y = m_RInputBg.y - m_RInputBgTitle.height;

		// Kept in reference units. Only the name and description rects below are converted to
		// screen units.
		m_RCard = new Rect( 	GUIUtil.RefScreen.x/2 + 90  , 165.0f , m_CardRectoTex.width , m_CardRectoTex.height );
		m_RCardFlipBt = new Rect(  	m_RCard.x + m_RCard.width/2 - 5 , m_RCard.y + m_CardRectoTex.height + 40 , m_CardFlipBtTex.width , m_CardFlipBtTex.height );


		// Name and description boxes span two thirds of the card width. The description sits 290
		// units plus the name height below the card's top.
		Vector2 cardNameSz = new Vector2( m_CardRectoTex.width * 0.666f ,  40 );
		Vector2 cardDescSz = new Vector2( m_CardRectoTex.width * 0.666f , 100 );
		m_RCardName = new Rect(  m_RCard.center.x - cardNameSz.x/2 - 10 , m_RCard.GetPosition().y + 35 , cardNameSz.x , cardNameSz.y );
		m_RCardDesc = new Rect(  m_RCard.center.x - cardDescSz.x/2 - 8 , m_RCard.GetPosition().y + 290 + m_RCardName.height , cardDescSz.x , cardDescSz.y );
		m_RCardName = GUIUtil.AdaptToScreenRKeepRatio( m_RCardName );
		m_RCardDesc = GUIUtil.AdaptToScreenRKeepRatio( m_RCardDesc );
		
		// Clearing first lets Start run again without duplicate keys, which Add would reject with
		// an exception.
		m_DBadgeBtPerCat.Clear();
		m_DBadgeBtPerCat.Add( TutoBk.BadgeInfo.Category.Triangle , new List<BadgeButton>() );
		m_DBadgeBtPerCat.Add( TutoBk.BadgeInfo.Category.Quad , new List<BadgeButton>() );
		m_DBadgeBtPerCat.Add( TutoBk.BadgeInfo.Category.Power , new List<BadgeButton>() );

		// Reads m_DBadgesPerCat, so badges exist here only if Init already ran. Otherwise no
		// buttons are made until AddCrtLevelBadge.
		ComputeAllBadgeButton();

		Texture2D emptyTexture = Resources.Load<Texture2D>("Std/Tex/TextureCleaner");
		// The down and up buttons sit at mirrored horizontal ratios, 0.355 and 0.645, with the
		// same height ratio and size.
		m_BtCatDown = new ButtonScreenRatio("CatDown" , new Vector2(0.355f , 0.140f ) , new Vector2(80.0f , 80.0f ) , emptyTexture);
		m_BtCatDown.InputDown += delegate ()
		{ 
			OnCategoryDown();
		};
		ButtonMgr.Instance.AddButton( m_BtCatDown );
		m_BtCatUp = new ButtonScreenRatio("CatUp" , new Vector2(0.645f , 0.140f ) , new Vector2(80.0f , 80.0f ) , emptyTexture);
		m_BtCatUp.InputDown += delegate ()
		{ 
			OnCategoryUp();
		};
		ButtonMgr.Instance.AddButton( m_BtCatUp );
		
		// Both stay inert until Open turns them on.
		m_BtCatDown.m_Activated = false;
		m_BtCatUp.m_Activated = false;


		// Both action managers must be started before Update or OnGUI forwards to them.
		m_ActMgr.Start();
		m_ActMgrGoal.Start();
	}

	/// <summary>
	/// Linear search by name inside one category that returns the first match or null. Init creates
	/// all five keys, so any category is a valid argument once Init has run.
	/// </summary>
	Badge FindBadge( TutoBk.BadgeInfo.Category _Cat , string _BadgeName )
	{
		for (int bi = 0; bi < m_DBadgesPerCat[_Cat].Count; bi++)
		{
			Badge BI = m_DBadgesPerCat[_Cat][bi];
			if (BI.GetName() == _BadgeName)
			{
				return BI;
			}
		}

		return null;
	}

	/// <summary>
	/// Walks only the keys of m_DBadgeBtPerCat, which are Triangle, Quad and Power.
	/// </summary>
	void SetActiveAllBadgeButton( bool _active )
	{
		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<BadgeButton> > kvp in m_DBadgeBtPerCat )
		{
			List<BadgeButton> LBt = kvp.Value;
			for (int bti = 0; bti < LBt.Count; bti++)
			{
				BadgeButton bt = LBt[bti];
				bt.m_Activated = _active;
			}	
		}
	}
	
	public Vector2 GetPosition() { return Vector2.zero; }
	public Vector2 GetCenter() { return Vector2.zero; }
	
	//***************************************************************
	bool CheckCliclOutise()
	{
		// if the mouse clic is outside the badge only close //
		if ( MouseUtil.Inst.m_DoEmit && 
			 MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp &&
			 m_RInputBg.Contains(MouseUtil.Inst.m_CurrentEvt.m_MousePos) == false &&
			 m_RInputBgTitle.Contains( MouseUtil.Inst.m_CurrentEvt.m_MousePos ) == false
			)
		{
			// True only for an emitted ClicUp whose position lies outside both the input area and
			// its title strip. Clicks inside either one, and every other event type, keep the book
			// open.
			return true;
		}

		return false;
	}
	//***************************************************************
	/// <summary>
	/// called from update
	/// </summary>
	public void Update()
	{
		// Returns before any forwarding, so animations and goal bubbles freeze while the screen is
		// inactive.
		if ( m_IsActive == false ) return;
        
		// Runs before the close check so pending card and flip actions advance even on the frame
		// the book closes.
		m_ActMgr.Update();
		m_ActMgrGoal.Update();

		// Category selection //
		if (m_IsOpened)
		{
			// Open sets m_OpeningFrame, so the first Update after opening skips the outside-click
			// test and clears the flag. Without this, the click that opened the book could close
			// it again at once.
			if ( m_OpeningFrame == false )
			{
				// Close and return here, so the evolution page gets no input on that frame.
				if ( CheckCliclOutise() )
				{
					Close();
					return;
				}
			}
			else m_OpeningFrame = false;


			// The Evolution page is the only one whose input is handled here. The other pages rely
			// on their buttons.
			if ( m_CrtCategory == TutoBk.BadgeInfo.Category.Evolution)
			{
				ComputeInputEvoPage();
			}
		}
	}
	/// <summary>
	/// Subscribed to MouseUtil's swipe event by Open and removed by Close. Both the total drag
	/// distance and the horizontal displacement must reach 100. A rightward swipe goes down a
	/// category: a drag from (300, 400) to (180, 420) has diff.x -120, so it goes up.
	/// </summary>
	void OnSwipePage()
	{
		if (MouseUtil.Inst.m_DragDist < 100.0f ) return;
		Vector2 diff = MouseUtil.Inst.m_CurrentEvt.m_MousePos - MouseUtil.Inst.m_CurrentEvt.m_MouseStartPos;
		if (Mathf.Abs(diff.x) < 100.0f) return;
		bool toLeft = diff.x > 0.0f ;

		if ( toLeft ) OnCategoryDown();
		else OnCategoryUp();
	}
	//***************************************************************
	/// <summary>
	/// called from fixed update
	/// </summary>
	public void FixedUpdate()
	{
		// Only m_ActMgr gets fixed steps. The goal bubble manager is driven by Update and OnGUI
		// alone.
		if ( m_IsActive == false ) return;
		m_ActMgr.FixedUpdate();
	}
	//***************************************************************
	/// <summary>
	/// called from on gui 
	/// </summary>
    public void OnGUI()
    {
		// The dimming, background, category and title are drawn only while open. The camera render
		// and m_ActMgr.OnGUI below run whether or not the book is open.
		if ( m_IsActive == false ) return;
		// Background
		if (m_IsOpened)
		{
			// The previous GUI.color is put back after the half-transparent black overlay, so
			// later draws are not tinted.
			Color LastCol = GUI.color;
			GUI.color = new Color( 0 , 0 , 0 , 0.5f );
			GUI.DrawTexture( m_RBlackBorder , m_TexBlackBg );
			GUI.color = LastCol;
			GUI.DrawTexture(m_RBg, m_BgTex);
			DrawCategory();

			if ( m_CrtCategory == TutoBk.BadgeInfo.Category.Evolution )
			{
				DrawEvoPage();
			}

			int titleFontSz = 3;
			float gsRatio = GUIUtil.GetScreenRefRatio();
			// Scales the base size 3 by the screen reference ratio. A ratio of 2 gives 6.
			titleFontSz = (int)Mathf.RoundToInt( titleFontSz * gsRatio );	
			// Title
			FontMgr.GUILabel( m_RLabelTitle , "Polydex.Title" , titleFontSz , TextAnchor.MiddleCenter , true , true );	
		}	

		// draw all badge button
		m_PolyDexCam.Render();

		

		// Goal bubbles are drawn only on the Goal page of an open book, while they keep updating
		// in Update on every page.
		m_ActMgr.OnGUI();
		if (m_IsOpened == true && m_CrtCategory == TutoBk.BadgeInfo.Category.Goal)
		{
			m_ActMgrGoal.OnGUI();
		}
		
    }

	/// <summary>
	/// Goal matches none of the branches, so no category background is drawn for it. The label
	/// frame, arrows and mark are drawn for every category.
	/// </summary>
	void DrawCategory()
	{
		if ( m_CrtCategory == TutoBk.BadgeInfo.Category.Evolution )
		{
			GUI.DrawTexture(m_RCatEvo, m_CatEvoTex );
		}
		else if (  m_CrtCategory == TutoBk.BadgeInfo.Category.Triangle )
		{
			GUI.DrawTexture(m_RCatTri, m_CatTriTex );
		}
		else if ( m_CrtCategory == TutoBk.BadgeInfo.Category.Quad )
		{
			GUI.DrawTexture(m_RCatQuad, m_CatQuadTex );
		}
		else if (  m_CrtCategory == TutoBk.BadgeInfo.Category.Power )
		{
			GUI.DrawTexture(m_RCatPow, m_CatPowTex );
		}
		
		
		// Title label //
		GUI.DrawTexture(m_RLabelCatBg, m_LabelCatBgTex );
		GUI.DrawTexture(m_RLabelCatBorderL, m_LabelCatBgBorderLTex );
		GUI.DrawTexture(m_RLabelCatBorderR, m_LabelCatBgBorderRTex );

		GUI.DrawTexture(m_RCatArrowL, m_LeftArrowTex );
		GUI.DrawTexture(m_RCatArrowR, m_RightArrowTex );

		// The label key is the enum name of the current category.
		FontMgr.GUILabel( m_RLabelCat , m_CrtCategory.ToString() , m_CatLabelColor , 2 , TextAnchor.MiddleCenter , false , true );	
		// Category mark //
		GUI.DrawTexture(m_RCatMark, m_CrtCatMarkTex );
	}


	//*****************************************************************************************//
	void ComputeInputEvoPage()
	{
		// Close card id if open //

		bool idCardClosed = false;
		// A left click while an ID card is shown only destroys that card. The same click is not
		// tested against the characters, so it cannot open another card.
		if ( Input.GetMouseButtonDown(0) && m_IDCardInstance != null )
		{
			GameObject.Destroy( m_IDCardInstance );   
			m_IDCardInstance = null;
			idCardClosed = true;
		}
		
		if (!idCardClosed)
		{        
		
			// Rebuilds the same character rects as DrawEvoPage, in reference units centred on
			// m_CenterPos, so the clickable area matches the drawn picture.
			for (int ei = 0; ei < m_LEvoDisplay.Count; ei++)
			{
				EvoDisplay ED = m_LEvoDisplay[ ei ];
				TutoBk.EvoInfo EI = ED.GetInfo();
				Texture2D charTex = ED.GetCharTex();
				Vector2 centerOff = EI.m_CenterPos;

				Vector2 charPos = centerOff - new Vector2(  charTex.width/2f , charTex.height/2f );
				Rect rChar = new Rect( charPos.x , charPos.y , charTex.width , charTex.height );
				Vector3 mPos = Input.mousePosition;
				// Input.mousePosition has its origin at the bottom left, while GUI rects start at
				// the top left, so Y is flipped before the hit test.
				mPos.y = Screen.height - mPos.y;


				// Once a card is created m_IDCardInstance is non-null, so later characters in the
				// loop cannot create a second card on the same click.
				if ( Input.GetMouseButtonDown(0) && m_IDCardInstance == null )
				{
					if (GUIUtil.AdaptToScreenRKeepRatio( rChar ).Contains(mPos))
					{
						// Create card //
						m_IDCardInstance = (GameObject)Object.Instantiate( BT_Polydex.Instance.m_IDCardPrefab );
						m_IDCardInstance.transform.localScale = new Vector3(  0.5f  , 0.5f , 0.5f );
						m_IDCardInstance.GetComponent<CardMath>().SetInfo( EI );
					}
					
				}
			}
		
		}
	}


	
	/// <summary>
	/// Every rect is built in reference units from m_CenterPos and the info's offsets, then
	/// converted with AdaptToScreenRKeepRatio at draw time.
	/// </summary>
	void DrawEvoPage()
	{
		for (int ei = 0; ei < m_LEvoDisplay.Count; ei++)
		{
			EvoDisplay ED = m_LEvoDisplay[ ei ];
			TutoBk.EvoInfo EI = ED.GetInfo();
			


			Texture2D charTex = ED.GetCharTex();
			Vector2 centerOff = EI.m_CenterPos;

			Vector2 charPos = centerOff - new Vector2(  charTex.width/2f , charTex.height/2f );
			Rect rChar = new Rect( charPos.x , charPos.y , charTex.width , charTex.height );

			// compute shield position //
			Texture2D shieldTex = GetEvoShieldTex( EI.m_FamillyStr );
			// The shield's top-left corner is the character centre plus m_ShieldOffPos, and the
			// dotted line's is the shield corner plus m_LineOffPos.
			Vector2 shieldPos = centerOff + EI.m_ShieldOffPos;
			Rect rShield = new Rect( shieldPos.x , shieldPos.y , shieldTex.width , shieldTex.height );
			Texture2D valueTex = ED.GetValueTex();
			// Centres the value texture on the point at 43% of the shield width and 37% of its
			// height. A 100x120 shield at (200, 50) gives the point (243, 94.4), so a 20x20 value
			// texture goes to (233, 84.4).
			Vector2 valPos = new Vector2(  rShield.x + rShield.width*0.43f , rShield.y + rShield.height * 0.37f ); 
			valPos.x -= valueTex.width/2f;
			valPos.y -= valueTex.height/2f;
			Rect rVal = new Rect( valPos.x , valPos.y , valueTex.width  , valueTex.height );

			// compute line pos //
			Texture2D lineTex = m_EvoLineTex;
			Vector2 lineOffPos = shieldPos + EI.m_LineOffPos;
			Rect rLine = new Rect( lineOffPos.x , lineOffPos.y , lineTex.width, lineTex.height);
			GUI.DrawTexture( GUIUtil.AdaptToScreenRKeepRatio( rLine ) , lineTex );




			// Drawn after the line, so the character, shield and value appear over it.
			GUI.DrawTexture( GUIUtil.AdaptToScreenRKeepRatio( rChar ) , charTex );
			GUI.DrawTexture(  GUIUtil.AdaptToScreenRKeepRatio(rShield) , shieldTex ); // Shield
      		GUI.DrawTexture(  GUIUtil.AdaptToScreenRKeepRatio(rVal) , valueTex ); // Value

			string evoStr = ED.GetName();
			Rect rEvo = new Rect( rLine );

			// The evolution name starts two line heights below the line's top and the family label
			// 30 units above it. Both are twice the line width wide and 30 units tall.
			rEvo.y += rLine.height * 2;
			// Entries flagged for right-hand names move by 80% of the Triangle shield width,
			// whatever their family.
			if (EI.m_IsNameOnRight) rEvo.x += m_ShieldTriTex.width * 0.8f;
			rEvo.width *= 2;
			rEvo.height = 30;

			int fontSz = 16;
			float gsRatio = GUIUtil.GetScreenRefRatio();
			fontSz = (int)Mathf.RoundToInt( fontSz * gsRatio );		
			FontMgr.GUILabel( GUIUtil.AdaptToScreenRKeepRatio( rEvo ) ,  TextMgr.Get(evoStr) , Color.black  , fontSz , TextAnchor.UpperLeft , true , false );	

			// Familly info //
			string fstr = TextMgr.Get("Polydex.Familly") + " : " + TextMgr.Get( EI.m_FamillyStr );
			Rect rFam = new Rect( rLine );
			rFam.y -= 30;
			if ( EI.m_IsNameOnRight ) rFam.x += m_ShieldTriTex.width * 0.8f;
			rFam.width *= 2;
			rFam.height = 30;


			fontSz = 12;
			fontSz = (int)Mathf.RoundToInt( fontSz * gsRatio );		
			// Any family string other than "TRI" gets the Quad colour, matching GetEvoShieldTex.
			Color col = EI.m_FamillyStr == "TRI" ? m_EvoTriColor : m_EvoQuadColor;
			FontMgr.GUILabel( GUIUtil.AdaptToScreenRKeepRatio( rFam ) ,  fstr , col  , fontSz , TextAnchor.LowerLeft , false , false );	
			

			
		}
	}



	//*****************************************************************************************//
	private bool m_IsOpened;
	public bool IsOpened() { return m_IsOpened; }
	//*****************************************************************************************//
	/// <summary>
	/// Called from BT_Polydex at initialization
	/// </summary>
	public void Init()
	{
		// Default category
		m_CrtCategory = TutoBk.BadgeInfo.Category.Goal;

		// Clear evolution //
		m_LEvoDisplay.Clear();

		// Clear badge //
		m_DBadgesPerCat.Clear();
		// All five categories get a list, so FindBadge, SetCrtCatDefaultBadge and
		// UpdateDisplayedBadges can index any category without a missing-key exception.
		m_DBadgesPerCat.Add( TutoBk.BadgeInfo.Category.Evolution , new List<Badge>() );
		m_DBadgesPerCat.Add( TutoBk.BadgeInfo.Category.Triangle , new List<Badge>() );
		m_DBadgesPerCat.Add( TutoBk.BadgeInfo.Category.Quad , new List<Badge>() );
		m_DBadgesPerCat.Add( TutoBk.BadgeInfo.Category.Power , new List<Badge>() );
		m_DBadgesPerCat.Add( TutoBk.BadgeInfo.Category.Goal , new List<Badge>() );

		// Only refills badge and evolution data. Buttons are made later, by Start or
		// AddCrtLevelBadge.
		CreateBadgeList();

		// Create card prefab //
		m_CardPrefab = Resources.Load<GameObject>( "Prefabs/Polydex/BadgeCard" );
		// A missing prefab is only logged here. SetBtPolydex then fails when it instantiates it.
		if ( m_CardPrefab == null )
		{
			Debug.LogWarning("error loading card prefab");
		}
	}

	// This sets the bubble loop for goal
	public void InitBubbleGoal()
	{
		// Needs m_Shepherd, so SetSheperd must run first.
		List<CbGoalMgr.CbGoal> LGoal = CbMgr.m_Inst.m_GoalMgr.m_LCbGoal;

		// The static bubble counter is saved, set to 0 while the bubble actions below are
		// constructed, and put back afterward, so the counter's earlier value survives this call.
		int tmpNb = ActionBulleGoal.m_NbrBubble;
		ActionBulleGoal.m_LGoalBubblePolydex.Clear();
		ActionBulleGoal.m_NbrBubble = 0;
		
		// One parallel action holds every bubble, so all goal bubbles animate together.
		ActionParallel actSlide = new ActionParallel();

		Vector2 posOffshepherd = Vector2.zero;
		Vector3 posWorldOffSheperd = m_Shepherd.transform.position;
		posWorldOffSheperd.y += 35.0f;
		// Projects a point 35 world units above the shepherd through the book camera, flips Y to a
		// top-left origin, then rescales from the real screen to ScreenMgr.ScreenStandard. On a
		// 1920x1080 screen, a projected (960, 810) becomes (960, 270). With a 1024x768 standard
		// that would become (512, 192).
		posWorldOffSheperd = m_PolyDexCam.WorldToScreenPoint(posWorldOffSheperd);
		posOffshepherd.x = posWorldOffSheperd.x;
		posOffshepherd.y = Screen.height - posWorldOffSheperd.y;
		posOffshepherd.x /= Screen.width;
		posOffshepherd.x *= ScreenMgr.ScreenStandard.width;
		posOffshepherd.y /= Screen.height;
		posOffshepherd.y *= ScreenMgr.ScreenStandard.height;


		for (int cgi = 0; cgi < LGoal.Count; cgi++)
		{
			actSlide.AddAction( new ActionBulleGoal( LGoal[ cgi ].m_CbDesc.m_Type , LGoal[ cgi ].m_CbDesc.m_Nb , posOffshepherd , ActionBulleGoal.BubbleState.InGame) );  
		}
		
		m_ActMgrGoal.Add( actSlide );
		
		ActionBulleGoal.m_NbrBubble = tmpNb;
	}
	//*****************************************************************************************//
	public void SetSheperd( GameObject _Go)
	{
		// The shepherd is placed, scaled, moved to layer 15 with all its children, and hidden.
		// SetCrtCatDefaultBadge shows it again on the Goal page.
		m_Shepherd = _Go;
		m_Shepherd.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		m_Shepherd.transform.position = new Vector3(-60f, -64f, 0f);
		// GetUltraLaser returns null when no such child exists, and that null is what gets passed
		// to Destroy.
		GameObject.Destroy(GetUltraLaser(m_Shepherd));
		ChangeLayerRecurs(m_Shepherd, 15);
		m_Shepherd.SetActive(false);
	}

	/// <summary>
	/// Depth-first search by exact name. Each child is tested before its own descendants, and the
	/// first match found is returned, or null.
	/// </summary>
	public GameObject GetUltraLaser( GameObject _GO )
	{
		foreach (Transform child in _GO.transform) 
		{
			if (child.gameObject.name =="UltraLaser")
			{
				return child.gameObject;
			}
			else
			{
				GameObject ultraLaser = GetUltraLaser(child.gameObject);
				if (ultraLaser !=null) return ultraLaser;
			}
		}
		return null;
	}

	/// <summary>
	/// Sets the layer on the object and, through recursion, on every descendant at any depth.
	/// </summary>
	public void ChangeLayerRecurs( GameObject _GO , int _layer )
	{
		_GO.layer = _layer;
		foreach (Transform child in _GO.transform) 
		{
			child.gameObject.layer = _layer;
			ChangeLayerRecurs(child.gameObject, _layer);
		}
	}

	//*****************************************************************************************//
	public void SetBtPolydex( BT_Polydex _Bt )
	{
		// Must follow Init, because the card is instantiated from m_CardPrefab, which Init loads.
		m_BtPolydex = _Bt;
		
		// The card starts hidden. UpdateDisplayedBadges shows it only on badge pages that have
		// badges.
		m_CardGO = (GameObject)GameObject.Instantiate( m_CardPrefab );
		m_CardGO.SetActive(false);
		// Transform.Find takes a path relative to the card root. A missing flip button is only
		// logged, but HideFlipButton later dereferences both fields.
		Transform tranfFbt = m_CardGO.transform.Find("CardRecto/FlipButton");
		if ( tranfFbt != null )
		{
			m_FlipBtRectoGO = tranfFbt.gameObject;
		}
		else
		{
			Debug.LogWarning( "couldn't find CardRecto/FlipButton" );
		}

		tranfFbt = m_CardGO.transform.Find("CardVerso/FlipButton");
		if ( tranfFbt != null )
		{
			m_FlipBtVersoGO = tranfFbt.gameObject;
		}
		else
		{
			Debug.LogWarning( "couldn't find CardVerso/FlipButton" );
		}

		
		// These lookups have no null checks, so the card prefab must contain all six paths or this
		// line throws.
		m_RectoDescText = m_CardGO.transform.Find("CardRecto/CardContent").GetComponent<AutoMultiligual>();
		m_VersoDescText = m_CardGO.transform.Find("CardVerso/CardContent").GetComponent<AutoMultiligual>();
		m_RectoNameText = m_CardGO.transform.Find("CardRecto/CardName").GetComponent<AutoMultiligual>();
		m_VersoNameText = m_CardGO.transform.Find("CardVerso/CardName").GetComponent<AutoMultiligual>();
		m_RectoPicRenderer = m_CardGO.transform.Find("CardRecto/CardPic").GetComponent<MeshRenderer>();
		m_VersoPicRenderer = m_CardGO.transform.Find("CardVerso/CardPic").GetComponent<MeshRenderer>();
	}
	//***************************************************************
	// Called at init //
	void CreateBadgeList()
	{
		// With no current avatar, no status can be looked up and the lists stay empty.
		if (PlPlayerMgr.m_CurrentPlayerAvatar == null)
		{
			return;
		}
		// Only chapters with a saved status for the current avatar contribute. Chapters not yet
		// played are skipped.
		for (int chi = 0; chi < ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames.Count; chi++)
		{
			string chapName = ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames[chi];
			ChapterPto chapPto = ChapterPtoBk.Inst.GetChapter(chapName);
			if (StatusMgr.PlayerStatusExist(PlPlayerMgr.m_CurrentPlayerAvatar.m_Name , chapPto) == false)
			{
				// Chapter has not been completed yet. Do nothing
				continue;
			}

			ChapterStatus chapStat = StatusMgr.GetChapterStatus(PlPlayerMgr.m_CurrentPlayerAvatar.m_Name , chapPto);
			
			for (int lslvli = 0; lslvli < chapStat.m_LStatus.Count; lslvli++)
			{
				LevelStatus LS = chapStat.m_LStatus[ lslvli ] ;
				// Only levels known to BT_Level with a state other than Closed give badges.
				if ( BT_Level.m_DLevelState.ContainsKey( LS.m_ID )==false )continue;
				// A level whose state is Closed gives no badge, even though its status exists.
				if ( BT_Level.m_DLevelState[LS.m_ID] == BT_Level.LvState.Closed  ) continue;
				AddLevelBadge( LS , chapPto );
			}
		}
		
		// The ultimate badge is added only after the whole game is finished.
		if (PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished)
		{
			AddUltimateBadge();	
		}
	}
	//*****************************************************************************************//
	/// <summary>
	/// Called from Br Polydex when the player arrive in a level
	/// </summary>
	public void AddCrtLevelBadge()
	{
		// The new badges get buttons right away, while a badge that was already in its list gets
		// nothing new, because AddLevelBadge returns only newly added badges.
		LevelStatus LS = StatusMgr.m_Inst.m_CurrentLevelStat;
		List<Badge> LNewBadge = AddLevelBadge( LS , ChapterMgr.m_Inst.m_CurrentChapter );
		if (LNewBadge.Count > 0)
		{
			for (int bi = 0; bi < LNewBadge.Count; bi++)
			{
				Badge BI = LNewBadge[ bi ];
				CreateBadgeButton( BI );	
			}
		}
		
		// Compute flipped badges //
		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<BadgeButton> > kvp in m_DBadgeBtPerCat )
		{
			// Runs over every button, not only the new ones, so a new badge can pair with an older
			// partner. Pairs that already exist are skipped inside ComputeFlippedBadge.
			List<BadgeButton> LBad = kvp.Value;
			for (int bi = 0; bi < LBad.Count; bi++)
			{
				BadgeButton BtI = LBad[ bi ];
				ComputeFlippedBadge( BtI.m_Badge );	
			}
		}

		// Add Button //
		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<BadgeButton> > kvp in m_DBadgeBtPerCat )
		{
			// Every button in every category is handed to AddButton here, not only the new ones.
			foreach( BadgeButton BtI in kvp.Value )
			{
				ButtonMgr.Instance.AddButton( BtI );
			}
		}
		
		// The button list is sorted on the next Open, not here.
		m_MustSortButtons = true;
	}
	/// <summary>
	/// Creates an inactive button for the badge, links it both ways and appends it to its
	/// category's list. Its name uses the count before appending, so the third Quad button is
	/// "BadgeBtQuad2".
	/// </summary>
	BadgeButton CreateBadgeButton( Badge _Badge )
	{
		TutoBk.BadgeInfo.Category cat = _Badge.GetCategory();
		int nbBadgeCat = m_DBadgeBtPerCat[cat].Count;
		BadgeButton BadgeBt = new BadgeButton( "BadgeBt" + cat + nbBadgeCat , _Badge );
		BadgeBt.m_Activated = false;

		_Badge.SetButton( BadgeBt );

		// Clicks are ignored while any card or flip-button action is still playing, or when this
		// badge is already selected.
		BadgeBt.InputUp += delegate()
		{
			// If an action is still going on do not change badge //
			if (m_ActMgr.GetNbAction() > 0) return;

			// If the selected badge is already demanded exit do nothing //
			if ( m_SelectedBadge == BadgeBt.m_Badge ) return; 



			// Keeps the previous selection so the flip-button animation can depend on whether the
			// old and new badges have partners.
			Badge crtBadge = m_SelectedBadge;


			m_SelectedBadge = BadgeBt.m_Badge;

						
			// Four cases follow. A click on the partner of the current badge flips the card. Any
			// other badge with a partner slides the flip buttons in. A badge without a partner
			// after one with a partner slides them out. Otherwise the buttons stay as they are.
			bool crtHasFlip = ( crtBadge != null && crtBadge.GetFlippedBadge() != null );
			bool newHasFlip = ( m_SelectedBadge.GetFlippedBadge() != null );
			
			// The new badge has a flipped version //
			if ( newHasFlip )
			{
				// if the prev selected bagde is the flip version of the new then flip together //
				if ( crtBadge != null && crtBadge.GetFlippedBadge() == m_SelectedBadge )
				{
					// Restoring the previous badge lets FlipBadge step from it to its partner,
					// which is this button's badge, with the flip animation. FlipBadge's own
					// action-count check passes, because the handler already returned while
					// actions were playing.
					m_SelectedBadge = crtBadge;
					FlipBadge();
				}
				else
				{
					// The recto and verso flip buttons each get their own action and run side by
					// side in m_ActMgr.
					GOMusicMgr.PlayClip2D( "Sounds/Polydex/brrrlll" , 0.4f , false ) ;
					ActionPolydexFlipButton actfbtR = new ActionPolydexFlipButton( m_FlipBtRectoGO , true );
					m_ActMgr.Add( actfbtR );

					ActionPolydexFlipButton actfbtV = new ActionPolydexFlipButton( m_FlipBtVersoGO , true );
					m_ActMgr.Add( actfbtV );
				}
			}
			// Flip out if the crt badge has a flipped version //
			else if ( crtHasFlip != newHasFlip )
			{
				// Reached only when the previous badge had a partner and the new one has none.
				GOMusicMgr.PlayClip2D( "Sounds/Polydex/brrrlll" , 0.4f , false ) ;
				ActionPolydexFlipButton actfbtR = new ActionPolydexFlipButton( m_FlipBtRectoGO , false );
				m_ActMgr.Add( actfbtR );

				ActionPolydexFlipButton actfbtV = new ActionPolydexFlipButton( m_FlipBtVersoGO , false );
				m_ActMgr.Add( actfbtV );
			}

			
			// After a flip, FlipBadge has already selected this same button, so this call returns
			// at once.
			SetSelectedButton( BadgeBt );
		};
		
		m_DBadgeBtPerCat[cat].Add( BadgeBt );	
		
		return BadgeBt;
	}

	/// <summary>
	/// Adds the ultimate badge at most once. The duplicate check looks in the Power list, and the
	/// badge goes to the list named by its own category.
	/// </summary>
	public void AddUltimateBadge()
	{
		TutoBk.BadgeInfo BInfo = TutoBk.GetUltimateBadgeInfo();
		// The duplicate test compares names.
		if (m_DBadgesPerCat[ TutoBk.BadgeInfo.Category.Power ].Find( o => o.GetName() == BInfo.m_Name ) == null)
		{
			Badge BI = new Badge( BInfo );
			m_DBadgesPerCat[ BInfo.m_Category ].Add( BI );
		}			
	}
	//***************************************************************
	List<Badge> AddLevelBadge( LevelStatus _LvlStat , ChapterPto _ChapPto )
	{
		// Returns only badges that were newly added, so callers can make buttons just for those. A
		// level without a tutorial returns an empty list.
		List<Badge> LNewBadge = new List<Badge>();
				
		// check if the chapter have a tuto //
		
		if (_ChapPto.LevelHasTuto( _LvlStat.m_ID ) == true )
		{
			// get the badge information linked to the tutorial //
			string tutoName = _ChapPto.m_DLevelTutoName[ _LvlStat.m_ID ];
			
			// Badges //
			List<TutoBk.BadgeInfo> LBInfo = TutoBk.GetBadgeInfo( tutoName );
			// Each info is turned into a Badge, which loads its textures, before the duplicate
			// test. A name already in its category list leaves that new Badge unused.
			for (int bi = 0; bi < LBInfo.Count; bi++)
			{
				TutoBk.BadgeInfo BInfo = LBInfo[bi];
				
				// Create New Badge// Add the badge to the list of badge for the category //
				Badge BI = new Badge( BInfo );
				// Names must be unique within a category. A repeat is silently skipped.
				if (m_DBadgesPerCat[ BInfo.m_Category ].Find( o => o.GetName() == BInfo.m_Name ) == null)
				{
					m_DBadgesPerCat[ BInfo.m_Category ].Add( BI );	
					LNewBadge.Add( BI );
				}	
			}

			
			// Evolution //
			TutoBk.EvoInfo EInfo = TutoBk.GetEvoInfo( tutoName );
			// Each tutorial has at most one evolution entry, added once per name.
			if ( EInfo != null )
			{
				EvoDisplay ED = new EvoDisplay( EInfo );
				if (m_LEvoDisplay.Find( o => o.GetName() == EInfo.m_Name ) == null)
				{
					m_LEvoDisplay.Add( ED );	
				}	
			}				
		}
	
		
		return LNewBadge;
	}

	/// <summary>
	/// Pairs a badge with the badge named as its verso in the same category, unless the name is
	/// empty or a pair already exists. This badge becomes the recto and the partner the verso.
	/// Because the partner's link is set too, the loops that visit the partner later skip it.
	/// </summary>
	protected void ComputeFlippedBadge( Badge _Badge )
	{
		// Compute The flip for the badge if it has one //
		string flipName = _Badge.GetVersoBadgeName();
		// The string.Empty test also lets a null name through to FindBadge.
		if ( flipName != string.Empty && _Badge.GetFlippedBadge() == null )
		{
			Badge flippedBadge = FindBadge( _Badge.GetCategory() , flipName );
			if (flippedBadge != null)
			{
				// The order matters: the partner's SetFlippedBadge(false) tests IsPowerCat on this
				// badge to decide whether to reload its own textures.
				_Badge.SetFlippedBadge( flippedBadge , true );
				flippedBadge.SetFlippedBadge( _Badge , false );
			}
			else
			{
				Debug.LogWarning("couldn't find verso badge " + flipName + " for " + _Badge.GetName());
			}

		}
	}
	//***************************************************************
	protected void ComputeAllBadgeButton()
	{
		// Three passes: first a button for every badge, then pairing, then registering with
		// ButtonMgr. Pairing runs after all badges are in their lists, so FindBadge can find any
		// partner.
		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<Badge> > kvp in m_DBadgesPerCat )
		{
			for (int bi = 0; bi < kvp.Value.Count; bi++)
			{
				Badge badgeI =  kvp.Value[ bi ];	
				CreateBadgeButton( badgeI );	
			}
		}

		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<BadgeButton> > kvp in m_DBadgeBtPerCat )
		{
			List<BadgeButton> LBad = kvp.Value;
			for (int bi = 0; bi < LBad.Count; bi++)
			{
				BadgeButton BtI = LBad[ bi ];
				ComputeFlippedBadge( BtI.m_Badge );	
			}
		}
		
		// Add Button //
		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<BadgeButton> > kvp in m_DBadgeBtPerCat )
		{
			foreach( BadgeButton BtI in kvp.Value )
			{
				// The input rect is refreshed for each button. A button is registered only if
				// ButtonMgr does not have it yet, so calling this again does not add duplicates.
				BtI.UpdateInputRect();
				if ( ButtonMgr.Instance.ButtonExists( BtI ) == false )
				{
					ButtonMgr.Instance.AddButton( BtI );
				}
				
			}
		}
		
		// Sorting is done on the next Open.
		m_MustSortButtons = true;
	}

	/// <summary>
	/// Only the exact string "TRI" selects the Triangle shield. Any other family gets the Quad
	/// shield.
	/// </summary>
	Texture2D GetEvoShieldTex( string _FamillyStr )
	{
		
		if (_FamillyStr == "TRI") return m_ShieldTriTex;
		else return m_ShieldQuadTex;
	}
	//***************************************************************
	/// <summary>
	/// Called from Bt_Polydex class when button polydex is clicked
	/// </summary>
	public void Open(string _RuleName = "" )
	{
		// An empty rule name becomes a null list, which makes Open(List) select the category's
		// default badge instead of highlighting by rule.
		List<string> LRuleName = null;
		if (_RuleName != string.Empty)
		{
			LRuleName = new List<string>();
			LRuleName.Add(_RuleName);
		}
		
		// Hide the sheperd if it's still visible //
		if (m_Shepherd != null) m_Shepherd.SetActive(false);

		// Make (Jump) button not interactible while Polydex is open //
		Button jmpBt = ButtonMgr.Instance.GetButton("PlayNext");
		// The shepherd hiding and the PlayNext deactivation both happen before Open(List), even
		// when Open(List) then returns early.
		if (jmpBt != null) jmpBt.m_Activated = false;		
		
		Open(LRuleName);
	}

	/// <summary>
	/// Set after new buttons are registered and cleared by the next Open, which sorts ButtonMgr's
	/// list once.
	/// </summary>
	private bool m_MustSortButtons;
	/// <summary>
	/// Marks the opening frame, selects and highlights badges, enables the current category's
	/// buttons, then takes input away from the game. Close undoes these steps.
	/// </summary>
	public void Open( List<string> _LRuleName  )
	{
		// Set before the active check, so even an aborted open makes the next Update skip the
		// outside-click test once.
		m_OpeningFrame = true;

		// if the doorWindow button deactivated while animating abort //
		if (m_IsBtOpenActive == false ) return;

		// Select focused badge first //
		if (m_LFocusedBadge.Count > 0)
		{
			// The focused badge decides both the selection and the page. SetCategory only changes
			// the category and mark, so shepherd and goal-text visibility are left as they were.
			SetSelectedBadge( m_LFocusedBadge[0] );
			SetCategory( m_SelectedBadge.GetCategory() );
		}


		// Every focused badge gets an appear animation, not only the first one selected.
		foreach( Badge BI in m_LFocusedBadge )
		{
			BI.m_Button.m_StartAppearAnim = true;
		}

		// Hide badge hp tracker //
		if ( LvInst.m_Inst.m_HpMgr != null )
		{
			LvInst.m_Inst.m_HpMgr.SetBadgeVisible( false );
		}

		// make reset button inactive //
		ButtonMgr.Instance.GetButton( "Replay" ).m_Activated = false;		

		// The Replay and Back buttons are dereferenced without a null check, so ButtonMgr must
		// have both.
		ButtonMgr.Instance.GetButton( "Back" ).m_Activated = false;		

		// Without rule names an existing selection is kept. Otherwise SetCrtCatDefaultBadge picks
		// the category's first badge and shows or hides the shepherd for that page.
		if (_LRuleName == null)
		{
			if (m_SelectedBadge == null) SetCrtCatDefaultBadge();
		}
		else
		{
			// Rule highlighting can change the page and the selection, so it runs before
			// UpdateDisplayedBadges.
			SetHighlightedBadge( _LRuleName );
		}

		// Display Badge//
		UpdateDisplayedBadges();

		m_BtCatDown.m_Activated = true;
		m_BtCatUp.m_Activated = true;

		// The flag is set before input is handed over. Update starts checking outside clicks from
		// the next frame, after the opening frame is cleared.
		m_IsOpened = true;

		if (m_MustSortButtons)
		{
			m_MustSortButtons = false;
			// Sorting uses ButtonComparer on ButtonMgr's shared list, so it affects every
			// registered button, not only badge buttons.
			ButtonMgr.Instance.m_BtList.Sort( new ButtonComparer() );
		}

		Button helpBt = ButtonMgr.Instance.GetButton("HelpOpenClose");
		if (helpBt != null)
		{
			// The help button's activation is saved for Close to restore. If the helper panel is
			// open, a simulated click closes it before the button is disabled.
			m_HelpActive = helpBt.m_Activated;

			// If the helper is open, close it //
			if (LvInst.m_Inst.m_HpMgr.GetIsOpen()) helpBt.SimulClickedUp();
			helpBt.m_Activated = false;
		}

		// Add On Swipe Delegate //
		MouseUtil.Inst.m_OnSwipe += OnSwipePage;



		// Deactivate touchpen //
		TouchPenMgr.Instance.SetActive(false);
		// Shape input, combat input, zoom and camera move are all turned off while the book is
		// open. Close turns each one back on.
		LvInst.m_Inst.m_InputShapeMgr.m_IsActive = false;
		CbMgr.m_Inst.m_InputMgr.m_InputBlock = true;
		MouseUtil.m_ZoomControl = false;
		MouseUtil.m_MoveControl = false;

		if ( m_BtPolydex != null )
		{
			m_BtPolydex.SetOpenTexture();
		}
	}

	/// <summary>
	/// A press of the back button first closes an open ID card. Only a press with no card open
	/// closes the book.
	/// </summary>
	public void OnBackButton()
	{
		// first action is to close ID card if seeing it //
		if ( m_IDCardInstance != null )
		{
			GameObject.Destroy( m_IDCardInstance );
			m_IDCardInstance = null;	
		}
		else
		{
			Close();
		}
	}

	/// <summary>
	/// Called on back, on an outside click and on toggling. The ID card and highlights are removed,
	/// all buttons and game input are restored, and the book state is reset.
	/// </summary>
	public void Close()
	{
		// If we are seeing an id card destroy it //
		if ( m_IDCardInstance != null )
		{
			GameObject.Destroy( m_IDCardInstance );
			m_IDCardInstance = null;	
		}
		// Show hp tracker //
		if ( LvInst.m_Inst.m_HpMgr != null )
		{
			LvInst.m_Inst.m_HpMgr.SetBadgeVisible( true );
		}
		
		// Show reset button //
		ButtonMgr.Instance.GetButton( "Replay" ).m_Activated = true;		
			
		// Replay and Back must exist in ButtonMgr, because they are dereferenced without a check.
		ButtonMgr.Instance.GetButton( "Back" ).m_Activated = true;		

		// Dereferences m_Button on every badge in every category, so each badge must already have
		// a button.
		RemoveAllBadgeHighlight();
		


		// Badge and category buttons are switched off, so no further clicks reach them until the
		// next Open.
		SetActiveAllBadgeButton( false );
		m_BtCatDown.m_Activated = false;
		m_BtCatUp.m_Activated = false;

		m_IsOpened = false;

		// Only the badge is cleared. m_SelectedButton is kept, and SetSelectedButton compares
		// against it on the next selection.
		m_SelectedBadge = null;

		HideFlipButton();

		
		// Activate Touchpen //
		TouchPenMgr.Instance.SetActive(true);
		// Reverses the input lockout from Open, in the same order.
		LvInst.m_Inst.m_InputShapeMgr.m_IsActive = true;
		CbMgr.m_Inst.m_InputMgr.m_InputBlock = false;
		MouseUtil.m_ZoomControl = true;
		MouseUtil.m_MoveControl = true;

		Button helpBt = ButtonMgr.Instance.GetButton("HelpOpenClose");
		// Puts back the activation that Open saved from the help button.
		if (helpBt != null) helpBt.m_Activated = m_HelpActive;

		// The same method reference is removed here that Open added, so swipes do nothing while
		// the book is closed.
		MouseUtil.Inst.m_OnSwipe -= OnSwipePage;

		if ( m_BtPolydex != null )
		{
			m_BtPolydex.SetCloseTexture();
		}

		// m_CardGO comes from SetBtPolydex, which must have run before the first Close.
		m_CardGO.SetActive(false);

		// Clear the focus when the page close //
		m_LFocusedBadge.Clear();

		if ( m_Shepherd != null ) m_Shepherd.SetActive( false );


		Button jmpBt = ButtonMgr.Instance.GetButton("PlayNext");
		if (jmpBt != null) jmpBt.m_Activated = true;		


		// Hides the goal text even though Close does not change the category. The next Goal page
		// shown through SetCrtCatDefaultBadge turns it back on.
		m_GoTextGoal.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Looks the badge up among buttons, not badge lists, so only badges that already have a button
	/// can be focused. The first button with that name wins, and a name with no button is only
	/// logged.
	/// </summary>
	public void AddFocusedBadge( TutoBk.BadgeInfo _BadgeInfo )
	{
		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<BadgeButton> > kvp in m_DBadgeBtPerCat )
		{
			foreach( BadgeButton BI in kvp.Value )
			{
				if ( BI.m_Badge.GetName() == _BadgeInfo.m_Name )
				{
					m_LFocusedBadge.Add( BI.m_Badge );
					// The appear animation is set here and again by Open.
					BI.m_StartAppearAnim = true;
					return;
				}
			}			
		}	

		Debug.LogWarning("couldnt find matching badge for " + _BadgeInfo.m_Name);
	}

	//***************************************************************
	public bool IsBtOpenActive() { return m_IsBtOpenActive; }
	/// <summary>
	/// Only changes the gate flag. Open and OnClickBtPolydex read it.
	/// </summary>
	public void SetBtOpenActive( bool _Active ) { m_IsBtOpenActive = _Active; }
	public void SetActive( bool _Active )
	{
		m_IsActive = _Active;
		// Deactivating switches off badge and category buttons. Reactivating does not turn them
		// back on, which Open does when the book next opens.
		if ( _Active == false )
		{
			SetActiveAllBadgeButton( false );
			m_BtCatDown.m_Activated = _Active;
			m_BtCatUp.m_Activated = _Active;
		}
	}
	
	/// <summary>
	/// Toggles the book, but only while the open button is enabled.
	/// </summary>
	public void OnClickBtPolydex()
	{
		if ( IsBtOpenActive() )
		{
			if ( IsOpened() ) Close();
			else Open();
		}
	}
	//***************************************************************
	public void HideFlipButton()
	{
		// Both flip buttons go to the same shared local position. An ActionPolydexFlipButton
		// brings them back in when the next paired badge is selected.
		m_FlipBtVersoGO.transform.localPosition = m_FlipBtHiddenPos;
		m_FlipBtRectoGO.transform.localPosition = m_FlipBtHiddenPos;
	}

	/// <summary>
	/// Does nothing while an action is playing or when the selected badge has no partner. Otherwise
	/// it selects the partner and turns the card with an animation.
	/// </summary>
	public void FlipBadge()
	{
		if (m_ActMgr.GetNbAction() != 0) return;

		if (m_SelectedBadge != null)
		{
			Badge newBadge = m_SelectedBadge.GetFlippedBadge();
			if (newBadge != null)
			{
				m_SelectedBadge = newBadge;
				SetSelectedButton( m_SelectedBadge.m_Button , true);	
			}
		}

	}

	/// <summary>
	/// Expects m_SelectedBadge to be set to the badge of _Bt first, because the card content below
	/// is read from m_SelectedBadge, not from _Bt.
	/// </summary>
	void SetSelectedButton( BadgeButton _Bt , bool _PlayAnim = false)
	{
		// Selecting the current button again does nothing, so the card is not refilled or rotated.
		if ( m_SelectedButton == _Bt ) return;

		if (m_SelectedButton != null) m_SelectedButton.SetSelected( false );
		m_SelectedButton = _Bt;
		m_SelectedButton.SetSelected( true );

		Vector3 angle = Vector3.zero;
		// SET CARD CONTENT //
		Texture2D tex = m_SelectedBadge.GetCardTexture();
		// Only the face that matches the badge's side is refilled. The other face keeps whatever
		// it showed before.
		if (m_SelectedBadge.IsRecto())
		{
			m_RectoPicRenderer.enabled = true;
			// The picture plane is scaled to a tenth of the texture size. A 256x128 texture gives
			// a scale of (25.6, 1, 12.8).
			m_RectoPicRenderer.transform.localScale = new Vector3( tex.width/10f , 1 , tex.height/10f );
			m_RectoPicRenderer.material.mainTexture = tex;
			m_RectoNameText.SetText(TextMgr.Get(m_SelectedBadge.GetName()));
			m_RectoDescText.SetText(TextMgr.Get(m_SelectedBadge.GetDescription()));	
			// The recto faces the camera at (90, 0, 0) and the verso at (90, 0, 180), a half turn
			// about Z.
			angle = new Vector3( 90  , 0 , 0 );
		}
		else
		{
			m_VersoPicRenderer.transform.localScale = new Vector3( tex.width/10f , 1 , tex.height/10f );
			m_VersoPicRenderer.material.mainTexture = tex;	
			m_VersoNameText.SetText(TextMgr.Get(m_SelectedBadge.GetName()));
			m_VersoDescText.SetText(TextMgr.Get(m_SelectedBadge.GetDescription()));
			angle = new Vector3( 90  , 0 , 180  );
		}

		// With animation, ActionFlipPolydexCard turns the card and the rotation computed above is
		// not applied. Without it the card snaps straight to that rotation.
		if (_PlayAnim)
		{
			m_ActionFlip = new ActionFlipPolydexCard( m_CardGO , m_SelectedBadge.IsRecto() );
			m_ActMgr.Add( m_ActionFlip );
		}
		else
		{
			m_CardGO.transform.rotation = Quaternion.Euler( angle );
		}
	}
	//***************************************************************	
	void SetCategory(TutoBk.BadgeInfo.Category _Cat)
	{
		// Updates only the category and its mark texture. Callers decide whether to pick a default
		// badge or refresh the buttons.
		m_CrtCategory = _Cat;
		
		if (m_CrtCategory == TutoBk.BadgeInfo.Category.Evolution)
		{
			m_CrtCatMarkTex = m_CatEvoMark;
		}
		
		if (m_CrtCategory == TutoBk.BadgeInfo.Category.Triangle)
		{
			m_CrtCatMarkTex = m_CatTriMark;
		}
		
		if (m_CrtCategory == TutoBk.BadgeInfo.Category.Quad)
		{
			m_CrtCatMarkTex = m_CatQuadMark;
		}
		
		if (m_CrtCategory == TutoBk.BadgeInfo.Category.Power)
		{
			m_CrtCatMarkTex = m_CatPowMark;
		}

		if (m_CrtCategory == TutoBk.BadgeInfo.Category.Goal)
		{
			m_CrtCatMarkTex = m_CatGoalMark;
		}
	}
	
	/// <summary>
	/// Cycles Goal, Power, Quad, Triangle, Evolution, Goal. It then selects the new page's first
	/// badge and refreshes which buttons are active.
	/// </summary>
	void OnCategoryDown()
	{
		if (m_CrtCategory == TutoBk.BadgeInfo.Category.Goal) SetCategory(TutoBk.BadgeInfo.Category.Power);
		else if (m_CrtCategory == TutoBk.BadgeInfo.Category.Evolution) SetCategory(TutoBk.BadgeInfo.Category.Goal);
		else if (m_CrtCategory == TutoBk.BadgeInfo.Category.Triangle) SetCategory(TutoBk.BadgeInfo.Category.Evolution);
		else if (m_CrtCategory == TutoBk.BadgeInfo.Category.Quad) SetCategory(TutoBk.BadgeInfo.Category.Triangle);
		else if (m_CrtCategory == TutoBk.BadgeInfo.Category.Power) SetCategory(TutoBk.BadgeInfo.Category.Quad);

		SetCrtCatDefaultBadge();
		UpdateDisplayedBadges();

		// Hide flip so the card spin at the display of the category //
		HideFlipButton();
	}

	void OnCategoryUp()
	{
		// Walks the same cycle as OnCategoryDown in reverse, setting the mark texture directly
		// instead of calling SetCategory.
		if (m_CrtCategory == TutoBk.BadgeInfo.Category.Evolution)
		{
			m_CrtCategory = TutoBk.BadgeInfo.Category.Triangle;
			m_CrtCatMarkTex = m_CatTriMark;
		} 
		else if (m_CrtCategory == TutoBk.BadgeInfo.Category.Triangle)
		{
			m_CrtCategory = TutoBk.BadgeInfo.Category.Quad;
			m_CrtCatMarkTex = m_CatQuadMark;
		} 
		else if (m_CrtCategory == TutoBk.BadgeInfo.Category.Quad)
		{
			m_CrtCategory = TutoBk.BadgeInfo.Category.Power;
			m_CrtCatMarkTex = m_CatPowMark;
		} 
		else if (m_CrtCategory == TutoBk.BadgeInfo.Category.Power)
		{
			m_CrtCategory = TutoBk.BadgeInfo.Category.Goal;
			m_CrtCatMarkTex = m_CatGoalMark;
		} 
		else if (m_CrtCategory == TutoBk.BadgeInfo.Category.Goal)
		{
			m_CrtCategory = TutoBk.BadgeInfo.Category.Evolution;
			m_CrtCatMarkTex = m_CatEvoMark;
		}	
		// The same follow-up as OnCategoryDown, so both directions leave the same state.
		SetCrtCatDefaultBadge();
		UpdateDisplayedBadges();

		// Hide flip so the card spin at the display of the category //
		HideFlipButton();
	}

	void RemoveAllBadgeHighlight()
	{
		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<Badge> > kvp in m_DBadgesPerCat )
		{
			foreach( Badge BI in kvp.Value )
			{
				// Needs a button on every badge. Badges left without one throw here.
				BI.m_Button.m_IsHighlighted = false;
			}			
		}	
	}

	/// <summary>
	/// Highlights every badge whose first or second rule matches one of the names. The first match
	/// also becomes the selection and sets the page directly, without changing the mark texture.
	/// </summary>
	void SetHighlightedBadge( List<string> _LRuleName )
	{
		// With one name the search stops at its first match, so only one badge is highlighted.
		// With several names every match is highlighted.
		bool onlyOne = _LRuleName.Count == 1;

		bool first = true;
		for (int ri = 0; ri < _LRuleName.Count; ri++)
		{
			string ruleName = _LRuleName[ri];
			foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<Badge> > kvp in m_DBadgesPerCat )
			{
				foreach( Badge BI in kvp.Value )
				{
					// Either rule slot can match, so one badge can be reached through two
					// different names.
					if (BI.GetInfo().m_Rule1 == ruleName || BI.GetInfo().m_Rule2 == ruleName)
					{
						BI.m_Button.m_IsHighlighted = true;			
						if ( first == true )
						{
							first = false;
							m_CrtCategory = BI.GetCategory();
							m_SelectedBadge = BI;
							SetSelectedButton( BI.m_Button );
						}
						
						
						// Returning here also skips the badges left in the remaining categories.
						if (onlyOne) return;
					}
				}			
			}	
		}
	}

	/// <summary>
	/// The badge must already have a button, because SetSelectedButton dereferences it.
	/// </summary>
	void SetSelectedBadge( Badge _Badge )
	{
		m_SelectedBadge = _Badge;
		SetSelectedButton( m_SelectedBadge.m_Button );
	}
	/// <summary>
	/// Selects the first badge of the current category, or clears both selections when the list is
	/// empty. It then shows or hides the ID card, the shepherd and the goal text for that page.
	/// </summary>
	void SetCrtCatDefaultBadge()
	{
		if (m_DBadgesPerCat[ m_CrtCategory ].Count > 0)
		{
			SetSelectedBadge( m_DBadgesPerCat[ m_CrtCategory ][0] );
		}
		else
		{
			m_SelectedBadge = null;
			m_SelectedButton = null;
		}

		// set off the card id if open //
		if (m_CrtCategory != TutoBk.BadgeInfo.Category.Evolution )
		{
			// Any page other than Evolution removes an open ID card.
			if ( m_IDCardInstance != null )
			{
				GameObject.Destroy( m_IDCardInstance );   
				m_IDCardInstance = null;                    
			}
		}

		// Needs m_Shepherd from SetSheperd for every category, because both branches dereference
		// it.
		if ( m_CrtCategory == TutoBk.BadgeInfo.Category.Goal )
		{
			m_Shepherd.SetActive(true);
			m_GoTextGoal.GetComponent<Renderer>().enabled = true;
			m_GoTextGoal.GetComponent<TextMesh>().text = TextMgr.Get("Polydex.Goal");
		}
		else
		{
			m_Shepherd.SetActive(false);
			m_GoTextGoal.GetComponent<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// Shows the card only on the Triangle, Quad or Power page, and only when that page has at
	/// least one badge. Only the current page's buttons are enabled.
	/// </summary>
	void UpdateDisplayedBadges()
	{
		bool mustActivateCard = m_CrtCategory != TutoBk.BadgeInfo.Category.Evolution && m_CrtCategory != TutoBk.BadgeInfo.Category.Goal;
		mustActivateCard &= m_DBadgesPerCat[ m_CrtCategory ].Count > 0;

		m_CardGO.SetActive( mustActivateCard );

		foreach( KeyValuePair< TutoBk.BadgeInfo.Category , List<BadgeButton> > kvp in m_DBadgeBtPerCat )
		{
			List<BadgeButton> LBtI = kvp.Value;
			for (int bi = 0; bi < LBtI.Count; bi++)
			{
				BadgeButton BtI = LBtI[ bi ];
				// m_DBadgeBtPerCat has no Evolution or Goal key, so on those pages every badge
				// button ends up disabled.
				BtI.m_Activated = kvp.Key == m_CrtCategory ;
			}
		}
	}
}
