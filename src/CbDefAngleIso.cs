using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combo rule: two equal angles at two corners of an existing plain or right triangle turn it into
/// an isosceles face. m_LPnt carries the vertices found by IsIso into ApplyEffect.
/// </summary>
public class CbDefAngleIso : CbDefShape
{
	public List<Vector2> 	m_LPnt = new List<Vector2>();
	
	public CbDefAngleIso()
	{

	}

	public override CbDefBase.CbState TestInput( List<CbInputMgr.CbNode> _LNode )
	{
		// Any angle passes here. The two-angle test runs in ApplyEffect.
		if( _LNode.Count > 0 && _LNode[_LNode.Count - 1].m_Elt is EltAngleBase )
		{
			return CbDefBase.CbState.Finished;
		}
		return CbDefBase.CbState.NotValid;
	}
	
	/// <summary>
	/// Rebuilds m_LPnt from the newest two nodes. Needs at least one node.
	/// </summary>
	bool IsIso( List<CbInputMgr.CbNode> _LNode )
	{
		if( m_LPnt == null )
			m_LPnt = new List<Vector2> ();
		m_LPnt.Clear ();

		//On recupere l'angle de l'element a l'index -1
		float angleOfReturnError = -1f;
		if (_LNode[_LNode.Count - 1].m_Elt is EltAngleBase)
			angleOfReturnError = ((EltAngleBase)_LNode[_LNode.Count - 1].m_Elt).m_AngleValue;

		//S'assurer de la conformité de l'angle qu'on vient de récup
		if( angleOfReturnError == -1 ) 
			return false;
		// Rounded to whole degrees, so 59.6 and 60.4 both count as 60.
		angleOfReturnError = Mathf.RoundToInt (angleOfReturnError);

		//Etablir un tableau référent des angles qu'on vient de récup à la suite
		List<EltAngleBase> lAngleElt = new List<EltAngleBase> ();
		for (int i = _LNode.Count -1; i >= 0 && i > _LNode.Count - 3; --i)
		{
			if (_LNode[i].m_Elt is EltAngleBase && Mathf.RoundToInt(((EltAngleBase)_LNode[i].m_Elt).m_AngleValue) == angleOfReturnError)
			{
				lAngleElt.Add( (EltAngleBase)_LNode[i].m_Elt);
			}
			else
			{
				break;
			}
		}

		//Etablir les vectrs de direction des segment des angles stockés
		if (lAngleElt.Count == 2) 
		{
			Vector2 seg1_1 = lAngleElt[0].m_Seg1;
			Vector2 seg1_2 = lAngleElt[0].m_Seg2;
			// Unit direction of the base joining the two angle vertices.
			Vector2 direction1 = (
				LvInst.m_Inst.m_ELtGraphMgr.AffinePnt(lAngleElt[0].m_Pnt) - 
				LvInst.m_Inst.m_ELtGraphMgr.AffinePnt(lAngleElt[1].m_Pnt)).normalized; //On utilise .normalized sinon on a la longueur pondérée du segement e vecteur

			Vector2 seg2_1 = lAngleElt[1].m_Seg1;
			Vector2 seg2_2 = lAngleElt[1].m_Seg2;

			//Il faut ensuite établir les point selon la règle :
			//P1 = Sommet1 + D1.
			//P2 = Sommet2 + D2.
			Vector2 isoPoint = new Vector2( -1,-1);

			// Picks the arm of each angle that does not lie along the base, since that arm runs
			// toward the apex. seg1 is scaled by 10 only to give a second point on that line.
			Vector2 result1 = lAngleElt[0].m_Pnt + ((seg1_1 != direction1 && seg1_1 != -direction1) ?  seg1_1 * 10.0f : seg1_2);
			//quel point utilisé du vecteur
			Vector2 result2 = lAngleElt[1].m_Pnt + ((seg2_1 != direction1 && seg2_1 != -direction1) ?  seg2_1 * 10.0f : seg2_2);

			// isoPoint keeps (-1,-1) when no intersection is written, and that value is tested
			// below.
			EltFunc.IntersectLineLine(ref isoPoint,
			                          lAngleElt[0].m_Pnt, result1,
			                          lAngleElt[1].m_Pnt, result2);

			//On prend directement les deux points donné en paramètres des angles AngleElt[0] && AngleElt[1]
			m_LPnt.Add (LvInst.m_Inst.m_ELtGraphMgr.AffinePnt (lAngleElt[0].m_Pnt) );
			// Vertices go through AffinePnt so they match points the graph already holds.
			m_LPnt.Add (LvInst.m_Inst.m_ELtGraphMgr.AffinePnt (lAngleElt[1].m_Pnt) );

			//On test si l'iso n'est pas égal à (-1, -1)
			if (isoPoint.x != -1f && isoPoint.y != -1f)
				m_LPnt.Add( LvInst.m_Inst.m_ELtGraphMgr.AffinePnt( isoPoint ) );
		}

		//Check la condition de ce qu'on vient de récupéré
		if (m_LPnt.Count != 3) return false;

		// Any shape detected on these three points accepts the input.
		List<List<EltBase>> lLShape = LvInst.m_Inst.m_PolyDetec.DetectBasicShape(-1, -1f, m_LPnt);

		if (lLShape != null && lLShape.Count > 0) return true;

		return false;
	}
	
	public override void ApplyEffect( List<CbInputMgr.CbNode> _LNode )
	{
		//Check si on a bien un iso
		if (_LNode.Count >= 2 && IsIso (_LNode) && m_LPnt.Count >= 3) 
		{
			EltShapeTriIso newFace = new EltShapeTriIso (m_LPnt [0], m_LPnt [1], m_LPnt [2], EltBase.State.Constructed);
			
			EltShapeTriBase triBase = new EltShapeTriBase (m_LPnt [0], m_LPnt [1], m_LPnt [2], EltBase.State.Constructed);
			EltShapeTriBase eShape = (EltShapeTriBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt (triBase, false);

			//On recupère l'angle de l'élément courant à l'index -1
			float angleOfIsoError = -1f;
			if (_LNode [_LNode.Count - 1].m_Elt is EltAngleBase)
				angleOfIsoError = ((EltAngleBase)_LNode [_LNode.Count - 1].m_Elt).m_AngleValue;
			angleOfIsoError = Mathf.RoundToInt (angleOfIsoError);

			List<EltAngleBase> lAngleElt = new List<EltAngleBase> ();
			//On va vérifier les deux éléments selon le même procédé que précedemment
			for (int i = _LNode.Count -1; i >= 0 && i > _LNode.Count - 3; --i)
			{
				if (_LNode[i].m_Elt is EltAngleBase && Mathf.RoundToInt(((EltAngleBase)_LNode[i].m_Elt).m_AngleValue) == angleOfIsoError)
				{
					lAngleElt.Add((EltAngleBase)_LNode[i].m_Elt);
				}
				else
				{
					break;
				}
			}

			if ( eShape == null )
				return;

			// The apex is the triangle vertex that matches neither selected angle within 0.001:
			// angles at B and C leave A.
			List<EltBase> lPnt = eShape.GetListPoint();
			bool match = false;
			//On récupère les point de l'objet faisant la réference pour l'iso
			for (int i = 0; i < lPnt.Count; ++i)
			{
				match = false;
				for (int j = 0; j < lAngleElt.Count; ++j) 
				{
					if (EqualUtil.AreSamePoint (((EltPoint)lPnt [i]).m_Pos, lAngleElt [j].m_Pnt, 0.001f)) 
					{
						match = true;
						break;
					}
				}
				if (match == false) 
				{
					newFace.SetIsoPoint (((EltPoint)lPnt[i]).m_Pos);
				}
			}
			
			if( eShape != null )
			{
				if( eShape.GetType() == typeof( EltShapeTriBase ) || eShape.GetType() == typeof( EltShapeTriRect ) )
				{
					m_ShapeBase = eShape;
					if( ! CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo( this ) )
					{
						return;
					}

					//VIEW intern : Label in Face
					eShape.m_DrawCharacter = false;
					newFace.m_DrawCharacter = false;
					
					ActionMorphingShape actCreationMorph = CbDefBk.CreateNewMorphAction( newFace );
					ActionMorphingShape morphBaseToFace = new ActionMorphingShape( eShape , newFace , ActionThunder.GetColorRGBFromHSV( ((EltAngleBase)_LNode[_LNode.Count - 1].m_Elt).GetHSVAngle() , 1.0f ) );
					
					// When a creation morph is already pending, nothing happens.
					if( actCreationMorph == null )
					{
						_LNode[_LNode.Count - 1].m_ActionSelect.RestartSelection();
						_LNode[_LNode.Count - 2].m_ActionSelect.RestartSelection();
						
						LvInst.m_Inst.m_ActMgr.Add( morphBaseToFace );
						CbDefBk.m_LActMorphShape.Add( morphBaseToFace );

						EltAngleBase elt1 = (EltAngleBase)_LNode[_LNode.Count - 1].m_Elt;
						EltAngleBase elt2 = (EltAngleBase)_LNode[_LNode.Count - 2].m_Elt;
						// Both angles are passed so the effect spans them, centred on the face.
						ActionThunderAngle actThA = new ActionThunderAngle( CbInputMgr.m_CbTimer , newFace.GetFaceRct().center , new EltAngleBase[]{elt1 , elt2} ); //need both angle to do the effect
						LvInst.m_Inst.m_ActMgr.Add( actThA );
						CbDefBk.KillIfFoundActThLFromLAngle( actThA.GetLAngleBase() );
						CbDefBk.m_LActThA.Add( actThA );
						
						HpMgr.NotifyRuleExecuted("Iso_Angle" , EltBase.GetLEltFromAElt( new EltBase[]{ _LNode[_LNode.Count - 1].m_Elt , _LNode[_LNode.Count - 2].m_Elt } ), newFace );
						if( LvInst.m_Inst.m_HpMgr.m_HpState == HpMgr.HpMgrState.HpPlay )
							LvInst.m_Inst.m_HpMgr.m_Player.ValidateRule( "Iso_Angle" , new EltBase[] {newFace} );
					}
				}
			}			
		}
	}
}
