using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

using System;

public partial class EltCargoLine : ELtCargoBase {

	public static bool m_PatchForLevelConversion = false;

	public static float WorldEnd = 2000f;

	protected EltLine m_LineSupport = null;

	// a list of sub elements of EltLine which have not been created because of FindIfEltAlreadyExist,
	// there called before SyncElt, but used only after SyncElt
	// Waiting for better set up of Cargo line management
	protected List<EltBase> m_LSubEltForDeserialize = new List<EltBase>();

	// LEngthElt won't be added to the line, so they have to be added later on
	// (they have been deleted by remo)
	protected List<EltBase> m_LOldLengthFOrDeserialize = new List<EltBase>();


	/********************************************************************
	 * LifeTime
	 ********************************************************************/
	public EltCargoLine() {
	}

	public EltCargoLine( Vector2 _pt1, Vector2 _pt2 ) {
		InitCargoLine( _pt1, _pt2 );
	}

	public bool ContainPnt( Vector2 _pos  ) {
		for( int i = 0; i < this.m_LPont.Count; i++ ) {
			if( this.m_LPont [i].m_Pos == _pos ) {
				return true;
			}
		}
		return false;
	}

	public EltLine GetLineSupport()
	{
		return this.m_LineSupport;
	}

	public override void Copy( EltBase _Src ) {
		if( !( _Src is EltCargoLine ) ) {
			Debug.Log( "EltCargoLine.Copy : Wrong type of src" );
			return;
		}
		VerifyCargo();
		base.Copy( _Src );
		VerifyCargo();

		EltCargoLine Elt = (EltCargoLine)_Src;
		for( int a = 0; a < Elt.m_LSubEltForDeserialize.Count; ++a ) {
			if( Elt.m_LSubEltForDeserialize [a] == null ) {
				m_LSubEltForDeserialize.Add( null );
			} else {
				m_LSubEltForDeserialize.Add( Elt.m_LSubEltForDeserialize [a].Clone() );
			}
		}
		for( int a = 0; a < Elt.m_LOldLengthFOrDeserialize.Count; ++a ) {
			m_LOldLengthFOrDeserialize.Add( Elt.m_LOldLengthFOrDeserialize [a].Clone() );
		}
		// m_LSubElt that are EltLength must be created steo by step
		// with the funciton AddElt
		m_LineSupport = (EltLine)Elt.m_LineSupport.Clone();

		VerifyCargo();
	}

	public bool ArePara( EltCargoLine _cargoL ) {
		if( _cargoL == null ) {
			return false;
		}
		return( EltFunc.AreLinesParallel( this.m_LineSupport, _cargoL.m_LineSupport ) );
	}

	void InitCargoLine( Vector2 _pt1, Vector2 _pt2 ) {
		Vector2 Src1, Src2;
		DefineTheTwoEtremePoints( out Src1, out Src2, _pt1, _pt2 );
		this.m_LineSupport = new EltLine( Src1, Src2, EltBase.State.Constructed );

		// The path starts as the two extreme points with one null slot between them, which keeps
		// the rule that m_LPont holds one more entry than m_LSubElt.
		this.m_LPont.Clear();
		this.m_LPont.Add( new EltPoint( Src1, EltBase.State.Constructed ) );
		this.m_LPont.Add( new EltPoint( Src2, EltBase.State.Constructed ) );
		this.m_LSubElt.Clear();
		this.m_LSubElt.Add( null );
	}

	public Vector2 GetDirection() {
		return( this.m_LineSupport.GetDirection( this.m_LineSupport.m_P1 ) );
	}

	// Define the extreme points of _src1 and _src2
	// We define this is the plane independantely from
	// the orientation of the cargo
	void DefineTheTwoEtremePoints( out Vector2 _dst1, out Vector2 _dst2, Vector2 _src1, Vector2 _src2 ) {
		// Both argument orders go through the same comparison, so swapping _pt1 and _pt2 yields
		// the same support line and the same first and last points.
		if( EltFunc.ComparePosition( _src1, _src2 ) >= 0 ) {
			DefineTheTwoEtremePoints_LL( out _dst1, out _dst2, _src1, _src2 );
		} else {
			DefineTheTwoEtremePoints_LL( out _dst1, out _dst2, _src2, _src1 );
		}

	}
	public Vector2 GetExtremPnt1() {
		return this.m_LineSupport.m_P1;
	}

	public Vector2 GetExtremPnt2() {
		return this.m_LineSupport.m_P2;
	}

	// compute the euclidian distance between _src and this.m_P1
	float ComputePointOrder( Vector2 _src ) {
		return( Vector2.Distance( _src, this.m_LineSupport.m_P1 ) );
	}

	public List<EltBase> GetSegFromPont( EltPoint _pnt ) {
		List<EltBase> LReturn = new List<EltBase>();
		for( int a = 0; a < this.m_LSubElt.Count; ++a ) {
			if( this.m_LSubElt [a] != null ) {
				if( ( (EltLineBase)this.m_LSubElt [a] ).m_P1 == _pnt.m_Pos || ( (EltLineBase)this.m_LSubElt [a] ).m_P2 == _pnt.m_Pos ) {
					if( LReturn.Contains( this.m_LSubElt [a] ) == false ) {
						LReturn.Add( this.m_LSubElt [a] );
					}

				}
			}
		}
		return LReturn;
	}

	public List<EltBase> GetSegFromPont( Vector2 _pnt ) {
		List<EltBase> LReturn = new List<EltBase>();

		for( int i = 0; i < m_LPont.Count; ++i ) {
			if (_pnt == m_LPont[i].m_Pos )
			{			
				LReturn = GetSegFromPont (m_LPont [i]);
				break;
			}
				
		}
		return LReturn;
	}

	public int GetNbHalfLine() {
		// Only the first and last slots can be half lines, so the count is 0 to 2.
		if( this.m_LSubElt.Count < 2 ) {
			return 0;
		}
		int _count = 0;
		_count += this.m_LSubElt [0] == null ? 0 : 1;
		_count += this.m_LSubElt [this.m_LSubElt.Count - 1] == null ? 0 : 1;
		return _count;
	}

	/********************************************************************
	 * Draw & Color */
	public override void Draw() {
		for( int i = 0; i < this.m_LSubElt.Count; ++i ) {
			if( this.m_LSubElt [i] != null ) {
				this.m_LSubElt [i].Draw();
			}
		}
	}

	void DrawMacaron() {
	}

	bool CanShowMacaron() {
		if( GetNbHalfLine() == 2 ) {
			for( int i = 0; i < this.m_LSubElt.Count; ++i ) {
				if( this.m_LSubElt [i] == null ) {
					return false;
				}
			}
			return true;
		} else {
			return false;
		}
	}

	// modify the position of the point _pos (if needed) and
	// return the new value
	// called when a length is added
	public override Vector2 Snap( Vector2 _pos ) {
		return this.m_LineSupport.Snap( _pos );
	}

	/********************************************************************
	 * Tools */

	public override string ToString() {
		int nbSeg = 0;
		int nbHalf = 0;
		for( int i = 0; i < this.m_LSubElt.Count; ++i ) {
			if( this.m_LSubElt [i] != null ) {
				if( this.m_LSubElt [i].GetType() == typeof( EltLineHalf ) ) {
					nbHalf += 1;
				} else if( this.m_LSubElt [i].GetType() == typeof( EltLineSegment ) ) {
					nbSeg += 1;
				}
			}
		}
		string s1 = "Seg :" + nbSeg + " ";
		string s2 = "Half :" + nbHalf + " ";
		string s3 = "Pnt :" + this.m_LPont.Count + " ";
		string s = string.Empty;
		s += "Cargot :" + this.m_ID + " || " + s3 + s1 + s2 + "\n";
		for( int i = 0; i < this.m_LSubElt.Count; ++i ) {
			if( this.m_LSubElt [i] != null ) {
				s += this.m_LSubElt [i].ToString() + "\n";
			}
		}
		for( int i = 0; i < this.m_LPont.Count; ++i ) {
			s += this.m_LPont [i].ToString() + " " + this.m_LPont [i].m_ID + "\n";
		}
		return s;
	}

	public override bool IsSamePlace( EltBase _Src ) {
		if( _Src.GetType() == typeof( EltCargoLine ) ) {
			return EltFunc.AreLinesSame( this.m_LineSupport, ( (EltCargoLine)_Src ).m_LineSupport );
		} else {
			return false;
		}
	}

	// rerurn true if the poit _P is at at _Distance of me (cargoLine)
	public override bool DoTouch( Vector2 _P, float _Dist ) {
		for( int i = 0; i < this.m_LSubElt.Count; ++i ) {
			if( this.m_LSubElt [i] != null ) {
				if( this.m_LSubElt [i].IsTarget() == false ) {
					if( EltFunc.LineTouchPnt( _P, ( (EltLineBase)this.m_LSubElt [i] ).m_P1, ( (EltLineBase)this.m_LSubElt [i] ).m_P2, _Dist ) ) {
						if( EltFunc.PntIsInsideSegmentSector( _P, ( (EltLineBase)this.m_LSubElt [i] ).m_P1, ( (EltLineBase)this.m_LSubElt [i] ).m_P2 ) ) {
							return true;
						}
					}

				}
			}
		}
		return false;
	}

	public override EltBase Clone() {
		EltCargoLine cargol = new EltCargoLine();
		cargol.Copy( this );
		return cargol;
	}

	public override bool EltOwnToMe( EltBase _elt ) {
		if( !_elt.GetType().IsSubclassOf( typeof( EltLineBase ) ) ) {
			return false;
		}

		if( _elt.GetType() == typeof( EltLine ) ) {
			return this.m_LineSupport.IsSamePlace( _elt );
		} else {
			if( EltFunc.LineIncludeLine( this.m_LineSupport, (EltLineBase)_elt ) != 0 ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------
	//      GETTER
	//------------------------------------------------------
	// return a list of sub elt which "touch" the circle defined by _pos and _distance
	public override List<EltBase> GetLEltFromPos( Vector2 _pos, float _distance, SnapMgr.AcceptSnap _AcceptSnap = SnapMgr.AcceptSnap.NoTarget, List<string> _Ltype = null ) {
		List<EltBase> LResult = new List<EltBase>();
		List<EltBase> LElt = this.m_LSubElt;
		for( int i = 0; i < LElt.Count; ++i ) {
			if( LElt [i] != null ) {
				if( _Ltype != null ) {
					if( _Ltype.Count > 0 && !_Ltype.Contains( LElt [i].GetType().Name ) ) {
						continue;
					}
				}

				if( _AcceptSnap == SnapMgr.AcceptSnap.NoTarget && LElt [i].IsTarget() == true ) {
					continue;
				}

				if( EltFunc.LineTouchPnt( _pos, ( (EltLineBase)LElt [i] ).m_P1, ( (EltLineBase)LElt [i] ).m_P2, _distance ) ) {
					if( EltFunc.PntIsInsideSegmentSector( _pos, ( (EltLineBase)LElt [i] ).m_P1, ( (EltLineBase)LElt [i] ).m_P2 ) ) {
						LResult.Add( LElt [i] );
					}
				}
			}
		}
		return LResult;
	}

	public override int GetNbPoint() {
		// The two extreme points are hidden, so index 0 maps to m_LPont[1].
		return( this.m_LPont.Count - 2 );
	}

	public override EltPoint GetPoint( int _which ) {
		return( this.m_LPont [_which + 1] );
	}

	//------------------------------------------------------
	//      TST FONC
	//------------------------------------------------------
	public bool AreAtSamePlace( EltLength _EL, EltLineSegment _ES ) {
		return( EltFunc.AreTwoVectorAtSamePlace( _EL.m_P1, _EL.m_P2, _ES.m_P1, _ES.m_P2 ) );
	}

	public bool ContainsPnt( Vector2 _Pnt ) {
		return( FindPntInList( _Pnt ) == -1 ? false : true );
	}

	// true if the circumscribed rectangle of the segment (_P1P2) is included in the circumscribed rectangle of THIS
	public bool ContainsSegment( Vector2 _P1, Vector2 _P2 ) {
		int Index1 = FindPntInList( _P1 );
		if( Index1 == -1 )
			return false;
		int Index2 = FindPntInList( _P2 );
		if( Index2 == -1 )
			return false;
		// warrning here, but contrary to FindTwoPointInterval, the (_P1P2) segment
		// should have been already be asgined to THIS
		if( Index2 < Index1 ) {
			int tmp = Index1;
			Index1 = Index2;
			Index2 = tmp;
		}

		for( int i = Index1; i < Index2; i++ ) {
			if( this.m_LSubElt [i] == null ) {
				return false;
			}

		}

		return true;
	}

	/********************************************************************
	 * related to EltPoint
	 ********************************************************************/

	public override bool AddElt( EltBase _elt ) {
		if( _elt is EltPoint ) {
			return AddEltPnt( (EltPoint)_elt );
		} else if( _elt is EltLineBase ) {
			return AddEltLineBase( (EltLineBase)_elt );
		}
		return false;
	}
	public override bool RemoveElt( EltBase _elt ) {
		if( _elt is EltPoint ) {
			return RemoveEltPnt( (EltPoint)_elt );
		} else if( _elt is EltLineBase ) {
			return RemoveEltLineBase( (EltLineBase)_elt );
		}
		return( false );
	}

	public List<EltLineBase> GetLSubSegFromSeg( EltLineBase _seg ) {
		List<EltLineBase> LResult = new List<EltLineBase>();
		int I1, I2;
		bool ToReverse;
		if( !FindTwoPointInterval( out I1, out I2, out ToReverse, _seg ) ) {
			return LResult;
		}
		for( int idx = I1; idx < I2; ++idx ) {
			if( this.m_LSubElt [idx] != null ) {
				LResult.Add( (EltLineBase)this.m_LSubElt [idx] );
			}
		}
		return LResult;
	}

	bool AddEltPnt( EltPoint _EP ) {
		VerifyCargo();
		if( ContainElt( _EP ) ) {
			return true;
		}
		// First we control that the pnt is belonging to the cargot
		// cf IsPartOf();
		if( !EltFunc.LineTouchPnt( _EP.m_Pos, this.m_LineSupport ) ) {
			return false;
		}

		// we compute the distance betwween the first extremite of the segment with the Pos of the pnt
		// assuming that pnt.m_Pos is belonging to the cargo
		// then EltPnt is inserted into the pnt list in an increasing distance from the extreme point
		float PointOrder = ComputePointOrder( _EP.m_Pos );
		int IndexMinimumPointInserted = -1;
		for( int i = 0; i < this.m_LPont.Count; ++i ) {
			float iPointOrder = ComputePointOrder( this.m_LPont [i].m_Pos );
			if( iPointOrder > PointOrder ) {
				this.m_LPont.Insert( i, _EP );
				IndexMinimumPointInserted = i;
				break;
			}
		}
		// A point whose distance is not strictly below any stored one is refused, so an exact
		// duplicate distance or a position past the last extreme point returns false.
		if( IndexMinimumPointInserted == -1 ) {
			return false;
		}
		if( IndexMinimumPointInserted == 0 || IndexMinimumPointInserted == this.m_LPont.Count - 1 ) {
			Debug.Log( "Position nulle in EltCargoLine.AddEltPnt" );
		}
		// Slot which = index - 1 is the sub element that spanned the gap the new point now splits.
		int which = IndexMinimumPointInserted - 1;
		int i2 = which;
		// An empty gap only needs one more null slot to keep the count of slots equal to points
		// minus one.
		if( this.m_LSubElt [i2] == null ) {
			this.m_LSubElt.Insert( i2, null );
			VerifyCargo();
		} else if( this.m_LSubElt.Count == 1 ) {
			Debug.Log( "Empty line not null in EltCargoLine.AddEltPnt" );
			VerifyCargo();
		} else {
			// first we divide the Seg in 2
			EltLineSegment LSegment = (EltLineSegment)this.m_LSubElt [i2];
			// create a clone of it
			// but inseret It before in the list
			EltLineSegment LClone = (EltLineSegment)LSegment.Clone();
			// The clone covers the first half up to the new point and gets a fresh ID, while the
			// original keeps its ID and now starts at the new point.
			LClone.m_P2 = _EP.m_Pos;
			// create a new ID for LClone, but not for LSegment
			string newID = this.m_ID + ":" + LClone.GetType().ToString() + this.m_IDCount++;
			LClone.SetID( newID );
			LSegment.m_P1 = _EP.m_Pos;
			this.m_LSubElt.Insert( i2, LClone );
			VerifyCargo();
			// Every drawn sub element is flagged, because its width is marked as changed after the
			// split.
			for( int idx = 0; idx < this.m_LSubElt.Count; ++idx ) {
				if( this.m_LSubElt [idx] != null ) {
					( (SkinLineBase)this.m_LSubElt [idx].m_SkinBase ).m_WidthHasChanged = true;
				}
			}
		}
		VerifyCargo();
		return true;
	}

	bool RemoveEltPnt( EltPoint _EP ) {
		int which = FindPntInList( _EP.m_Pos );
		if( which == -1 ) {
			return false;
		}

		// The point is removed first, so slot which - 1 is the sub element before it and slot
		// which is the one after it.
		this.m_LPont.RemoveAt( which );
		EltLineBase LBefore = (EltLineBase)this.m_LSubElt [which - 1];
		EltLineBase LAfter = (EltLineBase)this.m_LSubElt [which];
		// If either side is empty, or too few points remain, all sub elements are cleared instead
		// of merged, and one slot is dropped to keep the count rule.
		if( LBefore == null || LAfter == null || this.m_LPont.Count <= 3 ) {
			// cutoff the cargo
			for( int i = 0; i < this.m_LSubElt.Count; ++i ) {
				this.m_LSubElt [i] = null;
			}
			this.m_LSubElt.RemoveAt( which );
			VerifyCargo();
		} else {
			// a line of line are removed, which are linked to sub elt
			// which correspond to the the position of the spot (before for LBefore, after for LAfter)
			// We merge LBefore and LAfter
			// We give to LAfter the extremities of LBefore
			// and we remove LBefore
			LAfter.m_P1 = LBefore.m_P1;
			// The time stamp is reset to -1 on the merged segment.
			LAfter.m_TimeStamp = -1;
			LBefore.DestroySkin();
			this.m_LSubElt.RemoveAt( which - 1 );
			VerifyCargo();
		}
		return true;
	}
	// _I1 et _I2 valeurs de x dans l'index du trajet (m_LPont)
	public bool FindTwoPointInterval( out int I1, out int I2, out bool MustInvert, EltLineBase _ELS ) {
		MustInvert = false;
		// first, if all the element can be access as index of the cargoLine path
		I1 = FindPntInList( _ELS.m_P1 );
		I2 = FindPntInList( _ELS.m_P2 );
		// we try to acces the elements as index in path
		if( I1 == -1 || I2 == -1 ) {
			return false;
		}
		// A half line reaches from its first point to the end of the path in the direction of its
		// second point, so its range is opened to the end or to the start.
		if( _ELS is EltLineHalf ) {
			if( I1 < I2 ) {
				I2 = this.m_LSubElt.Count;
			} else {
				I2 = 0;
			}
		}
		if( I1 > I2 ) {
			int c = I1;
			I1 = I2;
			I2 = c;
			MustInvert = true;
		}
		// A full line always covers every slot, whatever its points were.
		if( _ELS is EltLine ) {
			I1 = 0;
			I2 = this.m_LSubElt.Count;
		}
		return true;
	}

	bool AddEltLineBase( EltLineBase _ELS ) {
		// first, if all the element can be access as index of the cargoLine path
		int I1, I2;
		bool BInvert;
		if( !FindTwoPointInterval( out I1, out I2, out BInvert, _ELS ) ) {
			// An element whose ends are not path points is still kept if it is a target lying on
			// this line, and it is appended after the ordered slots.
			if( _ELS.IsTarget() && EltOwnToMe( _ELS ) ) {
				m_LSubElt.Add( _ELS );
				return( true );
			} else
				return( false );
		}
		// Empty slots get a new segment, and filled target slots are marked complete. This branch
		// returns false even when slots changed.
		for( int i = I1; i < I2; ++i ) {
			if( this.m_LSubElt [i] == null ) {
				CreateSubElt( i, _ELS.GetState() );
			} else {
				CompleteSubElt( i );
			}
		}
		VerifyCargo();
		return false;
	}

	// return a list of EltLineSegment which are handed by  _elt
	public List<EltLineBase> GetSubElt( EltBase _elt ) {
		List<EltLineBase> LResult = new List<EltLineBase>();
		int I1, I2;
		bool BInvert = false;
		if( FindTwoPointInterval( out I1, out I2, out BInvert, (EltLineBase)_elt ) ) {
			for( int i = I1; i < I2; ++i ) {
				// With an inverted element the segments are listed from its own first point
				// onward.
				if( BInvert ) {
					LResult.Insert( 0, (EltLineBase)this.m_LSubElt [i] );
				} else {
					LResult.Add( (EltLineBase)this.m_LSubElt [i] );
				}
			}
		}
		return LResult;
	}

	bool RemoveEltLineBase( EltLineBase _ELS ) {
		// first, if all the element can be access as index of the cargoLine path
		int I1, I2;
		bool BInvert;
		if( !FindTwoPointInterval( out I1, out I2, out BInvert, _ELS ) ) {
			return false;
		}
		// Slots are nulled but not removed, so the points stay and the line keeps its length.
		for( int i = I1; i < I2; ++i ) {
			if( this.m_LSubElt [i] != null ) {
				this.m_LSubElt [i].DestroySkin();
			}
			this.m_LSubElt [i] = null;
		}
		VerifyCargo();
		return true;
	}

	void CreateSubElt( int _Which, EltBase.State _State ) {
		// Must only be called when a new EltLength is created
		// -> There is no initial condition to check
		EltLineSegment element =  new EltLineSegment( this.m_LPont [_Which].m_Pos, this.m_LPont [_Which + 1].m_Pos, _State );
		string newID = this.m_ID + ":" + element.GetType().ToString() + this.m_IDCount++;
		element.SetID(newID);
		this.m_LSubElt [_Which] = element;
	}

	public override EltBase GetEltByID (string _ID)
	{
		for (int i = 0; i < this.m_LSubElt.Count; ++i) {
			if (this.m_LSubElt [i] != null) 
			{
				if( this.m_LSubElt [i].m_ID == _ID)
				{
					return this.m_LSubElt [i];
				}
			}
		}
		return null;
	}

	void CompleteSubElt( int _Which ) {
		if( this.m_LSubElt [_Which] == null ) {
			return;
		}
		if( this.m_LSubElt [_Which].IsTarget() ) {
			this.m_LSubElt [_Which].SetState( EltBase.State.TargetComplete, true );
		}
	}

	void VerifyCargo() {
		// A line built with the empty constructor and not yet set up is skipped.
		if( this.m_LPont.Count == 0 && this.m_LSubElt.Count == 0 && this.m_LineSupport == null ) {
			return;
		}
		// The invariant is points = slots + 1, and each segment must join its two neighbouring
		// points in either order and must not be zero length. Failures are only logged.
		if( this.m_LPont.Count != this.m_LSubElt.Count + 1 ) {
			Debug.Log( "Error Cargo " );
		}
		for( int i = 0; i < this.m_LSubElt.Count - 1; ++i ) {
			if( this.m_LSubElt [i] != null ) {
				Vector2 FirstPnt = ( (EltLineBase)this.m_LSubElt [i] ).m_P1;
				Vector2 SecondPnt = ( (EltLineBase)this.m_LSubElt [i] ).m_P2;
				if( FirstPnt != this.m_LPont [i].m_Pos || SecondPnt != this.m_LPont [i + 1].m_Pos ) {
					if( SecondPnt != this.m_LPont [i].m_Pos || FirstPnt != this.m_LPont [i + 1].m_Pos ) {
						Debug.Log( "Error Cargo Pnt1 " );
					}
				}
				if( FirstPnt == SecondPnt ) {
					Debug.Log( "Error Cargo Pnt3 " );
				}
			}
		}
	}

	public EltLineBase GetSubSegFromPntDir( Vector2 _pos, Vector2 _dir ) {
		// The pick radius is fixed at 5, and the direction must match exactly.
		List<EltBase> LSeg = GetLEltFromPos( _pos, 5, SnapMgr.AcceptSnap.NoTarget );
		for( int i = 0; i < LSeg.Count; ++i ) {
			if( LSeg [i] is EltLineBase ) {
				EltLineBase Seg = (EltLineBase)LSeg [i];
				Vector2 lineDir = Seg.GetDirection( _pos );
				if( lineDir != Vector2.zero ) {
					if( lineDir == _dir ) {
						return( Seg );
					}
				}
			}
		}
		return( null );
	}

	//---------------------------------------------
	// serailization
	//---------------------------------------------
	public override EltBase Deserialize( Dictionary<string, object> _data ) {
		base.Deserialize( _data );

		JSONRequest req = new JSONRequest( _data );
		m_LOldLengthFOrDeserialize.AddRange( req.DecodeListType<EltBase>( "m_LEltLength", EltFactory.Inst ) );
		// Sub elements are stored aside because they are added only in the second pass, after the
		// rest of the graph exists.
		this.m_LSubEltForDeserialize = req.DecodeListType<EltBase>( "m_LSubElt", EltFactory.Inst );
		this.m_LineSupport = (EltLine)req.DecodeType<EltBase>( "m_EltLine", new EltLine() );
		// The path is rebuilt from the decoded support line's ends, which also replaces
		// m_LineSupport with a fresh line.
		InitCargoLine( m_LineSupport.m_P1,m_LineSupport.m_P2 );

		VerifyCargo();
		return this;
	}

	public override void DeserializeSecondPass( EltGraphMgr _graph ) {
		for( int i = 0; i < this.m_LSubEltForDeserialize.Count; ++i ) {
			AddElt( this.m_LSubEltForDeserialize [i] );
		}
		for( int i = 0; i < this.m_LOldLengthFOrDeserialize.Count; ++i ) {
			_graph.AddElt( this.m_LOldLengthFOrDeserialize [i], 0, null, true, true );
		}
		// Lengths are cleared once given to the graph, but the sub element list is kept, so saving
		// with the conversion flag can write it back out.
		this.m_LOldLengthFOrDeserialize.Clear();
	}

	public override Dictionary<string, object> GenerateDico() {
		Dictionary<string, object> _data = base.GenerateDico();

		// normal behaviour
		if (m_PatchForLevelConversion == false)
		{
			_data.Add( "m_LSubElt", JSONRequest.TransformLDicoWithNull( this.m_LSubElt ) );
		}
		else
		{// for converting level from one 
			_data.Add( "m_LSubElt", JSONRequest.TransformLDicoWithNull( this.m_LSubEltForDeserialize ) );
		}
		_data.Add( "m_EltLine", this.m_LineSupport.GenerateDico() );

		return _data;
	}
	public override string Serialize() {
		return Json.Serialize( GenerateDico(), true );
	}

	public override bool FindIfEltAlreadyExist( EltBase _Elt, SnapMgr.AcceptSnap _AcceptedState = SnapMgr.AcceptSnap.All ) {
		if( !_Elt.GetType().IsSubclassOf( typeof( EltLineBase ) ) ) {
			return false;
		}
		int I1, I2;
		bool MustInvert;
		if( !FindTwoPointInterval( out I1, out I2, out MustInvert, (EltLineBase)_Elt ) ) {
			return false;
		}
		// Must find that all the element exists - and we say if this element can be snapped
		for( int i = I1; i < I2; ++i ) {
			if( this.m_LSubElt [i] == null ) {
				return false;
			}
			if( _AcceptedState == SnapMgr.AcceptSnap.NoTarget && this.m_LSubElt [i].IsTarget() ) {
				return false;
			}
		}
		return true;
	}

	public List<EltPoint> GetLPoint()
	{
		return m_LPont;
	}
}
