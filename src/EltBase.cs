/*
 * Provides the shared base for elements: state, ID and name, a skin, a group colour, an optional
 * character registered with a manager, and a collision material. Subclasses extend GenerateDico
 * and Deserialize so each adds its own keys to the same dictionary, and override Clone by creating
 * their own type and calling Copy. A colour is derived from the ID string through a hash. Static
 * helpers check whether one list of elements contains another, either by reference or by place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Globalization;

public class EltBase : JSONInter<EltBase>
{
	public enum State
	{
		Starter,
		Target,
		Target2, // Recouvrement de squares toucheeurs
		TargetComplete,
		Constructed,
		Contextible
	};

	[System.NonSerialized]
	public bool m_DrawElt = true;

	protected State m_State;
	public string m_ID = "NA";
	public string m_NameElt = string.Empty;
	public static float m_BaseWidth = 7.0f; 
	public float m_TimeOfCreation;
	public float m_PntSize;
	public bool m_DrawCollision = true;
	public bool m_DrawCharacter = true;
	public SkinEltBase m_SkinBase;
	public float m_TimeStamp;
	private int m_GroupIDLL = -1;
	private HSV m_HSVLL = new HSV();
	/// <summary>
	/// Colour derived from m_ID; m_HasColorID records whether AssignColorID has already fixed it.
	/// </summary>
	Color m_ColorID;
	bool m_HasColorID;

	[System.NonSerialized]
	public bool m_IsSelected;

	[System.NonSerialized]
	public float m_LastTimeTouchedInSecond;
	[System.NonSerialized]
	protected EltCharacterBase m_Character;

	[System.NonSerialized]
	static Material m_ColosionMaterialBase;
	[System.NonSerialized]
	public Material m_CollisionMaterial;

	public Vector2 m_FxZoom = new Vector2(1f,1f);

	public EltBase()
	{
		m_NameElt = GetType().Name;
		
		m_TimeOfCreation = Time.time;
		
		CreateSkin();
		// This colour comes from the default ID and leaves m_HasColorID false, so the first
		// AssignColorID call recomputes it from the ID current at that time.
		m_ColorID = CreateColorID(m_ID);
	}

	public EltCharacterBase GetCharacter()
	{
		return m_Character;
	}

	public int m_GroupID{get{return m_GroupIDLL;}}
	public void SetGroupID(int _G)
	{
		m_GroupIDLL = _G;

		// Without a ColorMgr instance the group ID changes but the previous HSV is kept.
		if(ColorMgr.m_Inst != null)
		{
			m_HSVLL = ColorMgr.m_Inst.GetHSVFromGroup(_G);
		}
	}

	public HSV m_HSV{get{return m_HSVLL;}}
	public virtual EltBase Clone()
	{
		EltBase nBase = new EltBase();
		nBase.Copy( this );
		// Copy took the source's creation time, so the clone's is reset to now afterwards.
		nBase.m_TimeOfCreation = Time.time;
		return nBase;
	}

	public virtual void Copy( EltBase _Src )
	{
		m_State = _Src.m_State;
		m_PntSize = _Src.m_PntSize;
		m_DrawCollision = _Src.m_DrawCollision;
		m_NameElt = _Src.m_NameElt;
		m_ID = _Src.m_ID;
		m_ColorID = _Src.m_ColorID;
		m_HasColorID = _Src.m_HasColorID;
		m_TimeOfCreation = _Src.m_TimeOfCreation;

		SetGroupID( _Src.m_GroupID );

		if( _Src.m_SkinBase != null )
		{
			// The skin is cloned and pointed back at this element, so the copy gets its own skin
			// bound to itself. A source without a skin leaves this one without a skin too.
			m_SkinBase = _Src.m_SkinBase.Clone() as SkinEltBase;
			m_SkinBase.m_Elt = this;
		}
		else
			m_SkinBase = null;
	}
	public virtual void CreateSkin()
	{
		m_SkinBase = new SkinEltBase( this );
	}
	public virtual void DestroySkin()
	{
		if( m_SkinBase != null )
			m_SkinBase.m_Elt = null;
	}
	public virtual bool IsSamePlace( EltBase _Src )
	{
		return false;
	}
	public virtual bool DoTouch( Vector2 _P, float _Dist )
	{
		return false;
	}

	public virtual void Draw()
	{
		m_SkinBase.SetSkinInfoFromState( m_State );
		m_TimeStamp = Time.time;
	}

	public bool IsShowMesh()
	{
		// True while the last Draw happened within five frame durations and drawing is enabled. At
		// 60 frames per second the window is about 0.083 s.
		return Time.time - m_TimeStamp <= Time.deltaTime * 5.0f && m_DrawElt;
	}
	public virtual EltBase Deserialize( Dictionary<string, object> _data )
	{
		JSONRequest req = new JSONRequest(_data);

		// Missing keys fall back to the runtime type name and to Starter; the keys match those
		// written by GenerateDico.
		m_NameElt = req.OptionalStringField("m_Name", GetType().Name );
		m_State = req.OptionnalEnumField<State>("m_State", State.Starter );

		return this;
	}
	public virtual void DeserializeSecondPass(EltGraphMgr _graph){}
	public virtual Dictionary<string, object> GenerateDico()
	{
		// The state is stored as its enum name, which Deserialize parses back.
		Dictionary<string,object> dico = new Dictionary<string, object>(  )
		{
			{"m_Name", m_NameElt},
			{"m_State", m_State.ToString()}
		};

		return dico;
	}
	public virtual string Serialize ()
	{
		return MiniJSON.Json.Serialize(GenerateDico(), true);
	}
	public virtual Vector2 Snap( Vector2 _pos )
	{
		return Vector2.zero;
	}
	public virtual void SetSelected( bool _value, Vector2 _pos )
	{
		m_IsSelected = _value;
	}
	public virtual List<Vector2> GetPntShape()
	{
		return null;
	}
	public bool IsTarget()
	{
		return m_State == State.Target || m_State == State.Target2;
	}
	public virtual void ResetSkin()
	{
		CreateSkin();
		// Resetting the timestamp makes IsShowMesh false until the next Draw, once game time is
		// past the five-frame window.
		m_TimeStamp = 0.0f;
	}
	public void SetID( string _ID )
	{
		m_ID = _ID;
		// AssignColorID does nothing once a colour is fixed, so an ID set after that keeps the old
		// colour.
		AssignColorID();
	}

	public Color GetColorID()
	{
		return m_ColorID;
	}
	public void AssignColorID()
	{
		if (m_HasColorID == false)
		{
			m_HasColorID = true;
			m_ColorID = CreateColorID (m_ID);
		}
	}

	static Color CreateColorID( string _id)
	{
		string hex = GetHexFromHash( GetHashFromStr(_id) );
		return GetColorFromHex( hex );
	}
	static int GetHashFromStr( string _str )
	{
		int hash = 0;
		for (int i = 0; i < _str.Length; i++) {
			// Multiplies by 31 through the shift and subtraction, then adds the character code,
			// wrapping on overflow. For example, "AB" gives 65, then 66 + 65 * 31 = 2081.
			hash = _str[i] + ((hash << 5) - hash);
		}
		return hash;
	}
	static string GetHexFromHash( int i )
	{
		// Writes the four bytes as eight hex digits, high byte first, then reverses the
		// characters, so nibble order flips too. For example, 2081 is 00000821 and becomes
		// 12800000.
		string s = ((i >> 24) & 0xFF).ToString("X2") + ((i >> 16) & 0xFF).ToString("X2") + ((i >> 8) & 0xFF).ToString("X2") + ((i >> 0) & 0xFF).ToString("X2");
		char[] charArray = s.ToCharArray();
		Array.Reverse(charArray);

		return new string(charArray);

	}
	static Color GetColorFromHex(string hex)
	{
		// Only the first six hex digits are used, so 12800000 yields red 0x12, green 0x80 and blue
		// 0x00, fully opaque.
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, 0xFF);
	}

	public virtual void SetState( State _st, bool _DoItOnSkin = true )
	{
		m_State = _st;
		// When _DoItOnSkin is true a skin must exist.
		if( _DoItOnSkin )
			m_SkinBase.SetSkinInfoFromState( _st );
	}

	public State GetState()
	{
		return m_State;
	}

	public virtual void SetSkinColor(Color Col)
	{
		if (m_SkinBase != null) {
			m_SkinBase.SetColor (Col);
		} 
	}

	public virtual void DrawCollision( Material _mat, Color _col )
	{
	}

	protected virtual void CreateAndAddCharacter()
	{
		// Only one character per element is kept; a second call does nothing.
		if( m_Character != null )
			return;

		m_Character = CreateCharacter();

		// A null character from CreateCharacter is simply not registered.
		if( m_Character != null )
		EltCharacterMgr.Inst.AddCharacter( m_Character );
	}

	//Called during this elements instantiation by CreateAndAddCharacter.
	//Derived class needs to override this to create it's derived eltcharacter class.
	//This is supposed to be the only place to change the derived instantiation.
	public virtual EltCharacterBase CreateCharacter()
	{
		return new EltCharacterBase( this );
	}

	//Creates a character initialised for display in the HUD.
	public EltCharacterBase CreateHUDCharacter( Rect _R )
	{
		// Unlike CreateAndAddCharacter, the HUD character is neither stored in m_Character nor
		// added to EltCharacterMgr.
		EltCharacterBase nChar = CreateCharacter();

		nChar.InitHUD( _R );

		return nChar;
	}
	public virtual void RefreshCharacter()
	{
		if( m_Character != null)
		{
			// The old character is unregistered before m_Character is cleared, so
			// CreateAndAddCharacter passes its guard and builds a new one.
			EltCharacterMgr.Inst.RemoveCharacter( m_Character );
			m_Character = null;
		}

		CreateAndAddCharacter();
	}

	/// <summary>
	/// Returns true when every _lookFor entry is found in _into by reference; with _listIsTheSame
	/// it also requires equal counts. Each _into entry fills at most one slot, so a duplicate in
	/// _lookFor needs as many copies in _into. A null in _lookFor gives false, and an empty
	/// _lookFor gives true unless counts must match. Example: _into [A, B] and _lookFor [B] give
	/// true, or false with _listIsTheSame.
	/// </summary>
	public static bool EltListComparaison( bool _listIsTheSame, List<EltBase> _into, params EltBase[] _lookFor  )
	{
		bool[] aFounded = new bool[ _lookFor.Length];

		if( _listIsTheSame && _into.Count != aFounded.Length )
			return false;

		for( int iFound = 0 ; iFound < aFounded.Length ; ++iFound )
			aFounded[iFound] = false;

		for( int iCont = 0 ; iCont < _into.Count ; ++iCont )
		{
			for( int iFound = 0 ; iFound < _lookFor.Length ; ++iFound )
			{
				if( _lookFor[iFound] == null )
					return false;

				if( !aFounded[iFound] )
				{
					if( _into[iCont] == _lookFor[iFound] )
					{
						aFounded[iFound] = true;
						break;
					}
				}
			}
		}

		for( int iFound = 0 ; iFound < aFounded.Length ; ++iFound )
		{
			if( !aFounded[iFound] )
				return false;
		}

		return true;
	}
	/// <summary>
	/// Same rules as the params overload, taking the wanted elements as a list.
	/// </summary>
	public static bool EltListComparaison( bool _listIsTheSame, List<EltBase> _into, List<EltBase> _lookFor  )
	{
		bool[] aFounded = new bool[ _lookFor.Count];

		if( _listIsTheSame && _into.Count != aFounded.Length )
			return false;

		for( int iFound = 0 ; iFound < aFounded.Length ; ++iFound )
			aFounded[iFound] = false;

		for( int iCont = 0 ; iCont < _into.Count ; ++iCont )
		{
			for( int iFound = 0 ; iFound < _lookFor.Count ; ++iFound )
			{
				if( _lookFor[iFound] == null )
					return false;

				if( !aFounded[iFound] )
				{
					if( _into[iCont] == _lookFor[iFound] )
					{
						aFounded[iFound] = true;
						break;
					}
				}
			}
		}

		for( int iFound = 0 ; iFound < aFounded.Length ; ++iFound )
		{
			if( !aFounded[iFound] )
				return false;
		}

		return true;
	}

	/// <summary>
	/// Same matching rules as EltListComparaison, but by place. When both entries are shapes, their
	/// point lists are compared with IsSameArea. Otherwise the _into entry's IsSamePlace decides,
	/// which returns false for elements that do not override it.
	/// </summary>
	public static bool EltListComparaisonSamePlace( bool _listIsTheSame, List<EltBase> _into, params EltBase[] _lookFor  )
	{
		bool[] aFounded = new bool[ _lookFor.Length];

		if( _listIsTheSame && _into.Count != aFounded.Length )
			return false;

		for( int iFound = 0 ; iFound < aFounded.Length ; ++iFound )
			aFounded[iFound] = false;

		for( int iCont = 0 ; iCont < _into.Count ; ++iCont )
		{
			for( int iFound = 0 ; iFound < _lookFor.Length ; ++iFound )
			{
				if( _lookFor[iFound] == null )
					return false;

				if( _into[iCont] is EltShapeBase && _lookFor[iFound] is EltShapeBase )
				{
					if( !aFounded[iFound] )
					{
						if( EltFunc.IsSameArea( ((EltShapeBase)_into[iCont]).m_LPnt, ((EltShapeBase)_lookFor[iFound]).m_LPnt ) )
						{
							aFounded[iFound] = true;
							break;
						}
					}
				}
				else
				{
				if( !aFounded[iFound] )
				{
					if( _into[iCont].IsSamePlace( _lookFor[iFound] ) )
					{
						aFounded[iFound] = true;
						break;
					}
				}
				}
			}
		}

		for( int iFound = 0 ; iFound < aFounded.Length ; ++iFound )
		{
			if( !aFounded[iFound] )
				return false;
		}

		return true;
	}

	/// <summary>
	/// List form of the place comparison above, with identical rules.
	/// </summary>
	public static bool EltListComparaisonSamePlace( bool _listIsTheSame, List<EltBase> _into, List<EltBase> _lookFor  )
	{
		bool[] aFounded = new bool[ _lookFor.Count];

		if( _listIsTheSame && _into.Count != aFounded.Length )
			return false;

		for( int iFound = 0 ; iFound < aFounded.Length ; ++iFound )
			aFounded[iFound] = false;

		for( int iCont = 0 ; iCont < _into.Count ; ++iCont )
		{
			for( int iFound = 0 ; iFound < _lookFor.Count ; ++iFound )
			{
				if( _lookFor[iFound] == null )
					return false;

				if( _into[iCont] is EltShapeBase && _lookFor[iFound] is EltShapeBase )
				{
					if( !aFounded[iFound] )
					{
						if( EltFunc.IsSameArea( ((EltShapeBase)_into[iCont]).m_LPnt, ((EltShapeBase)_lookFor[iFound]).m_LPnt ) )
						{
							aFounded[iFound] = true;
							break;
						}
					}
				}
				else
				{
				if( !aFounded[iFound] )
				{
					if( _into[iCont].IsSamePlace( _lookFor[iFound] ) )
					{
						aFounded[iFound] = true;
						break;
					}
				}
				}
			}
		}

		for( int iFound = 0 ; iFound < aFounded.Length ; ++iFound )
		{
			if( !aFounded[iFound] )
				return false;
		}

		return true;
	}

	/// <summary>
	/// Copies the arguments into a new list in the same order.
	/// </summary>
	public static List<EltBase> GetLEltFromAElt( params EltBase[] _AElt )
	{
		List<EltBase> lElt = new List<EltBase>();

		for( int nIter = 0 ; nIter < _AElt.Length ; ++nIter )
			lElt.Add( _AElt[nIter] );

		return lElt;
	}

	public virtual void ComputeCollisionMaterial()
	{
		// The base material is loaded once and shared statically. Each call instantiates a fresh
		// copy, so per-element colours and textures do not touch the shared one.
		if (m_ColosionMaterialBase == null) {
			m_ColosionMaterialBase = Resources.Load ("Std/Shader/ColorShadMat") as Material;
		}
		m_CollisionMaterial = Material.Instantiate (m_ColosionMaterialBase) as Material;
	}
}
