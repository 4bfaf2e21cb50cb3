/*
 * Draws a filled, coloured quad between two parallel lines given by same-coloured macarons.
 * AreParallel, run from TestInput, stores four corners in m_LPnt. ApplyEffect turns them into a
 * mesh under the Shapes object and queues an ActionParallelMacaron for it.
 */
using UnityEngine;
using System.Collections.Generic;


public class CbDefParallelFromMacaron:CbDefBase
{
	List<Vector2> m_LPnt =new List<Vector2>();
	
	public CbDefParallelFromMacaron ()
	{
	}
		
	public override CbState TestInput(List<CbInputMgr.CbNode> _LNode)
	{
		m_LPnt.Clear();
		if(AreParallel(_LNode))
			return CbState.Finished;
		return CbState.NotValid;	
		
		
	}
	bool AreParallel(List<CbInputMgr.CbNode>_LNode)
	{
		m_LPnt.Clear();
		if(_LNode.Count>=2)
		{
			if(!(_LNode[_LNode.Count-1].m_Elt is EltMacaron))
				return false;
			if(!(_LNode[_LNode.Count-2].m_Elt is EltMacaron))
				return false;

			HSV hsv1 = _LNode[_LNode.Count-1].m_Elt.m_HSV;
			HSV hsv2 = _LNode[_LNode.Count-2].m_Elt.m_HSV;									
			// The colour result is only combined with the parallel test below, so lines are built
			// even when the colours differ, but only matching colours pass.
			bool bres = true;
			bres &= EqualUtil.AreSameHSV(hsv1,hsv2);
			
			EltCargoLine c1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-1].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-1].m_Elt).m_Direction);									
			EltCargoLine c2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-2].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-2].m_Elt).m_Direction);			
			if( bres && EltFunc.AreLinesParallel(c1.GetLineSupport(),c2.GetLineSupport()))
			{
				// c2's endpoint nearer to c1's first end comes second, so the corners form a loop.
				// For c1 (0,0)-(4,0) and c2 (4,2)-(0,2), dist1≈4.47 and dist2=2, giving (0,0),
				// (0,2), (4,2), (4,0). On a tie, end 2 is taken first.
				float dist1 = Vector2.Distance(c1.GetExtremPnt1(),c2.GetExtremPnt1());
				float dist2 = Vector2.Distance(c1.GetExtremPnt1(),c2.GetExtremPnt2());
				m_LPnt.Add(c1.GetExtremPnt1());
				m_LPnt.Add((dist1<dist2)? c2.GetExtremPnt1():c2.GetExtremPnt2());
				m_LPnt.Add((dist1<dist2)? c2.GetExtremPnt2():c2.GetExtremPnt1());				
				m_LPnt.Add(c1.GetExtremPnt2());
				return true;					
			}
		}
		return false;
	}
	
	override public void ApplyEffect(List<CbInputMgr.CbNode>_LNode)	
	{

		if(m_LPnt.Count==4)
		{
			// One UV per corner, matched to m_LPnt by index.
			List<Vector2> lUv= new List<Vector2>();				
			lUv.Add(new Vector2(0,0));
			lUv.Add(new Vector2(0,1));
			lUv.Add(new Vector2(1,1));
			lUv.Add(new Vector2(1,0));
			List<Vector3> lPntPara = new List<Vector3>();
			for(int i=0;i<m_LPnt.Count;i++)
						lPntPara.Add(GUIUtil.V2ToV3(m_LPnt[i]));
			GameObject gParaObj = PolyMeshUtil.CreateMesh(lPntPara,"MeshPara",lUv);
			gParaObj.layer = 11;

			GameObject gShapes= GameObject.Find("Shapes");
			
			// If Shapes is not found, the mesh exists but is not parented, coloured or handed to
			// an action.
			if(gShapes != null)
			{					
				// The parent's scale is reset to 1 during parenting, because Unity keeps the
				// child's world transform on reparenting. The zoom is restored afterwards so the
				// mesh scales with it.
				gShapes.transform.localScale = new Vector3(1,1,1);								
				gParaObj.transform.parent = gShapes.transform;
				gParaObj.transform.localPosition = Vector3.zero;
				gShapes.transform.localScale = new Vector3(GUIUtil.m_ZoomFactor,GUIUtil.m_ZoomFactor,1);
				Material mParaCenter = (Material)Resources.Load("Skin/Picmin/Fx/MatParallel");
				// Instantiating the material gives this mesh its own copy, so SetColor leaves the
				// loaded asset unchanged.
				gParaObj.GetComponent<Renderer>().material = (Material)MonoBehaviour.Instantiate(mParaCenter);

				HSV workingHSV = ((EltMacaron)_LNode[_LNode.Count - 1].m_Elt).m_HSV;
				// Value becomes 0, hue moves by 32 in the direction of saturation's sign, and
				// saturation becomes (s + 100) × 3. For example, s = 10 gives h + 32 and s = 330.
				HSV hsvCenter = new HSV(workingHSV.h,workingHSV.s,0.0f);
				if (hsvCenter.s < 0.0f)
					hsvCenter.h -= 32.0f;
				else
					hsvCenter.h += 32.0f;
				hsvCenter.s += 100.0f;
				hsvCenter.s *= 3.0f;
				Color colorParaCenter = hsvCenter.ComputeRGB(0.8f);
                gParaObj.GetComponent<Renderer>().material.SetColor("_Color",colorParaCenter);
            	LvInst.m_Inst.m_ActMgr.Add(new ActionParallelMacaron(gParaObj));  
			}				
		}
	}	
}
