/*
 * Queues the actions that spread angle marks over a shape. Each queued item is an ActionParallel
 * joining three actions. An ActCbPropagateAngle runs from a source angle to a target angle, and an
 * ActionThunder starts at the centre of the shape's face rectangle. An ActionDelegate, on each
 * step, sets the thunder's second point to the propagating angle's position and returns the
 * thunder's GetDoAction result.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlFunc {
	
	public static void CreateActionAngleOnTriRect(EltShapeTriRect _shape, EltGraphMgr _graph)
	{
		int shp = _shape.m_LPnt.Count;
		List<EltBase> LAngle = _shape.GetListAngle();

		bool ReallyCreateAngle = true;

		// Any existing angle with value 90 on the shape stops a second right angle from being
		// made.
		if(LAngle.Count > 0)
		{
			for(int i = 0 ; i < LAngle.Count ; i++)
				if( ( (EltAngleBase)LAngle[i]).m_AngleValue == 90)
					ReallyCreateAngle = false;
		}

		if(ReallyCreateAngle)
		{
			Vector2 VecRect = _shape.GetPntRect();
			Vector2 VecRctS1 = _shape.GetRctSeg1();
			Vector2 VecRctS2 = _shape.GetRctSeg2();

			// This angle at the shape middle is not drawn and only serves as the propagation
			// source; the real angle is added at the right-angle vertex.
			EltAngleBase angle = new EltAngleRight(_shape.m_Middle, VecRctS1, VecRctS2, EltBase.State.Contextible);
			EltAngleBase NewAngle = RlCreateAngle.AddAngleToGraphMgr(_graph, VecRect, VecRctS1, VecRctS2, EltBase.State.Contextible);

			ActCbPropagateAngle ActPropa = new ActCbPropagateAngle(angle, NewAngle, false);
			angle.m_DrawElt = false;
			ActionParallel ActPara = new ActionParallel();
			ActionThunder ActThund = new ActionThunder(_shape.GetFaceRct().center, _shape.GetFaceRct().center, .7f);
			ActThund.SetFadeOut(true, .5f);
			ActThund.SetSnapAlpha(0);

			ActionDelegate ActDlg = new ActionDelegate();
			ActDlg.DoActionEvent += delegate()
			{
				Vector2 MovingPos = ActPropa.GetMovingAnglePos();
				ActThund.SetPnt2(MovingPos);
				
				return ActThund.GetDoAction();
			};
			
			ActPara.AddAction(ActPropa);
			ActPara.AddAction(ActThund);
			ActPara.AddAction(ActDlg);

			LvInst.m_Inst.m_ActMgr.Add(ActPara);
		}
	}

	public static void CreateActionAngleOnShape(EltShapeBase _shape, EltGraphMgr _graph)
	{	
		int shp = _shape.m_LPnt.Count;
		List<EltBase> LAngle = _shape.GetListAngle();
		// Interior angle of a regular polygon, computed in integer arithmetic. For example, 3
		// points give 180/3 = 60, 4 give 360/4 = 90, and 7 give 900/7 = 128 after truncation.
		float ExpectedAngle = (180 * (shp - 2 )) / shp;
		if(LAngle.Count == 0)
		{
			// With no angle yet in the level's graph, a shape without angles gets nothing.
			if(LvInst.m_Inst.m_ELtGraphMgr.GetNbAngle() > 0) // Not the first one
			{
				for(int i = 0 ; i < shp ; i++)
				{
					// Neighbour indices wrap around. For 3 points, vertex 0 has Plus 1 and Less 2,
					// and vertex 2 has Plus 0 and Less 1.
					int Plus = (i + 1) % shp;
					int Less = (i + shp - 1) % shp;

					List<Vector2> LPnt = _shape.m_LPnt;
					EltAngleBase _angle = null;

					if(ExpectedAngle == 60)
						_angle = new EltAngle60(_shape.m_Middle, (LPnt[Plus]-LPnt[i]).normalized, (LPnt[Less]-LPnt[i]).normalized, EltBase.State.Contextible);
					else if(ExpectedAngle == 90)
						_angle = new EltAngleRight(_shape.m_Middle, (LPnt[Plus]-LPnt[i]).normalized, (LPnt[Less]-LPnt[i]).normalized, EltBase.State.Contextible);
					else
						_angle = new EltAngleBase(_shape.m_Middle, (LPnt[Plus]-LPnt[i]).normalized, (LPnt[Less]-LPnt[i]).normalized, EltBase.State.Contextible);

					// The class of the undrawn middle angle follows ExpectedAngle, while the class
					// of the added vertex angle follows its measured size in AddAngleToGraphMgr.
					EltAngleBase NewAngle = RlCreateAngle.AddAngleToGraphMgr(_graph, LPnt[i], (LPnt[Plus]-LPnt[i]).normalized, (LPnt[Less]-LPnt[i]).normalized, EltBase.State.Contextible);
					
					ActCbPropagateAngle ActPropa = new ActCbPropagateAngle(_angle, NewAngle, false);
					_angle.m_DrawElt = false;
					ActionParallel ActPara = new ActionParallel();
					ActionThunder ActThund = new ActionThunder(_shape.GetFaceRct().center, _shape.GetFaceRct().center, .7f);
					ActThund.SetFadeOut(true, .5f);
					ActThund.SetSnapAlpha(0);
					
					ActionDelegate ActDlg = new ActionDelegate();
					ActDlg.DoActionEvent += delegate()
					{
						Vector2 MovingPos = ActPropa.GetMovingAnglePos();
						ActThund.SetPnt2(MovingPos);
						
						return ActThund.GetDoAction();
					};
					
					ActPara.AddAction(ActPropa);
					ActPara.AddAction(ActThund);
					ActPara.AddAction(ActDlg);
					
					LvInst.m_Inst.m_ActMgr.Add(ActPara);
				}
			}
		}
		else
		{
			List<EltAngleBase> LAngleToPropagate = new List<EltAngleBase>();
			EltAngleBase NewAngle = null;
			for(int i = 0 ; i < shp ; i++)
			{

				Vector2 P = _shape.m_LPnt[(i+1)%shp];
				Vector2 M = _shape.m_LPnt[(i+shp-1)%shp];
				// When the shape already has angles, an angle is added at each vertex. Only those
				// AddElt accepts are propagated, all from the shape's first existing angle.
				NewAngle = RlCreateAngle.AddAngleToGraphMgr(_graph, _shape.m_LPnt[i], (P-_shape.m_LPnt[i]).normalized, (M-_shape.m_LPnt[i]).normalized, EltBase.State.Contextible);

				if(NewAngle != null)
					LAngleToPropagate.Add(NewAngle);
			}
			
			if(LAngleToPropagate.Count >= 1)
			{
				for(int i = 0 ; i < LAngleToPropagate.Count ; i++)
				{
					// Action on new created angle
					ActCbPropagateAngle ActPropa = new ActCbPropagateAngle(LAngle[0] as EltAngleBase, LAngleToPropagate[i], true);
					ActionParallel ActPara = new ActionParallel();
					ActionThunder ActThund = new ActionThunder(_shape.GetFaceRct().center, _shape.GetFaceRct().center, .7f);
					ActThund.SetFadeOut(true, .5f);
					ActThund.SetSnapAlpha(0);
					
					ActionDelegate ActDlg = new ActionDelegate();
					ActDlg.DoActionEvent += delegate()
					{
						Vector2 MovingPos = ActPropa.GetMovingAnglePos();
						ActThund.SetPnt2(MovingPos);
						
						return ActThund.GetDoAction();
					};
					
					ActPara.AddAction(ActPropa);
					ActPara.AddAction(ActThund);
					ActPara.AddAction(ActDlg);

					LvInst.m_Inst.m_ActMgr.Add(ActPara);
				}

				
				// The sound plays only when the shape had fewer angles than points and at least
				// one new angle was accepted.
				if(LAngle.Count < shp)
					GOMusicMgr.PlayClip2D("Sounds/Gameplay/ShapePower");
			}
		}
	}

}
