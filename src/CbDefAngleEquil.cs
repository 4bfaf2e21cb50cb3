/*
 * Recognises an equilateral triangle from the last three selected 60-degree angles and morphs the
 * existing plain triangle on their vertices into an equilateral face. TestInput accepts as soon as
 * the newest node is an EltAngle60. ApplyEffect checks the last three nodes with IsEquil and finds
 * the EltShapeTriBase already on those corners. After the context check it either starts a new
 * morph or retargets the running one, then notifies the rule, launches the angle thunder effect
 * and plays a chime.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CbDefAngleEquil : CbDefShape
{
	public CbDefAngleEquil ()
	{
	}
	
	public override CbDefBase.CbState TestInput( List<CbInputMgr.CbNode> _LNode )
	{
		if( _LNode.Count > 0 && _LNode[_LNode.Count - 1].m_Elt is EltAngle60 )
		{
			return CbDefBase.CbState.Finished;
		}
		return CbDefBase.CbState.NotValid;
	}
	
	/// <summary>
	/// Builds one unit vector per angle from the sum of its two segment vectors and requires
	/// exactly three that nearly cancel; for example (1,0), (-0.5,0.866) and (-0.5,-0.866) sum to
	/// about (0,0), well under the 0.01 limit.
	/// </summary>
	bool IsEquil( List<CbInputMgr.CbNode> _LNode )
	{
		List<Vector2> lNormPnt = new List<Vector2> ();
		// Walks back over at most the last three nodes and stops at the first one that is not an
		// EltAngle60, so any gap leaves fewer than three vectors and the test fails.
		for( int i = _LNode.Count - 1 ; i >= 0 && i > _LNode.Count - 4 ; --i )
		{
			if( _LNode[i].m_Elt is EltAngle60 )
			{
				Vector2 normSeg1 = ((EltAngle60)_LNode[i].m_Elt).m_Seg1;
				Vector2 normSeg2 = ((EltAngle60)_LNode[i].m_Elt).m_Seg2;
				
				lNormPnt.Add( (normSeg1 + normSeg2).normalized );
			}
			else
			{
				break;
			}
		}
		Vector2 sum = Vector2.zero;
		bool isEquil = false;
		if( lNormPnt.Count == 3 )
		{
			isEquil = true;
			
			for( int i = 0 ; i < lNormPnt.Count ; ++i )
			{
				sum += lNormPnt[i];
			}
		}
		return isEquil && sum.magnitude < 0.01f;
	}
	
	public override void ShowInput( List<CbInputMgr.CbNode> _LNode )
	{
		
	}
	
	public override void ApplyEffect( List<CbInputMgr.CbNode> _LNode )
	{
		List<Vector2> lPnt = new List<Vector2> ();
		if( _LNode.Count >= 3 )
		{
			List<CbInputMgr.CbNode> lNodeSub = new List<CbInputMgr.CbNode>();
			for( int i = _LNode.Count - 1 ; i > _LNode.Count - 4 ; --i )
			{
				lNodeSub.Add( _LNode[i] );
			}
			if( IsEquil( lNodeSub ) == true )
			{
				for( int i = _LNode.Count - 1 ; i >= 0 && i > _LNode.Count - 4 ; --i )
				{
					Vector2 pnt = ((EltAngle60)_LNode[i].m_Elt).m_Pnt;
					// Vertex positions are compared exactly, so each distinct corner is kept only
					// once.
					if( lPnt.Contains( pnt ) == false )
						lPnt.Add( pnt );
				}
				
				EltShapeTriEquil eshpeTriEq = new EltShapeTriEquil( lPnt[0] , lPnt[1] , lPnt[2] , EltBase.State.Constructed );
				EltShapeTriBase eshapeTriBase =  new EltShapeTriBase( lPnt[0] , lPnt[1] , lPnt[2] , EltBase.State.Constructed );
				
				// The plain triangle already in the graph on these corners is the shape that gets
				// morphed; the work below runs only if that triangle exists and the equilateral
				// face is not already present.
				EltShapeTriBase eshapeFound = (EltShapeTriBase) LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt( eshapeTriBase , false);
				
				if( LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist( eshpeTriEq , SnapMgr.AcceptSnap.NoTarget ) == false &&
				   	eshapeFound != null
				   )
				{
					//We would prefere to work with EltShapeTriBase because if we want to work with 60° we can
					//But we can't work with TriIso because he has already this name
					//VIEW intern : PolyDetect.DetectShape
					m_ShapeBase = eshapeFound;
					if( ! CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo( this ) )
					{
						return;
					}
					
					//VIEW intern : Label in Face
					eshapeFound.m_DrawCharacter = false;
					eshpeTriEq.m_DrawCharacter = false;

					ActionMorphingShape actCreationMorph = CbDefBk.CreateNewMorphAction( eshpeTriEq );
					ActionMorphingShape morphBaseToFace = new ActionMorphingShape( eshapeFound , eshpeTriEq , ActionThunder.GetColorRGBFromHSV( ((EltAngleBase)_LNode[_LNode.Count - 1].m_Elt).GetHSVAngle() , 1.0f ) );
					
					_LNode[_LNode.Count - 1].m_ActionSelect.RestartSelection();
					_LNode[_LNode.Count - 2].m_ActionSelect.RestartSelection();
					_LNode[_LNode.Count - 3].m_ActionSelect.RestartSelection();

					if( actCreationMorph == null )
					{
						LvInst.m_Inst.m_ActMgr.Add( morphBaseToFace );
						CbDefBk.m_LActMorphShape.Add( morphBaseToFace );
					}
					else 
					{
						EltShapeBase eshapeToMorph = actCreationMorph.m_ShapeTo;
						// An existing morph already heading to an equilateral of the same area
						// ends the method here, after the selections were restarted but before the
						// notification, thunder and sound.
						if( eshapeToMorph.GetType() == eshpeTriEq.GetType() && EltFunc.IsSameArea( eshapeToMorph.m_LPnt , eshpeTriEq.m_LPnt ) )
						{
							//nothing, same shape !!! we don't need to morph !!
							return;
						}
						else 
						{
							actCreationMorph.EndGoalIfNecessary();
							actCreationMorph.ChangeShapeToTex( eshpeTriEq );
						}
					}

					HpMgr.NotifyRuleExecuted("Equil_Angle" , EltBase.GetLEltFromAElt( new EltBase[]{ _LNode[_LNode.Count-1].m_Elt , _LNode[_LNode.Count-2].m_Elt , _LNode[_LNode.Count-3].m_Elt } ) , eshpeTriEq );

					ActionThunderAngle actThA = new ActionThunderAngle( CbInputMgr.m_CbTimer , eshpeTriEq );
					LvInst.m_Inst.m_ActMgr.Add( actThA );
					CbDefBk.KillIfFoundActThLFromLAngle( actThA.GetLAngleBase() );
					CbDefBk.m_LActThA.Add( actThA );
					
					GOMusicMgr.PlayClip2D( "Sounds/Gameplay/win-win-double-short-chimes" , 1.0f , false );
				}
			}
		}
	}
}
