/*
 * Recognises an isosceles triangle from the last two selected length segments when they have equal
 * length and colour, and morphs the existing plain or right triangle on their endpoints into an
 * isosceles face. IsIso checks the two segments and asks the polygon detector for three-sided
 * candidates on their endpoints. ApplyEffect collects the distinct endpoints and marks the shared
 * one as the apex. When no morph toward the face is already running, it starts the morph, the
 * thunder effect, the sound and the rule notifications.
 */
using System.Collections.Generic;
using UnityEngine;

public class CbDefLengthIso : CbDefShape
{
	public EltShapeTriBase m_TriBase;
	
	public CbDefLengthIso ()
	{

	}

	public override CbDefBase.CbState TestInput( List<CbInputMgr.CbNode> _LNode )
	{
		if( IsIso( _LNode ) )
		{
			return CbDefBase.CbState.Finished;
		}
		return CbDefBase.CbState.NotValid;
	}
	
	bool IsIso( List<CbInputMgr.CbNode> _LNode )
	{
		List<Vector2> lPnt = new List<Vector2> ();
		int nbSeg = 0;
		if( _LNode.Count < 2 ) return false;
		
		// Exact type comparison means subclasses of EltLength do not qualify.
		if( _LNode[_LNode.Count - 1].m_Elt.GetType() != typeof( EltLength ) ||
		    _LNode[_LNode.Count - 2].m_Elt.GetType() != typeof( EltLength ) 
		  )return false;
		
		float a = ((EltLength)_LNode[_LNode.Count - 1].m_Elt).GetLength();
		float b = ((EltLength)_LNode[_LNode.Count - 2].m_Elt).GetLength();
		// The two lengths must agree within the 0.001 tolerance passed to AreSameLength.
		if( EqualUtil.AreSameLength( a , b , 0.001f ) == false )
		{
			return false;
		}
		
		if( EqualUtil.AreSameHSV( _LNode[_LNode.Count - 1].m_Elt.m_HSV , _LNode[_LNode.Count - 2].m_Elt.m_HSV ) == false )
			return false;
		
		for( int i = _LNode.Count - 1 ; i >= 0 && i > _LNode.Count - 3 ; --i )
		{
			if( _LNode[i].m_Elt is EltLength )
			{
				nbSeg += 1;
				// All four endpoints are passed on, including the duplicate of the shared corner.
				lPnt.Add( ((EltLength)_LNode[i].m_Elt).m_P1 );
				lPnt.Add( ((EltLength)_LNode[i].m_Elt).m_P2 );
			}
			else
			{
				return false;
			}
		}
		
		if( nbSeg < 2 ) return false;
		
		List<List<EltBase>> lLShape = LvInst.m_Inst.m_PolyDetec.DetectBasicShape( 3 , -1f , lPnt );
		
		for( int i = 0 ; i < lLShape.Count ; ++i )
		{
			bool[] isMatch = new bool[lLShape[i].Count];
			// Two flags here, slot 0 for the newest node and slot 1 for the one before it.
			bool[] isNodeInCbMatch = new bool[Mathf.Min (_LNode.Count,2)];
			
			for( int j = _LNode.Count - 1 ; j >= 0 && j > _LNode.Count - 3 ; --j )
			{
				for( int k = 0 ; k < lLShape[i].Count ; ++k )
				{
					if( isMatch[k] == false && lLShape[i][k].IsSamePlace( _LNode[j].m_Elt ) == true )
					{
						isMatch[k] = true;
						isNodeInCbMatch[_LNode.Count - 1 - j] = true;
					}	
				}	
			}
			
			bool ok = true;
			for( int j = 0 ; j < isNodeInCbMatch.Length ; ++j )
			{
				if( isNodeInCbMatch[j] == false )
				{
					ok = false;
					break;
				}	
			}
			
			if( ok )
			{
				
				return true;
			}	
		}
		return false;
	}
	
	public override void ApplyEffect( List<CbInputMgr.CbNode> _LNode )
	{
		m_TriBase = null;
		
		List<Vector2> lPnt = new List<Vector2> ();
		
		if( _LNode.Count >= 2 )
		{
			List<CbInputMgr.CbNode> lNodeSub = new List<CbInputMgr.CbNode>();
			// The sub-list holds the last two nodes, newest first, and IsIso indexes it from its
			// own end.
			for( int i = _LNode.Count - 1 ; i > _LNode.Count - 3 ; --i )
			{
				lNodeSub.Add( _LNode[i] );
			}
			if( IsIso( lNodeSub ) == true )
			{
				for( int i = _LNode.Count - 1 ; i >= 0 && i > _LNode.Count - 3 ; --i )
				{
					Vector2 pnt = ((EltLength)_LNode[i].m_Elt).m_P1;
					if( ListContainPnt( lPnt, pnt ) == false )
						lPnt.Add( pnt );
					
					pnt = ((EltLength)_LNode[i].m_Elt).m_P2;
					if( ListContainPnt( lPnt, pnt ) == false )
						lPnt.Add( pnt );
				}
				
				//if we are founded we're going to create the triangle and if we don't found it kill it !
				EltShapeTriIso newFace;
				// Two segments sharing a corner give three distinct points within 0.01; four
				// distinct points are possible, and then only the first three are used.
				if( lPnt.Count >= 3 )
				{
					newFace = new EltShapeTriIso( lPnt[0] , lPnt[1] , lPnt[2] , EltBase.State.Constructed );
					newFace.m_DrawCharacter = false;

					EltShapeTriBase triBase =  new EltShapeTriBase( lPnt[0] , lPnt[1] , lPnt[2] , EltBase.State.Constructed );
					triBase.m_DrawCharacter = false;

					EltShapeTriBase eshape = (EltShapeTriBase) LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt( triBase , false);


					List<EltLength> lElt = new List<EltLength>();
					for( int i = _LNode.Count - 1 ; i >= 0 && i > _LNode.Count - 3 ; --i )
					{
						if( _LNode[i].m_Elt is EltLength )
						{
							lElt.Add( (EltLength)_LNode[i].m_Elt );
						}
						else
						{
							break;
						}
					}
					// Counts how often each exact endpoint appears across the two segments; the
					// corner they share reaches 2 and becomes the apex, as A-B and A-C give A:2,
					// B:1, C:1.
					Dictionary<Vector2,int> isoPnt = new Dictionary<Vector2,int>();
					foreach( EltLength el in lElt )
					{
						if( isoPnt.ContainsKey( el.m_P1 ) )
						{
							isoPnt[el.m_P1] += 1;
						}
						else
						{
							isoPnt.Add( el.m_P1 , 1 );
						}
						if( isoPnt.ContainsKey( el.m_P2) ) 
						{
							isoPnt[el.m_P2] += 1;
						}
						else
						{
							isoPnt.Add( el.m_P2 , 1 );
						}
					}
					foreach( KeyValuePair<Vector2,int> elK in isoPnt )
					{
						if( elK.Value == 2 )
						{
							newFace.SetIsoPoint( elK.Key );
						}
					}

					if( eshape != null )
					{
						// Only a base that is exactly a plain or right triangle is morphed; other
						// subclasses are left alone.
						if( eshape.GetType() == typeof( EltShapeTriBase ) || eshape.GetType() == typeof( EltShapeTriRect ) )
						{
							m_ShapeBase = eshape;
							if( ! CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo( this ) )
							{
								return;
							}


							//VIEW intern : Label in Face
							eshape.m_DrawCharacter = false;
							newFace.m_DrawCharacter = false;

							ActionMorphingShape actCreationMorph = CbDefBk.CreateNewMorphAction(newFace);
							ActionMorphingShape morphBaseToFace = new ActionMorphingShape(eshape, newFace, ActionThunder.GetColorRGBFromHSV(_LNode[_LNode.Count - 1].m_Elt.m_HSV, 1.0f));

							// When CreateNewMorphAction returns an existing morph nothing further
							// happens, so the effects and notifications run only for a fresh
							// morph.
							if (actCreationMorph == null) 
							{
								// Selection actions may be absent on these nodes, so each is
								// restarted only when present.
								if (_LNode[_LNode.Count - 1].m_ActionSelect != null)
								{
									_LNode[_LNode.Count - 1].m_ActionSelect.RestartSelection();
								}
								if (_LNode[_LNode.Count - 2].m_ActionSelect != null)
								{
									_LNode[_LNode.Count - 2].m_ActionSelect.RestartSelection();
								}

								EltLength elt1 = (EltLength)_LNode[_LNode.Count - 1].m_Elt;
								EltLength elt2 = (EltLength)_LNode[_LNode.Count - 2].m_Elt;


								LvInst.m_Inst.m_ActMgr.Add(morphBaseToFace);
								
								// The effect start time is kept in the shared CbDefBk state, along
								// with the new morph and thunder.
								CbDefBk.m_LazerStartTime = Time.time;
								CbDefBk.m_LActMorphShape.Add(morphBaseToFace);
								
								ActionThunderLength actThL = new ActionThunderLength(CbInputMgr.m_CbTimer, new EltLength[] {elt1, elt2});
								LvInst.m_Inst.m_ActMgr.Add(actThL);
								
								CbDefBk.m_LActThL.Add(actThL);
								
								GOMusicMgr.PlayClip2D("Sounds/Gameplay/win-win-double-long", 1.0f, false);
								
								HpMgr.NotifyRuleExecuted("Iso_Length" , EltBase.GetLEltFromAElt(new EltBase[] {_LNode[_LNode.Count - 1].m_Elt, _LNode[_LNode.Count - 2].m_Elt}), newFace);
								// In HpPlay state, the player is also told the rule was validated.
								if( LvInst.m_Inst.m_HpMgr.m_HpState == HpMgr.HpMgrState.HpPlay )
									LvInst.m_Inst.m_HpMgr.m_Player.ValidateRule( "Iso_Length" , new EltBase[] {newFace} );
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same 0.01-per-axis point comparison as in CbDefLengthEquil.
	/// </summary>
	bool ListContainPnt( List<Vector2> _l , Vector2 _pnt )
	{
		for( int i = 0 ; i < _l.Count ; ++i )
		{
			if( Mathf.Abs( _l[i].x - _pnt.x ) < 0.01f )
			{
				if( Mathf.Abs( _l[i].y - _pnt.y ) < 0.01f )
				{
					return true;
				}
			}
		}
		return false;
	}
}
