/*
 * Recognises an equilateral triangle drawn from the last three selected length segments of one
 * colour, and morphs the existing plain triangle on their endpoints into an equilateral face.
 * TestInput and ApplyEffect both rely on IsEquil. IsEquil gathers the segments' distinct endpoints
 * and asks the polygon detector for equilateral candidates whose sides sit where those segments
 * are. ApplyEffect then finds the EltShapeTriBase on the three points and checks the context. It
 * starts or retargets a morph, notifies the rule, restarts the three selections and launches the
 * length thunder effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CbDefLengthEquil : CbDefShape
{
	public EltShapeTriBase m_TriBase;

	public CbDefLengthEquil ()
	{
	}

	public override CbDefBase.CbState TestInput (List<CbInputMgr.CbNode> _LNode)
    {
		if(IsEquil( _LNode ))
        {
			return CbDefBase.CbState.Finished;
		}
		return CbDefBase.CbState.NotValid;
	}
	
	bool IsEquil( List<CbInputMgr.CbNode> _LNode )
	{
		List<Vector2> lPnt = new List<Vector2> ();
		int nbSeg = 0;
		HSV colorGroup = null;
		// Looks at no more than the last three nodes; the first one sets the colour group, and any
		// later node that is not an EltLength or has a different HSV rejects the input at once.
		for( int i = _LNode.Count - 1 ; i >= 0 && i > _LNode.Count - 4 ; --i )
		{
			bool isAEltLength = _LNode[i].m_Elt is EltLength;
			bool isSameColor = colorGroup != null ? EqualUtil.AreSameHSV( colorGroup , _LNode[i].m_Elt.m_HSV ) : true;

			if( isAEltLength == false || isSameColor == false)
			{
				//last not segment or not same group color
				return false;
			}
			
			if( colorGroup == null )
			{
				colorGroup = _LNode[i].m_Elt.m_HSV;
			}
			
			++nbSeg;
			//il faut prendre le meme groupe de couleur
			if( ListContainPnt( lPnt , ( (EltLength)_LNode[i].m_Elt).m_P1) == false )
				lPnt.Add (((EltLength)_LNode[i].m_Elt).m_P1);
			if( ListContainPnt( lPnt , ((EltLength)_LNode[i].m_Elt).m_P2) == false )
				lPnt.Add (((EltLength)_LNode[i].m_Elt).m_P2);
		}
		
		// Fewer than three segments happens when the list holds fewer than three nodes.
		if (nbSeg < 3) {
			return false;
		}
		
		List<List<EltBase>> lLShape = LvInst.m_Inst.m_PolyDetec.DetectShape("TriEquil", lPnt);
		
		for( int i = 0 ; i < lLShape.Count ; ++i )
		{
			bool[] isMatch = new bool[lLShape[i].Count];
			// One flag per checked node, indexed from the newest: with five nodes, j = 4, 3 and 2
			// map to slots 0, 1 and 2.
			bool[] isNodeInCbMatch = new bool[Mathf.Min (_LNode.Count,3)];
			
			for( int j = _LNode.Count - 1 ; j >= 0 && j > _LNode.Count - 4 ; --j )
			{
				for( int k = 0 ; k < lLShape[i].Count ; ++k )
				{
					// Each side of a candidate can be claimed by one node only, so two nodes in
					// the same place cannot both be matched through that side.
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
			
			// The first candidate whose every checked node matched a side makes the input
			// equilateral.
			if( ok )
			{
				return true;
			}	
		}
		return false;
	}
	
	/// <summary>
	/// Points count as equal when both coordinates differ by less than 0.01; (1.004, 2) matches (1,
	/// 2) but (1.02, 2) does not.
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
	
	public override void ShowInput( List<CbInputMgr.CbNode> _LNode )
	{
		int nbSeg = 0;
		if( _LNode[_LNode.Count - 1].m_Elt is EltLength &&
		    CbMgr.m_Inst.m_GoalMgr.IsComboTypeEnabled( typeof( EltLength ).Name ) == true 
		   )
		{
			nbSeg = 1;
		}
		if( nbSeg > 0 )
		{
			// Counts the trailing run of EltLength nodes, each sharing its group ID with the node
			// after it, once the newest node is a length and that combo type is enabled.
			for( int i = _LNode.Count - 2 ; i >= 0 ; --i )
			{
				if( _LNode[i].m_Elt is EltLength && _LNode[i].m_Elt.m_GroupID == _LNode[i+1].m_Elt.m_GroupID)
				{
					nbSeg += 1;
				}
				else
				{
					break;
				}
			}
		}
	}
	
	public override void ApplyEffect( List<CbInputMgr.CbNode> _LNode )
	{
		//We're triying to find if we have a Equil Triangle with AEltLength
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
				//first we need to try to get back the point we use to go in IsEquil
				for( int i = _LNode.Count - 1 ; i >= 0 && i > _LNode.Count - 4 ; --i )
				{
					Vector2 pnt = ((EltLength)_LNode[i].m_Elt).m_P1;
					if( ListContainPnt( lPnt, pnt ) == false )
						lPnt.Add( pnt );
					
					pnt = ((EltLength)_LNode[i].m_Elt).m_P2;
					if( ListContainPnt( lPnt, pnt ) == false )
						lPnt.Add( pnt );
				}
				
				//if we are founded we're going to create the triangle and if we don't found it kill it !
				EltShapeTriEquil newFace = new EltShapeTriEquil( lPnt[0] , lPnt[1] , lPnt[2] , EltBase.State.Constructed );
				EltShapeTriBase triBase =  new EltShapeTriBase( lPnt[0] , lPnt[1] , lPnt[2] , EltBase.State.Constructed );

				EltShapeTriBase eshape = (EltShapeTriBase) LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt( triBase , false);

				if( LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist( newFace , SnapMgr.AcceptSnap.NoTarget ) == false &&
				    eshape != null
				   )
				{
					m_ShapeBase = eshape;
					// m_ShapeBase is set before the context check, which is passed this combo.
					if( ! CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo( this ) )
					{
						return;
					}

					//Draw text char on each faces or it's will be superpose
					newFace.m_DrawCharacter 	= false;
					triBase.m_DrawCharacter 	= false;
					eshape.m_DrawCharacter		= false;

					ActionMorphingShape actCreationMorph = CbDefBk.CreateNewMorphAction( newFace );
					ActionMorphingShape morphBaseToFace = new ActionMorphingShape( eshape , newFace , ActionThunder.GetColorRGBFromHSV( _LNode[_LNode.Count - 1].m_Elt.m_HSV , 1.0f ) );
					if( actCreationMorph == null )
					{
						LvInst.m_Inst.m_ActMgr.Add( morphBaseToFace );
					}
					else
					{
						EltShapeBase eshapeToMorph = actCreationMorph.m_ShapeTo;
						// An existing morph already heading to an equilateral of the same area
						// stops here, before the notification, selection restart and thunder.
						if( eshapeToMorph.GetType() == newFace.GetType() && EltFunc.IsSameArea( eshapeToMorph.m_LPnt , newFace.m_LPnt ) )
						{
							//nothing, same shape !!! we don't need to morph !!
							return;
						}
						else
						{
							actCreationMorph.EndGoalIfNecessary();
							actCreationMorph.ChangeShapeToTex( newFace );
						}
					}
					HpMgr.NotifyRuleExecuted("Equil_Length" , EltBase.GetLEltFromAElt( new EltBase[]{ _LNode[_LNode.Count - 1].m_Elt , _LNode[_LNode.Count - 2].m_Elt , _LNode[_LNode.Count - 3].m_Elt } ) , newFace );
					
					_LNode[_LNode.Count - 1].m_ActionSelect.RestartSelection();
					_LNode[_LNode.Count - 2].m_ActionSelect.RestartSelection();
					_LNode[_LNode.Count - 3].m_ActionSelect.RestartSelection();

					//Add to our list Action Morph for killing it if necessary
					CbDefBk.m_LActMorphShape.Add( morphBaseToFace );

					ActionThunderLength actThL = new ActionThunderLength( CbInputMgr.m_CbTimer , newFace );
					LvInst.m_Inst.m_ActMgr.Add( actThL );
					// Any running length thunder on the same segments is killed before the new one
					// is registered.
					CbDefBk.KillIfFoundActThLFromLLEngth( actThL.GetLLengthBase() );
					CbDefBk.m_LActThL.Add( actThL );
					
					GOMusicMgr.PlayClip2D( "Sounds/Gameplay/win-win-double-short-chimes" , 1.0f , false );
				}
			}
		}
	}

}
