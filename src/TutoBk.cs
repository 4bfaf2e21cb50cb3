/*
 * Holds a static, lazily built catalog of badge descriptors and evolution descriptors, each tied
 * to a tutorial by that tutorial's type name, plus a factory that turns a tutorial name into a
 * tutorial object. The public getters fill the badge list on first use through
 * InitBadgesInfoIfNecessary, which runs the triangle, quad and power builders in that order. The
 * evolution list is filled separately the first time GetEvoInfo runs. Lookups scan the lists front
 * to back and return the first match, so the order in which the builders add entries decides which
 * entry a shared tutorial or rule name resolves to. The catalogs are static and shared by every
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only GetTuto is an instance member. Every other member is static and works on the shared lists
/// below, so any caller sees the same descriptor objects and changes made to them.
/// </summary>
public class TutoBk
{
	/// <summary>
	/// Describes one badge: its localisation keys, the rule names that unlock it, the tutorial
	/// names that teach it, and the texture paths used to draw it. The builders create one instance
	/// per catalog entry, with reciprocal variants added as separate entries.
	/// </summary>
	public class BadgeInfo
	{
		/// <summary>
		/// Set to true only on the single entry built as the ultimate badge, which is also kept in
		/// m_UltimateBadgeInfo.
		/// </summary>
		public bool m_IsUltimate = false;
		public string m_Name = "New Power";
		public Category m_Category = Category.Power;
		/// <summary>
		/// These defaults act as placeholders and stay visible if a builder forgets to call
		/// GetBadgeInfoTxt.
		/// </summary>
		public string m_Description = "Please add badge info in TutoBk...";
		/// <summary>
		/// Chooses between the _NORMAL and _RECIP suffix in GetFullPath and GetFullPathSelected. It
		/// defaults to true, and none of the builders here change it.
		/// </summary>
		public bool m_IsRecto = true;
		/// <summary>
		/// Filled by GetBadgeInfoTxt only when the reciprocal flag is passed. Otherwise it stays
		/// empty.
		/// </summary>
		public string m_VersoName = string.Empty;
		/// <summary>
		/// Per-badge coordinates. Each builder sets a distinct value, with each reciprocal entry
		/// placed next to its base entry on the same row (for example 248,272 and 302,272).
		/// </summary>
		public Vector2 m_Pos = Vector2.zero;
		public string m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_scalen";
		public string m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_scalen";
		/// <summary>
		/// A base path without a suffix. It is private and can only be set through SetTexPath, and
		/// only the two GetFullPath methods read it.
		/// </summary>
		private string m_TexPath = "Images/Polydex/Triangles/TRI";
		/// <summary>
		/// Tutorial type names that GetBadgeInfo matches against. The builders fill only m_Tuto1,
		/// but the lookup checks both.
		/// </summary>
		public string m_Tuto1 = string.Empty, m_Tuto2 = string.Empty;
		/// <summary>
		/// Rule names that GetBadgeFromRuleName matches against. Only the square badge uses
		/// m_Rule2.
		/// </summary>
		public string m_Rule1 = string.Empty, m_Rule2 = string.Empty;

		/// <summary>
		/// Groups entries by kind. The builders here use only Triangle, Quad and Power.
		/// </summary>
		public enum Category{ Evolution, Triangle, Quad, Power, Goal }

		public void SetTexPath(string _path)
		{
			m_TexPath = _path;
		}
		/// <summary>
		/// Appends a state suffix to the base path. For the base path
		/// "Images/Polydex/Triangles/TRI" it returns "Images/Polydex/Triangles/TRI_NORMAL" when
		/// m_IsRecto is true and "Images/Polydex/Triangles/TRI_RECIP" otherwise.
		/// </summary>
		public string GetFullPath()
		{
			string path = m_TexPath + "_NORMAL";
			if(!m_IsRecto)
				path = m_TexPath + "_RECIP";
			return path;
		}
		/// <summary>
		/// Same scheme as GetFullPath with "_select" inserted before the suffix, for example
		/// "Images/Polydex/Powers/POW_select_NORMAL".
		/// </summary>
		public string GetFullPathSelected()
		{
			string path = m_TexPath + "_select_NORMAL";
			if(!m_IsRecto)
				path = m_TexPath + "_select_RECIP";
			return path;
		}
	}

	/// <summary>
	/// Describes one step of a shape family: textures, layout offsets, a localisation key, the
	/// tutorial it belongs to, and counts of geometric properties that CreateEvoInfoList fills by
	/// hand.
	/// </summary>
	public class EvoInfo
	{
		public string m_Name = string.Empty;
		/// <summary>
		/// Holds the family code passed to GetEvolutionInfo, such as "TRI" or "QUA".
		/// </summary>
		public string m_FamillyStr = string.Empty;
		public string m_CharTexPath = string.Empty;
		public string m_SymboleTexPath = string.Empty;
		public string m_ShieldValuePath = string.Empty;
		public Vector2 m_CenterPos = Vector2.zero;
		public Vector2 m_ShieldOffPos = Vector2.zero;
		/// <summary>
		/// The default offset is used by entries whose name sits on the right. The four entries
		/// that set m_IsNameOnRight to false also override this offset.
		/// </summary>
		public Vector2 m_LineOffPos = new Vector2(4, 18);
		public bool m_IsNameOnRight = true;
		/// <summary>
		/// Property counts for the shape, set per entry. For example, the square entry gets 4 equal
		/// sides, 4 right angles, 2 parallel sides and 4 equal angles, while the base triangle and
		/// quad entries leave them all at 0.
		/// </summary>
		public int m_NbrEqualSide = 0;
		public int m_NbrAngleRight = 0;
		public int m_NbrParraSide = 0;
		public int m_NbrEqualAngle = 0;
		public string m_MathName = string.Empty;
		public string m_Tuto = string.Empty;
	}
	/// <summary>
	/// Filled by CreatePowerBadges and also added to m_LBadgeInfo, so the same object is reachable
	/// both here and through the list. It stays null until the badge list has been built.
	/// </summary>
	static private BadgeInfo m_UltimateBadgeInfo = null;
	/// <summary>
	/// Serves as its own "built" flag: InitBadgesInfoIfNecessary treats Count == 0 as not yet
	/// built.
	/// </summary>
	static private List<BadgeInfo> m_LBadgeInfo = new List<BadgeInfo>();
	/// <summary>
	/// Built on the first GetEvoInfo call, using the same empty-means-unbuilt check as the badge
	/// list.
	/// </summary>
	static private List<EvoInfo> m_LEvoInfo = new List<EvoInfo>();

	/// <summary>
	/// The builder order matters. Triangle entries come first, then quads, then powers, and the
	/// ultimate badge ends up last. First-match lookups depend on this order. Each builder appends
	/// without clearing, so calling this again would duplicate every entry.
	/// </summary>
	protected static void CreateBadgeInfoList()
	{
		// TRIANGLE
		CreateTriangleBadges();
		CreateQuadBadges();
		CreatePowerBadges();
	}
	/// <summary>
	/// Derives localisation keys from a code. For the code "Iso_Length" with the reciprocal flag,
	/// the name becomes "Polydex.Iso_Length_Name", the description
	/// "Polydex.Iso_Length_Description", and the verso name "Polydex.Reciprocal_Iso_Length_Name".
	/// That verso key is the same name key the separate "Reciprocal_Iso_Length" entry produces.
	/// </summary>
	static void GetBadgeInfoTxt(ref BadgeInfo _BInfo, string _Code, bool _DoReciprocal = false)
	{
		_BInfo.m_Name = "Polydex."+_Code+"_Name";
		_BInfo.m_Description = "Polydex."+_Code+"_Description";
		if(_DoReciprocal)
			_BInfo.m_VersoName = "Polydex.Reciprocal_"+_Code+"_Name";
	}
	/// <summary>
	/// Builds texture paths from a family code, an index and a value. For ("TRI", 1, 3) the char
	/// path ends "POLY_TRI1" and the value path ends "POLY_003", because the "000" format pads to
	/// three digits. A value of 800 gives "POLY_800", and values of 1000 or more would produce four
	/// digits.
	/// </summary>
	static void GetEvolutionInfo(ref EvoInfo _Info, string _Code, int _Index, int _Value)
	{
		_Info.m_CharTexPath = "Images/Polydex/Evolution/Chars/POLY_"+ _Code + _Index;
		_Info.m_FamillyStr = _Code;
		_Info.m_ShieldValuePath = "Images/Polydex/Evolution/Values/POLY_"+ _Value.ToString("000");
		_Info.m_SymboleTexPath = "Images/Polydex/Evolution/Shapes/POLY_"+ _Code + _Index;
	}
	/// <summary>
	/// Adds ten entries, four triangles then six quads, each built the same way: new instance, name
	/// key, GetEvolutionInfo, layout offsets, tutorial name, math name key, property counts. A
	/// fresh instance is needed for each entry because the list stores references.
	/// </summary>
	static void CreateEvoInfoList()
	{
		// TRIANGLES
		EvoInfo info = new EvoInfo();
		// #1
		info.m_Name = "Polydex.Triangulum";
		GetEvolutionInfo(ref info,"TRI",1,3);
		info.m_CenterPos = new Vector2(290, 207);
		info.m_ShieldOffPos = new Vector2(12, -60);
		info.m_Tuto = typeof(TutoDrawTriangle).Name;
		info.m_MathName = "Shape.Tri";
		info.m_NbrEqualSide = 0;
		info.m_NbrAngleRight = 0;
		info.m_NbrParraSide = 0;
		info.m_NbrEqualAngle = 0;
		// The same variable is reassigned to a new object below, so this entry is not changed by
		// the later steps.
		m_LEvoInfo.Add(info);
		// #2
		info = new EvoInfo();
		info.m_Name = "Polydex.Isosceles";
		GetEvolutionInfo(ref info,"TRI",2,30);
		info.m_CenterPos = new Vector2(371, 299);
		info.m_ShieldOffPos = new Vector2(25, -58);
		info.m_Tuto = typeof(TutoCreateTriangleIso).Name;
		info.m_MathName = "Shape.TriIso";
		info.m_NbrEqualSide = 2;
		info.m_NbrAngleRight = 0;
		info.m_NbrParraSide = 0;
		info.m_NbrEqualAngle = 2;
		m_LEvoInfo.Add(info);
		// #3
		info = new EvoInfo();
		info.m_Name = "Polydex.Aequilaterus";
		GetEvolutionInfo(ref info,"TRI",3,100);
		info.m_CenterPos = new Vector2(382, 433);
		info.m_ShieldOffPos = new Vector2(24, -55);
		info.m_Tuto = typeof(TutoCreateEquil).Name;
		info.m_MathName = "Shape.TriEquil";
		info.m_NbrEqualSide = 3;
		info.m_NbrAngleRight = 0;
		info.m_NbrParraSide = 0;
		info.m_NbrEqualAngle = 3;
		m_LEvoInfo.Add(info);
		// #4
		info = new EvoInfo();
		info.m_Name = "Polydex.TriRectus";
		GetEvolutionInfo(ref info,"TRI",4,100);
		info.m_CenterPos = new Vector2(207, 430);
		info.m_ShieldOffPos = new Vector2(10, -64);
		// Entries with the name on the left use a negative horizontal line offset in place of the
		// default (4,18).
		info.m_LineOffPos = new Vector2(-136, 8);
		info.m_Tuto = typeof(TutoTriRect).Name;
		info.m_IsNameOnRight = false;
		info.m_MathName = "Shape.TriRct";
		info.m_NbrEqualSide = 0;
		info.m_NbrAngleRight = 1;
		info.m_NbrParraSide = 0;
		info.m_NbrEqualAngle = 0;
		m_LEvoInfo.Add(info);

		// QUADS
		// #1
		info = new EvoInfo();
		info.m_Name = "Polydex.Quadrilaterum";
		GetEvolutionInfo(ref info,"QUA",1,4);
		info.m_CenterPos = new Vector2(730, 210);
		info.m_ShieldOffPos = new Vector2(20, -75);
		info.m_Tuto = typeof(TutoDrawQuad).Name;
		info.m_MathName = "Shape.Quad";
		info.m_NbrEqualSide = 0;
		info.m_NbrAngleRight = 0;
		info.m_NbrParraSide = 0;
		info.m_NbrEqualAngle = 0;
		m_LEvoInfo.Add(info);
		// #2
		info = new EvoInfo();
		info.m_Name = "Polydex.Trapezium";
		GetEvolutionInfo(ref info,"QUA",2,40);
		info.m_CenterPos = new Vector2(732, 315);
		info.m_ShieldOffPos = new Vector2(23, -65);
		info.m_Tuto = typeof(TutoCreateTrapeze).Name;
		info.m_MathName = "Shape.Trap";
		info.m_NbrEqualSide = 0;
		info.m_NbrAngleRight = 0;
		info.m_NbrParraSide = 1;
		info.m_NbrEqualAngle = 0;
		m_LEvoInfo.Add(info);
		// #3
		info = new EvoInfo();
		info.m_Name = "Polydex.Parallelogrammum";
		GetEvolutionInfo(ref info,"QUA",3,100);
		info.m_CenterPos = new Vector2(731, 428);
		info.m_ShieldOffPos = new Vector2(15, -70);
		info.m_Tuto = typeof(TutoCreateParallelogram).Name;
		info.m_MathName = "Shape.Parra";
		info.m_NbrEqualSide = 0;
		info.m_NbrAngleRight = 0;
		info.m_NbrParraSide = 2;
		info.m_NbrEqualAngle = 0;
		m_LEvoInfo.Add(info);
		// #4
		info = new EvoInfo();
		info.m_Name = "Polydex.Rhombus";
		// The texture index is independent of list position. The rhombus is added fourth but uses
		// index 5, and the rectangle below is added fifth but uses index 4, so each entry's art is
		// chosen by this argument alone.
		GetEvolutionInfo(ref info,"QUA",5,300);
		info.m_CenterPos = new Vector2(585, 535);
		info.m_ShieldOffPos = new Vector2(34, -68);
		info.m_LineOffPos = new Vector2(-185, 75);
		info.m_Tuto = typeof(TutoPopupLosange).Name;
		info.m_IsNameOnRight = false;
		info.m_MathName = "Shape.Loz";
		info.m_NbrEqualSide = 4;
		info.m_NbrAngleRight = 0;
		info.m_NbrParraSide = 2;
		info.m_NbrEqualAngle = 0;
		m_LEvoInfo.Add(info);
		// #5
		info = new EvoInfo();
		info.m_Name = "Polydex.Rectangulum";
		GetEvolutionInfo(ref info,"QUA",4,400);
		info.m_CenterPos = new Vector2(888, 538);
		info.m_ShieldOffPos = new Vector2(20, -68);
		info.m_LineOffPos = new Vector2(-185, 75);
		info.m_Tuto = typeof(TutoPopupRect).Name;
		info.m_IsNameOnRight = false;
		info.m_MathName = "Shape.Rect";
		info.m_NbrEqualSide = 0;
		info.m_NbrAngleRight = 4;
		info.m_NbrParraSide = 2;
		info.m_NbrEqualAngle = 4;
		m_LEvoInfo.Add(info);
		// #6
		info = new EvoInfo();
		info.m_Name = "Polydex.Quadratum";
		GetEvolutionInfo(ref info,"QUA",6,800);
		info.m_CenterPos = new Vector2(735, 653);
		info.m_ShieldOffPos = new Vector2(40, -43);
		info.m_LineOffPos = new Vector2(-195, 45);
		info.m_Tuto = typeof(TutoPopupSquare).Name;
		info.m_IsNameOnRight = false;
		info.m_MathName = "Shape.Sqr";
		info.m_NbrEqualSide = 4;
		info.m_NbrAngleRight = 4;
		info.m_NbrParraSide = 2;
		info.m_NbrEqualAngle = 4;
		m_LEvoInfo.Add(info);
	}
	/// <summary>
	/// Adds eleven triangle badges: one base badge, then five base/reciprocal pairs. Each base
	/// badge passes the reciprocal flag so that it gets a verso name key.
	/// </summary>
	protected static void CreateTriangleBadges()
	{
		// Triangle base
		BadgeInfo info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"TriBase_Points");
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_scalen";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_scalen";
		info.m_Pos = new Vector2(132, 392);
		// The base triangle badge and the first triangle evolution entry share this tutorial name,
		// so GetBadgeInfo and GetEvoInfo both resolve it.
		info.m_Tuto1 = typeof(TutoDrawTriangle).Name;
		info.m_Rule1 = "TriBase_Points";
		m_LBadgeInfo.Add(info);
		// Triangle iso
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Iso_Length", true);
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_iso_longueur";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_iso_longueur";
		info.m_Pos = new Vector2(248, 272);
		info.m_Tuto1 = typeof(TutoCreateTriangleIso).Name;
		info.m_Rule1 = "Iso_Length";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		// The reciprocal entry passes its full code without the flag, so its own name key is
		// "Polydex.Reciprocal_Iso_Length_Name" and its verso name stays empty.
		GetBadgeInfoTxt(ref info,"Reciprocal_Iso_Length");
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_iso_longueur_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_iso_longueur_RECIP";
		info.m_Pos = new Vector2(302, 272);
		info.m_Tuto1 = typeof(TutoDbleClickOnTriangle).Name;
		// The rule name here differs from the badge code. The next reciprocal isosceles entry uses
		// the same rule name, and GetBadgeFromRuleName returns whichever entry comes first in the
		// list.
		info.m_Rule1 = "Reciprocal_EltShapeTriIso";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Iso_Angle", true);
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_iso_angle";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_iso_angle";
		info.m_Pos = new Vector2(248, 371);
		// The isosceles-angle and equilateral-angle badges both use this tutorial. GetBadgeInfo
		// returns both, and GetBadgeTexPath uses the isosceles one because it is added earlier.
		info.m_Tuto1 = typeof(TutoCbAngleToEquil).Name;
		info.m_Rule1 = "Iso_Angle";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_Iso_Angle");
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_iso_angle_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_iso_angle_RECIP";
		info.m_Pos = new Vector2(303, 371);
		// Because the reciprocal isosceles-length badge was added with this same rule name
		// earlier, a lookup of "Reciprocal_EltShapeTriIso" resolves to that earlier badge, not
		// this one.
		info.m_Rule1 = "Reciprocal_EltShapeTriIso";
		info.m_Tuto1 = typeof(TutoDbleClickOnTriEquil).Name;
		m_LBadgeInfo.Add(info);
		// Triangle equilatéral
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Equil_Length", true);
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_equi_longueur";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_equi_longueur";
		info.m_Pos = new Vector2(449, 272);
		info.m_Tuto1 = typeof(TutoCreateEquil).Name;
		info.m_Rule1 = "Equil_Length";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_Equil_Length");
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_equi_longueur_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_equi_longueur_RECIP";
		info.m_Pos = new Vector2(502, 272);
		// The same tutorial name as the reciprocal isosceles-length badge, so GetBadgeInfo for it
		// returns both reciprocal length badges, in list order.
		info.m_Tuto1 = typeof(TutoDbleClickOnTriangle).Name;
		info.m_Rule1 = "Reciprocal_EltShapeTriEquil";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Equil_Angle", true);
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_equi_angle";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_equi_angle";
		info.m_Pos = new Vector2(449, 371);
		info.m_Tuto1 = typeof(TutoCbAngleToEquil).Name;
		info.m_Rule1 = "Equil_Angle";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_Equil_Angle");
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_equi_angle_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_equi_angle_RECIP";
		info.m_Pos = new Vector2(502, 371);
		info.m_Tuto1 = typeof(TutoDbleClickOnTriEquil).Name;
		info.m_Rule1 = "Reciprocal_EltShapeTriEquil";
		m_LBadgeInfo.Add(info);
		// Triangle rectangle
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"TriRect_Angle", true);
		info.m_Category = BadgeInfo.Category.Triangle;
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_rect";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_rect";
		info.m_Pos = new Vector2(235, 535);
		info.m_Tuto1 = typeof(TutoTriRect).Name;
		info.m_Rule1 = "TriRect_Angle";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_TriRect_Angle");
		info.SetTexPath("Images/Polydex/Triangles/TRI");
		info.m_Category = BadgeInfo.Category.Triangle;
		info.m_CardTexPath = "Images/Polydex/Triangles/Cards/TRI_rect_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Triangles/Badges/TRI_rect_RECIP";
		info.m_Pos = new Vector2(291, 535);
		// The base and reciprocal right-triangle badges share this tutorial, so both come back
		// from GetBadgeInfo for it.
		info.m_Tuto1 = typeof(TutoTriRect).Name;
		info.m_Rule1 = "Reciprocal_EltShapeTriRect";
		m_LBadgeInfo.Add(info);
	}
	/// <summary>
	/// Adds eleven quad badges after the triangle ones: one base badge, then five base/reciprocal
	/// pairs that share a base texture path.
	/// </summary>
	protected static void CreateQuadBadges()
	{
		// Quad base
		BadgeInfo info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"QuadBase_Points");
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_quelco";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/QUA_quelcon";
		info.m_Pos = new Vector2(280, 140);
		info.m_Tuto1 = typeof(TutoDrawQuad).Name;
		info.m_Rule1 = "QuadBase_Points";
		m_LBadgeInfo.Add(info);
		// Quad Trapez
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Trapez", true);
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_trapez";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/trapez";
		info.m_Pos = new Vector2(255, 258);
		info.m_Tuto1 = typeof(TutoCreateTrapeze).Name;
		// The rule name carries a "_Macaron" suffix while the localisation code does not, so rule
		// lookups must use "Trapez_Macaron".
		info.m_Rule1 = "Trapez_Macaron";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_Trapez");
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_trapez_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/trapez_RECIP";
		info.m_Pos = new Vector2(307, 258);
		info.m_Tuto1 = typeof(TutoCreateTrapeze).Name;
		info.m_Rule1 = "Reciprocal_EltShapeQuadTrapeze";
		m_LBadgeInfo.Add(info);
		// Quad Parallelogramme
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Parallelogramme", true);
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_parallello";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/Parralello";
		info.m_Pos = new Vector2(255, 383);
		info.m_Tuto1 = typeof(TutoCreateParallelogram).Name;
		info.m_Rule1 = "Parallelogramme_Macaron";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_Parallelogramme");
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_parallello_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/Parralello_RECIP";
		info.m_Pos = new Vector2(307, 383);
		info.m_Tuto1 = typeof(TutoDbleClickOnParallelogram).Name;
		info.m_Rule1 = "Reciprocal_EltShapeQuadParallelogram";
		m_LBadgeInfo.Add(info);
		// Quad Rectangle
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Rectangle_Angle", true);
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_rect";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/Rectangl";
		info.m_Pos = new Vector2(158, 515);
		info.m_Tuto1 = typeof(TutoPopupRect).Name;
		info.m_Rule1 = "Rectangle_Angle";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_Rectangle_Angle");
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_rect_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/Rectangl_RECIP";
		info.m_Pos = new Vector2(212, 515);
		info.m_Tuto1 = typeof(TutoDbleClickOnRectangle).Name;
		info.m_Rule1 = "Reciprocal_EltShapeQuadRect";
		m_LBadgeInfo.Add(info);
		// Quad Losange
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Diam_Length", true);
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_losange";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/Lozange";
		info.m_Pos = new Vector2(350, 515);
		info.m_Tuto1 = typeof(TutoPopupLosange).Name;
		info.m_Rule1 = "Diam_Length";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_Diam_Length");
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_losange_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/Lozange_RECIP";
		info.m_Pos = new Vector2(405, 515);
		info.m_Tuto1 = typeof(TutoDbleClickOnLozenge).Name;
		info.m_Rule1 = "Reciprocal_EltShapeQuadDiamond";
		m_LBadgeInfo.Add(info);
		// Quad Carré
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Square", true);
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_carre_long";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/Carre";
		info.m_Pos = new Vector2(256, 635);
		info.m_Tuto1 = typeof(TutoPopupSquare).Name;
		// The square is the only badge with two rules, so GetBadgeFromRuleName returns it for
		// either "Square_Angle" or "Square_Length".
		info.m_Rule1 = "Square_Angle";
		info.m_Rule2 = "Square_Length";
		m_LBadgeInfo.Add(info);
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_Square");
		info.m_Category = BadgeInfo.Category.Quad;
		info.SetTexPath("Images/Polydex/Quads/QUAD");
		info.m_CardTexPath = "Images/Polydex/Quads/Cards/QUAD_carre_long_RECIP";
		info.m_BadgeTexPath = "Images/Polydex/Quads/Badges/Carre_RECIP";
		info.m_Pos = new Vector2(304, 635);
		// The square and reciprocal square badges share this tutorial. GetBadgeTexPath for it
		// resolves to the base square because it comes first.
		info.m_Tuto1 = typeof(TutoPopupSquare).Name;
		info.m_Rule1 = "Reciprocal_EltShapeQuadSquare";
		m_LBadgeInfo.Add(info);
	}
	/// <summary>
	/// Adds six power badges, then builds the ultimate badge and appends it to the list.
	/// </summary>
	protected static void CreatePowerBadges()
	{
		// CercSerpent
		BadgeInfo info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"CircleSnake");
		info.m_Category = BadgeInfo.Category.Power;
		info.SetTexPath("Images/Polydex/Powers/POW");
		info.m_CardTexPath = "Images/Polydex/Powers/Cards/Pow_CIRCLE";
		info.m_BadgeTexPath = "Images/Polydex/Powers/Badges/Circle";
		info.m_Pos = new Vector2(165, 245);
		info.m_Tuto1 = typeof(TutoCbCircleToLength).Name;
		info.m_Rule1 = "CircleSnake";
		m_LBadgeInfo.Add(info);
		// AngleOpposes
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"AngleOppose");
		info.m_Category = BadgeInfo.Category.Power;
		info.SetTexPath("Images/Polydex/Powers/POW");
		info.m_CardTexPath = "Images/Polydex/Powers/Cards/Pow_OPPOSITE";
		info.m_BadgeTexPath = "Images/Polydex/Powers/Badges/Opposite";
		info.m_Pos = new Vector2(312, 245);
		info.m_Tuto1 = typeof(TutoCbAngleOpposite).Name;
		info.m_Rule1 = "AngleOppose";
		m_LBadgeInfo.Add(info);
		// Angle90
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"AngleOppose90");
		info.m_Category = BadgeInfo.Category.Power;
		info.SetTexPath("Images/Polydex/Powers/POW");
		info.m_CardTexPath = "Images/Polydex/Powers/Cards/Pow_RIGHTangles";
		info.m_BadgeTexPath = "Images/Polydex/Powers/Badges/Right";
		info.m_Pos = new Vector2(459, 245);
		info.m_Tuto1 = typeof(TutoPopupOppositeAngle90).Name;
		info.m_Rule1 = "AngleOppose90";
		m_LBadgeInfo.Add(info);
		// AngleAlterne
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"AngleAlterneInterne");
		info.m_Category = BadgeInfo.Category.Power;
		info.SetTexPath("Images/Polydex/Powers/POW");
		info.m_CardTexPath = "Images/Polydex/Powers/Cards/Pow_CORRESPONDING";
		info.m_BadgeTexPath = "Images/Polydex/Powers/Badges/Corresp";
		info.m_Pos = new Vector2(165, 411);
		info.m_Tuto1 = typeof(TutoCbAngleAltInt).Name;
		info.m_Rule1 = "AngleAlterneInterne";
		m_LBadgeInfo.Add(info);
		// Reciprocal_AngleAlterneInterne
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"Reciprocal_AngleAlterneInterne");
		info.m_Category = BadgeInfo.Category.Power;
		info.SetTexPath("Images/Polydex/Powers/POW");
		info.m_CardTexPath = "Images/Polydex/Powers/Cards/Pow_CORRESPONDINGrecip";
		info.m_BadgeTexPath = "Images/Polydex/Powers/Badges/Corresp_RECIP";
		info.m_Pos = new Vector2(312, 411);
		info.m_Tuto1 = typeof(TutoInverseAltInt).Name;
		info.m_Rule1 = "Reciprocal_AngleAlterneInterne";
		m_LBadgeInfo.Add(info);
		// FusionMacaron
		info = new BadgeInfo();
		GetBadgeInfoTxt(ref info,"FusionMacaron");
		info.m_Category = BadgeInfo.Category.Power;
		info.SetTexPath("Images/Polydex/Powers/POW");
		info.m_CardTexPath = "Images/Polydex/Powers/Cards/Pow_PARALLEL";
		info.m_BadgeTexPath = "Images/Polydex/Powers/Badges/Parallel";
		info.m_Pos = new Vector2(459, 411);
		info.m_Tuto1 = typeof(TutoParalleleFusion).Name;
		info.m_Rule1 = "FusionMacaron";
		m_LBadgeInfo.Add(info);
		// Ultimate Badge
		m_UltimateBadgeInfo = new BadgeInfo();
		// Passing the static field by ref lets the helper set that field's object directly.
		GetBadgeInfoTxt(ref m_UltimateBadgeInfo,"UltimateBadge");
		m_UltimateBadgeInfo.m_Category = BadgeInfo.Category.Power;
		m_UltimateBadgeInfo.SetTexPath("Images/Polydex/Powers/POW");
		// Unlike the other entries, the card and badge textures come from top-level image paths,
		// and no tutorial or rule name is set here.
		m_UltimateBadgeInfo.m_CardTexPath = "Images/CARDZ";
		m_UltimateBadgeInfo.m_BadgeTexPath = "Images/Polydex/SUPERpiece";
		m_UltimateBadgeInfo.m_Pos = new Vector2(312, 568);
		m_UltimateBadgeInfo.m_IsUltimate = true;
		m_LBadgeInfo.Add(m_UltimateBadgeInfo);
	}
	/// <summary>
	/// Builds the badge list first if it is empty, because the ultimate badge field is only
	/// assigned during that build and is null before it.
	/// </summary>
	public static BadgeInfo GetUltimateBadgeInfo()
	{
		InitBadgesInfoIfNecessary();
		return m_UltimateBadgeInfo;
	}
	/// <summary>
	/// Any getter that reads the badge list calls this first. The check relies on the list never
	/// being emptied after the build.
	/// </summary>
	static void InitBadgesInfoIfNecessary()
	{
		if(m_LBadgeInfo.Count == 0)
			CreateBadgeInfoList();
	}
	/// <summary>
	/// Returns the first evolution entry whose tutorial name matches exactly (case-sensitive string
	/// equality), building the list on the first call. For example, "TutoCreateEquil" returns the
	/// equilateral entry. A name that matches no entry returns null, so callers must handle null.
	/// </summary>
	public static EvoInfo GetEvoInfo(string _TutoName)
	{
		if(m_LEvoInfo.Count == 0)
			CreateEvoInfoList();
		for(int i=0; i< m_LEvoInfo.Count; i++)
		{
			EvoInfo info = m_LEvoInfo[i];
			if(info.m_Tuto == _TutoName)
				return info;
		}
		return null;
	}
	/// <summary>
	/// Returns a new list, in catalog order, of every badge that names this tutorial in either
	/// tutorial slot. For example, "TutoDbleClickOnTriangle" gives the two reciprocal length
	/// badges. No match gives an empty list, not null.
	/// </summary>
	public static List<BadgeInfo> GetBadgeInfo(string _TutoName)
	{
		InitBadgesInfoIfNecessary();
		List<BadgeInfo> badgeInfo = new List<BadgeInfo>();
		for(int i=0; i<m_LBadgeInfo.Count; i++)
		{
			BadgeInfo info = m_LBadgeInfo[i];
			// The Contains checks stop a badge whose two tutorial slots both match from being
			// added twice.
			if(info.m_Tuto1 == _TutoName && !badgeInfo.Contains(info))
				badgeInfo.Add(info);
			if(info.m_Tuto2 == _TutoName && !badgeInfo.Contains(info))
				badgeInfo.Add(info);
		}
		return badgeInfo;
	}
	/// <summary>
	/// Resolves a tutorial to the full texture path of its first badge. For "TutoCbAngleToEquil",
	/// the first match is the isosceles-angle badge, giving "Images/Polydex/Triangles/TRI_NORMAL".
	/// With no match it logs and returns an empty string.
	/// </summary>
	public static string GetBadgeTexPath(string _TutoName)
	{
		List<BadgeInfo> lBadge = GetBadgeInfo(_TutoName);
		if(lBadge == null || lBadge.Count == 0)
		{
			Debug.Log("Tuto has no Badge: " + _TutoName);
			return string.Empty;
		}
		// Only the first badge is used even when several share the tutorial, so the builder order
		// decides the result.
		return lBadge[0].GetFullPath();
	}
	/// <summary>
	/// Maps a tutorial type name to a new instance of that type by comparing it against each type's
	/// name in turn. Every call allocates a fresh object.
	/// </summary>
	public TutoControl GetTuto(string _Name)
	{
		if(_Name == typeof(TutoMaximizePt).Name)
			return new TutoMaximizePt();
		if(_Name == typeof(TutoSegmentLine).Name)
			return new TutoSegmentLine();
		if(_Name == typeof(TutoTriangleLine).Name)
			return new TutoTriangleLine();
		if(_Name == typeof(TutoCreatePoint).Name)
			return new TutoCreatePoint();
		if(_Name == typeof(TutoRlLineHalf).Name)
			return new TutoRlLineHalf();
		if(_Name == typeof(TutoRlCircle).Name)
			return new TutoRlCircle();
		if(_Name == typeof(TutoCbSnake).Name)
			return new TutoCbSnake();
		if(_Name == typeof(TutoCbCircleToSnake).Name)
			return new TutoCbCircleToSnake();
		if(_Name == typeof(TutoCbSnakeToEquil).Name)
			return new TutoCbSnakeToEquil();
		if(_Name == typeof(TutoCbAngle).Name)
			return new TutoCbAngle();
		if(_Name == typeof(TutoCbAngleToEquil).Name)
			return new TutoCbAngleToEquil();
		if(_Name == typeof(TutoCbAngleOpposite).Name)
			return new TutoCbAngleOpposite();
		if(_Name == typeof(TutoDrawTriangle).Name)
			return new TutoDrawTriangle();
		if(_Name == typeof(TutoDrawQuad).Name)
			return new TutoDrawQuad();
		if(_Name == typeof(TutoCreateTriangleIso).Name)
			return new TutoCreateTriangleIso();
		if(_Name == typeof(TutoCbCircleToLength).Name)
			return new TutoCbCircleToLength();
		if(_Name == typeof(TutoCbAngleAltInt).Name)
			return new TutoCbAngleAltInt();
		if(_Name == typeof(TutoDbleClickOnTriangle).Name)
			return new TutoDbleClickOnTriangle();
		if(_Name == typeof(TutoDbleClickOnTriEquil).Name)
			return new TutoDbleClickOnTriEquil();
		if(_Name == typeof(TutoCreateParallelogram).Name)
			return new TutoCreateParallelogram();
		if(_Name == typeof(TutoCreateTrapeze).Name)
			return new TutoCreateTrapeze();
		if(_Name == typeof(TutoDbleClickOnParallelogram).Name)
			return new TutoDbleClickOnParallelogram();
		if(_Name == typeof(TutoInverseAltInt).Name)
			return new TutoInverseAltInt();
		if(_Name == typeof(TutoParalleleFusion).Name)
			return new TutoParalleleFusion();
		if(_Name == typeof(TutoDbleClickOnLozenge).Name)
			return new TutoDbleClickOnLozenge();
		if(_Name == typeof(TutoPopupLosange).Name)
			return new TutoPopupLosange();
		if(_Name == typeof(TutoPopupRect).Name)
			return new TutoPopupRect();
		if(_Name == typeof(TutoPopupSquare).Name)
			return new TutoPopupSquare();
		if(_Name == typeof(TutoPopupOppositeAngle90).Name)
			return new TutoPopupOppositeAngle90();
		if(_Name == typeof(TutoDbleClickOnRectangle).Name)
			return new TutoDbleClickOnRectangle();
		if(_Name == typeof(TutoCreateEquil).Name)
			return new TutoCreateEquil();
		if(_Name == typeof(TutoTriRect).Name)
			return new TutoTriRect();
		if(_Name == typeof(TutoPinch).Name)
			return new TutoPinch();
		if(_Name == typeof(TutoTranslate).Name)
			return new TutoTranslate();
		// An unknown name does not return null: it logs a warning and returns a TutoFindIt
		// instance, so callers always receive an object.
		Debug.LogWarning("Tuto ("+_Name+") not found");
		return new TutoFindIt();
	}
	/// <summary>
	/// Scans the badge list for the first entry whose first or second rule matches the given name,
	/// building the list on first use. Shared rule names resolve to the earliest entry. A name with
	/// no match returns null.
	/// </summary>
	public static BadgeInfo GetBadgeFromRuleName(string _ruleName)
	{
		InitBadgesInfoIfNecessary();
		for(int i=0; i < m_LBadgeInfo.Count; i++)
		{
			if(m_LBadgeInfo[i].m_Rule1 == _ruleName || m_LBadgeInfo[i].m_Rule2 == _ruleName)
				return m_LBadgeInfo[i];
		}
		return null;
	}
}
