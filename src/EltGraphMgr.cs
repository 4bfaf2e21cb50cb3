using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class EltGraphMgr
{
	public static int m_MaxGroup=32;///< Number of max group
	private int m_IDCount;///< Current highest index of Elt

	/**
	 * Manager of all EltLength, independent of the LElt
	 */
	public EltLengthMgr m_EltLengthMgr;///< Stock and draw the m_LEltLength list
	/**
	 * Manager of all EltMacaron, independent of the LElt
	 */
	public EltMacaronMgr m_EltMacMgr;///< Macaron manager
	public EltBase m_SelectedElt;///< Element hilighted or selected
	
	
	protected List<EltBase> m_LElt;///< All element excluding EltLength, EltMacaron, EltcargoLine
	
	public EltCollisionColorMgr m_CCmgr;
	
	public bool m_DrawElt = true;///< Should draw element ?
	private bool m_WithAnimation = true;
	
	public float m_AlphaForeground = 1f;///< Alpha of the foreground skin (for Intro)
	public float m_AlphaBackGround = 1f;///< Alpha of the background skin (for Intro)
	private Texture2D m_TexBack;///< Texture of the background
	private Texture2D m_BlackTexture;
	private int m_DrawCount;///< Count the draw element, use to delay a Generate
	public static bool m_ShowPntClicked=false;
	public bool m_FirstDraw = true;
	

	

	
	public EltGraphMgr(bool _Anim= true)
	{
		m_WithAnimation = _Anim;
		m_LElt = new List<EltBase>();
		m_IDCount = 0;
		m_EltLengthMgr = new EltLengthMgr();
		m_EltMacMgr = new EltMacaronMgr();
		
		m_AlphaForeground = 0f;
		m_AlphaBackGround = 1f;
		m_TexBack = null;
		m_CCmgr = new EltCollisionColorMgr(this);
		m_FirstDraw=true;
		
		// The shared list behind GetFullElements is static, so creating a new manager empties it
		// for every other instance too.
		static_lElt.Clear();
		static_lElt.TrimExcess();
	}
	
	/**
	 * Event called when adding or removing a element
	 */
	public delegate void Func();
	public event Func m_OnAddElement;


	public void Update(){
		m_CCmgr.Update();
	}

	/**
	 * Draw all elements if m_DrawElt
	 * Manage transparancy
	 */
	public void Draw()
	{
		if (m_BlackTexture==null) {
			m_BlackTexture =  Resources.Load("Std/Tex/Simple/Black64") as Texture2D;
		}

		if(m_AlphaBackGround < 1f)
			DrawScreenWithAlpha(m_BlackTexture, m_AlphaBackGround);		
		
		if(!m_DrawElt)
			return;

		if(m_TexBack == null)
			m_TexBack = SkinMgr.Inst.GetSkinBackGround().GetTexBackGround();
		
		if(Event.current.type == EventType.Repaint){
			m_DrawCount++;
			ShapeMgr.Inst.Draw();
			
			
			
			/**********  Lengths and macaron Drawing ************/
			if(m_EltLengthMgr.m_DrawLElt)		
				m_EltLengthMgr.Draw();
			
			for(int i = 0; i < m_LElt.Count; ++i)
			{
				if(m_LElt[i].GetType() != typeof(EltPoint) && m_LElt[i].GetType() != typeof(EltMacaron))
				{
					m_LElt[i].Draw();
				}
			}

			if(LvInst.m_Inst.m_Mode == LvInst.Mode.Editor || (m_EltMacMgr.m_DrawElt && LvInst.m_Inst.m_InputMode == LvInst.InputMode.Combo))
				m_EltMacMgr.Draw();
			
			for(int i = 0; i < m_LElt.Count; ++i)
			{
				if((m_LElt[i].GetType() == typeof(EltPoint) && !m_LElt[i].IsTarget() && m_LElt[i].GetState() != EltBase.State.TargetComplete) || 
				   (m_LElt[i].GetType() == typeof(EltMacaron)))
				{
					m_LElt[i].Draw();


					if(LvInst.m_Inst.m_Mode == LvInst.Mode.Editor && 
					   Vector2.Distance(((EltPoint)m_LElt[i]).m_Pos, LvInst.m_Inst.m_MouseUtil.m_CurrentEvt.m_RealPos) < 8
					   )
					{
						FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(((EltPoint)m_LElt[i]).m_Pos.x, ((EltPoint)m_LElt[i]).m_Pos.y, 100, 40), false), ((EltPoint)m_LElt[i]).m_ID, 0
							,TextAnchor.MiddleCenter, false, true);
					}





				}
			}

			for(int i = 0; i < m_LElt.Count; ++i)
			{
				if(m_LElt[i].GetType() == typeof(EltPoint))
				{
					if(m_LElt[i].IsTarget() || m_LElt[i].GetState() == EltBase.State.TargetComplete)
					{
						m_LElt[i].Draw();
					}
				}
			}

			DrawScreenWithAlpha(m_BlackTexture, m_AlphaForeground);

			if (m_ShowPntClicked) 
			{
				DrawMgr.DrawPnt(MouseUtil.Inst.m_CurrentEvt.m_MouseStartPos, 5f, Color.red, DrawMgr.AdaptMode.No);
			}
		}
	}
	
	/**
	 * Draw a texture on the entire screen with alpha
	 */
	public void DrawScreenWithAlpha(Texture2D _tex, float _alpha)
	{
		Color temp = GUI.color;
		float oldAlpha = temp.a;
		temp.a = 1f - _alpha;
		GUI.color = temp;
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard, false), _tex);
		temp.a = oldAlpha;
		GUI.color = temp;
	}
	
	/**
	 * Get the list of all elements of the given states, including the elements of the cargoes
	 */ 
	public List<EltBase> GetLEltOfState(params EltBase.State[] _astate)
	{
		List<EltBase> LRslt = new List<EltBase>();
		AddToListEltWithState(ref LRslt, m_LElt, _astate);		
		
		List<EltBase> LEltFromCargo = GetLSubEltFromCargo();
		AddToListEltWithState(ref LRslt, LEltFromCargo, _astate);
		
		return LRslt;
	}

	
	/**
	 * Add to a list only element of state specified by _state
	 */
	private void AddToListEltWithState(ref List<EltBase> _LRslt, List<EltBase> _List, params EltBase.State[] _astate)
	{
		for(int i = 0; i < _List.Count; ++i)
		{
			for(int s=0; s < _astate.Length; s++)
			{
				if(_List[i].GetState() == _astate[s])
				{
					_LRslt.Add(_List[i]);
				}
			}
		}
	}
	
	/**
	 * This function is use to Clone raw element that come from the Level data
	 * It clone all elements and add them to the LElt
	 * It will add element by considering the list order. Which means that the elements will pass in AddElt in the order of the given list.
	 * 		Make sure to respect the order to be sure
	 */
	public void AddStartingElt(List<EltBase> _Lelt, bool _KeepConstructElt)
	{
		m_LElt.Clear();
		
		for(int i = 0; i < _Lelt.Count; ++i)
		{
			// Constructed elements are dropped unless the caller asks to keep them, so a replay
			// normally starts from the level's given elements only.
			if(!_KeepConstructElt && _Lelt[i].GetState() == EltBase.State.Constructed)
				continue;
			
			// Each starting element is cloned so the level data list is never changed; it is added
			// without animation-related skips at pass 0 with target testing on.
			EltBase clone = _Lelt[i].Clone();
			AddElt(clone, 0, null, true, true);
			// This overwrites the ID set inside AddElt with a fresh one, so the counter advances
			// twice per starting element; it is only applied when the clone is the last item in
			// m_LElt after AddElt, not when it merged into an existing element or a cargo.
			if(m_LElt.Count > 0 && object.ReferenceEquals(m_LElt[m_LElt.Count - 1], clone))
				m_LElt[m_LElt.Count - 1].SetID(m_LElt[m_LElt.Count - 1].GetType().Name + (m_IDCount++));
		}
	}
	
	/**
	 * Called by AddElt() in order to initialize the animation
	 * Add all element and compute the good order using scores. In order to never have an end point 
	 * 		that is draw before any other element that touch him
	 */
	List<EltPoint> InitAnimation(EltBase _EB)
	{
		List<EltPoint> LPntTemp = new List<EltPoint>();
		
		ELtCargoBase cargoComplete = GetCargoFromElt(_EB);
		// Only when the new element belongs to a cargo are the points touching that cargo within 3
		// units kept; those are later removed from the animation point list.
		if(cargoComplete != null)
		{
			LPntTemp.AddRange(GetLPoint());
			for(int i = 0; i < LPntTemp.Count; ++i)
			{
				if(!cargoComplete.DoTouch(LPntTemp[i].m_Pos, 3f))
				{
					LPntTemp.RemoveAt(i);
					--i;
				}
			}
		}
		
		LvInst.m_Inst.m_AnimMgr.InitFrame();
		return LPntTemp;
	}
	
	
	/**
	 * Called by AddElt() in order to initialize the pass number
	 */ 
	void InitPass()
	{
	}
	
	/**
	 * Called by AddElt() in order to add the element to the cargo lines
	 */ 
	bool AddToCargoLine(EltBase _EB, int _pass)
	{
		bool BAdded = false;
		
		//If _EB is an Element that can be inside a cargo, and be a point
		if(_EB.GetType().IsSubclassOf(typeof(EltLineBase)) || 
		   _EB.GetType() == typeof(EltPoint))
		{
			List<ELtCargoBase> LCargo = GetLCargo();
			
			//Add the _EB to all existing cargo
			for(int i = 0; i < LCargo.Count; ++i)
			{
				// A point can belong to several cargo lines at once, so every cargo is offered the
				// element rather than stopping at the first.
				if(LCargo[i].AddElt(_EB))
					BAdded = true;
			}
			
			//if _EB was not added to an existing cargo, but _EB is a segment (EltLine or EltLineSegment), then add it to a newly created cargoLine																			 
			if(!BAdded && _EB.GetType () != typeof(EltPoint))
			{
				EltCargoLine cargo = new EltCargoLine(((EltLineBase)_EB).m_P1, ((EltLineBase)_EB).m_P2);
				BAdded = true;
				// If a cargo already covers the same place the new one is discarded, but the
				// element is still reported as added.
				if(!CargotIsPresent(cargo))
				{
					List<EltPoint> LPntTemp = GetLPoint();
					
					for(int i = 0; i < LPntTemp.Count; ++i)
					{
						cargo.AddElt(LPntTemp[i]);
					}

					// The cargo is added to the graph first with all existing points, then the
					// line itself is added to it, so the line is split at those points.
					AddElt(cargo, _pass + 1, null, true, true);//add cargo with all points
					cargo.AddElt(_EB);//then add _EB
				}
			}
		}
		
		return BAdded;
	}
	
	/**
	 * Called by AddElt() in order to add a point to the graph
	 */ 
	bool AddPoint(EltBase _EB, int _pass)
	{
		if(_EB is EltPoint && AddElt_LL(_EB))
		{
			// Intersection points created in later passes are shown minimized outside the editor,
			// while targets, constructed points and pass-0 points stay full size.
			if(!_EB.IsTarget() && _EB.GetState() != EltBase.State.Constructed && _pass != 0 && !LvInst.IsInEditorMode()){
				((EltPoint)_EB).SetMinimized(true);
			}
			return true;
		}
		return false;
	}
	
	bool AddElt_LL(EltBase _EB)
	{
		bool bResult = false;
		// Duplicate test accepts target matches too, so a point never sits twice in m_LElt even on
		// top of a target point.
		if(!FindIfEltAlreadyExist(_EB, SnapMgr.AcceptSnap.All)){
			bResult = true;
			m_LElt.Add(_EB);
			m_LElt[m_LElt.Count - 1].SetID(m_LElt[m_LElt.Count - 1].GetType().Name + (m_IDCount++));
		}

		return bResult;
	}

	/**
	 * Called by AddElt() in order to add all intersection in the graph
	 */ 
	void Intersection(EltBase _EB, List<EltBase> _filtre, int _pass)
	{

		//Work list
		List<EltBase> LElt = new List<EltBase>();

		//Find intersection
		if(!_EB.IsTarget() && !(_EB is EltShapeTriEquil))
		{
			LElt.AddRange(EltGraphFunc.DetectIntersect(this, _EB, _filtre));
		}

		//for every intersection found, try to add them
		for(int i = 0; i < LElt.Count; ++i)
		{
			// Each intersection point is added recursively at the next pass; a point already
			// present as a non-target is skipped so it is not animated again.
			if((LElt[i] is EltPoint) && 
				!FindIfEltAlreadyExist(LElt[i], SnapMgr.AcceptSnap.NoTarget) && AddElt(LElt[i], _pass+ 1, null, true, true))
			{
				LvInst.m_Inst.m_AnimMgr.AddPnt(((EltPoint)LElt[i]).m_Pos);
				if(m_WithAnimation)
					LElt[i].m_DrawElt = false;
			}		
		}
	}
	
	/**
	 * Method that is called after an element have been added to the graph at pass = 0
	 * It prvide the main data creator for the animation
	 */
	void FinalizePass0(EltBase _EB, List<EltPoint> _LPntTemp, bool _DoTestTarget = true)
	{
		//If not cargo, not point, not target
		if(!_EB.GetType().IsSubclassOf(typeof(ELtCargoBase)) 
			&& _EB.GetType() != typeof(EltPoint) 
			&& !_EB.IsTarget())
		{
			//Add point on new elt in Animation drawing
			List<EltPoint> LPntOnNewElt = GetLPntOnElt(_EB);
			if(LPntOnNewElt != null)
			{
				for(int i = 0; i<LPntOnNewElt.Count; ++i)
				{
					LvInst.m_Inst.m_AnimMgr.AddPnt(LPntOnNewElt[i].m_Pos);
				}
			}

			//Remove all point touching new Elt from the anim point list
			for(int i = 0; i < _LPntTemp.Count; ++i)
			{
				LvInst.m_Inst.m_AnimMgr.RemovePnt(_LPntTemp[i].m_Pos);
			}

			// Areas are never animated; they take the immediate path that marks targets at once.
			if(m_WithAnimation && !(_EB is EltArea))
			{
				//Generate action according to the new elt
				LvInst.m_Inst.m_AnimMgr.GenerateAction(_EB);

			}
			else
			{
				LvInst.m_Inst.m_AnimMgr.StashAnimation(_EB);
				
				List<EltPoint> LPnt = GetLPoint();
				if(_DoTestTarget)
				{
					for(int i = 0; i < LPnt.Count; ++i)
					{
						//If point is on the new created elt, set ttc of the elt to 1
						if(_EB.DoTouch(LPnt[i].m_Pos, 1f))
						{
							if(LPnt[i].GetState() == EltBase.State.Target)
							{
								LPnt[i].SetState(EltBase.State.Target2, true);
							}
							else if(LPnt[i].GetState() == EltBase.State.Target2)
							{
							    LPnt[i].SetState(EltBase.State.TargetComplete, true);
							}
							LPnt[i].m_DrawElt = true;
						}
					}
				}
				else
				{
					for(int i = 0; i < LPnt.Count; ++i)
					{
						LPnt[i].m_DrawElt = true;
					}
				}
				
				// The animation end callback is raised directly because no animation will run to
				// raise it.
				if(LvInst.m_Inst.m_AnimMgr.m_OnAnimationEnd != null)
					LvInst.m_Inst.m_AnimMgr.m_OnAnimationEnd();
				

			}
		}
	}

	private void HighLightElt(EltBase _elt)
	{
		if(_elt is EltLineBase)
		{
			List<EltLineBase> LLine = FindIfEltLineAlreadyExistAndGetEltLine(_elt as EltLineBase);
			if(LLine != null){
				for(int i = 0; i < LLine.Count; ++i){
					LvInst.m_Inst.m_ActMgr.Add(new ActionHighLightElt(LLine[i], 5));
				}
			}
		}
	}
	/**
	 * Add an Elt to the graph
	 */ 
	public bool AddElt(EltBase _EB, int _pass=0, List<EltBase> _filtre=null, bool _DoTestTarget=true, bool _DoAnimation=true)
	{
		//Error checking if Elt is null
		if(_EB == null)
		{
			Debug.LogWarning("_EB is null");
			return false;	
		}
		
		//Specical case EltLength are independant of the LElt
		if(_EB is EltLength)
		{
			// Lengths live only in the length manager and never in m_LElt, so they get their ID,
			// colour and collision recount here and return without intersection handling.
			if(m_EltLengthMgr.AddElement((EltLength)_EB, false))
			{
				if (m_OnAddElement!=null) {
					m_OnAddElement();
				}
				
				//Set ID and color depending to type
				m_EltLengthMgr.m_LEltLength[m_EltLengthMgr.m_LEltLength.Count - 1].SetID(_EB.GetType().Name + (m_IDCount++));
				m_CCmgr.GenerateColorFromID(m_EltLengthMgr.m_LEltLength[m_EltLengthMgr.m_LEltLength.Count - 1]);
				m_CCmgr.m_ComputeCollision ++;
				InitShapeProperties();
					
				return true;
			}
			return false;
		}
		
		
		// Macarons likewise live only in the macaron manager; the "is" test also matches
		// subclasses.
		if(_EB is EltMacaron)
		//Because the hierrarchie of type can be deeper than one through the class EltMacaronPink (also mercredi), i used the syntax like the EltLength.
		{
			if(m_EltMacMgr.Add((EltMacaron)_EB))
			{
				if (m_OnAddElement!=null) {
					m_OnAddElement();
				}
				
				m_EltMacMgr.m_LMac[m_EltMacMgr.m_LMac.Count - 1].SetID(_EB.GetType().Name + (m_IDCount++));
				m_CCmgr.GenerateColorFromID(m_EltMacMgr.m_LMac[m_EltMacMgr.m_LMac.Count - 1]);
				m_CCmgr.m_ComputeCollision ++;
				InitShapeProperties();

				return true;
			}
			return false;
		}
		
		// The animation flag is swapped for this call and restored below, so any early return
		// added between here and the restore would leave the per-call value in place.
		bool TmpWithAnimation = m_WithAnimation;
		m_WithAnimation = _DoAnimation;
		
		bool BElementAdded = false;
		// Only non-target matches count as already existing here, so placing an element exactly
		// over a target still goes on to complete that target.
		bool alreadyExixst = FindIfEltAlreadyExist(_EB, SnapMgr.AcceptSnap.NoTarget);
		if(alreadyExixst){
			HighLightElt(_EB);
		}



		List<EltPoint> LPntTempPass0 = null;
		// Pass 0 is the element added directly by the caller; intersections and cargo lines
		// created from it recurse with higher pass numbers and skip animation setup and
		// finalisation.
		if(_pass == 0)//Initalize animation
		{
			LPntTempPass0 = InitAnimation(_EB);
		}
			
		if(_EB != null)
		{
			BElementAdded = AddToCargoLine(_EB, _pass);
			if(_DoTestTarget)
				BElementAdded = TestTargetOnNewElt(_EB) || BElementAdded;
				
			// AddPoint is tried first; AddElt_LL only runs when AddPoint returns false, which also
			// covers a point that already exists, letting it be tried again as a generic element.
			BElementAdded = AddPoint(_EB, _pass) || AddElt_LL(_EB) || BElementAdded;//If _EB is a point, this will add it to LElt			
			
			Intersection(_EB, _filtre, _pass);
			// Finalisation, the add event and collision recount only happen for a brand-new
			// top-level element, not for intersections or duplicates.
			if(_pass == 0 && BElementAdded && !alreadyExixst)//Finalyze animation
			{
				FinalizePass0(_EB, LPntTempPass0, _DoTestTarget);
				
				if (m_OnAddElement!=null) {
					m_OnAddElement();
				}
				if( _EB is EltShapeBase)
				{
					m_CCmgr.m_ComputeCollision++;
				}
			}
			
		}

		m_WithAnimation = TmpWithAnimation;
				
		
		//If we add something , we do this
		if(BElementAdded)
		{
			// The stored element is looked up again because the added instance may have been
			// merged into a cargo or matched an existing element in the same place.
			EltBase actElt=FindIfEltAlreadyExistAndGetElt( _EB);
			if (actElt!=null) {
				m_CCmgr.GenerateColorFromID( actElt);
			}

			CbMgr.m_Inst.m_ContextMgr.RefreshFiltre();
			
			InitShapeProperties();

			if(LvInst.m_Inst.m_HpMgr.m_HpState == HpMgr.HpMgrState.HpPlay)
				LvInst.m_Inst.m_HpMgr.m_Player.UpdateRuleDone();
		}
		
		return BElementAdded;
	}
	
	/**
	 * Is a cargo in the graph
	 */
	public bool CargotIsPresent(ELtCargoBase _cargo)
	{
		List<ELtCargoBase> LCargo = GetLCargo();
		
		for(int i = 0; i < LCargo.Count; ++i)
		{
			if(LCargo[i].IsSamePlace(_cargo))
				return true;
		}
				
		return false;
	}
	
	/**
	 * Notify that an element have be added to the grpah
	 */
	public void TestElementAddes()
	{
		if (m_OnAddElement!=null) {
			m_OnAddElement();
		}
	}
	
	
	//----------------------------------------
	//		TEST TARGET ON NEW ELT
	//----------------------------------------
	
	/**
	 * Search in all cargo an target, that is ttouch by the element.
	 * Set the target to complete and initialize the elt with especial params 
	 * 		dependings to the element type (ex, For Circle, give the point to the elt)
	 */
	public bool TestTargetOnNewElt(EltBase _Elt)
	{
		bool BTargetCompleted = false;
		
		//For every elt
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i].GetType().IsSubclassOf(typeof(ELtCargoBase)))
			{
				if(((ELtCargoBase)m_LElt[i]).TestTargetOnNewElt(_Elt))
				{
					//nothing because the target is already completed for the cargo
					BTargetCompleted = true;
					// Stops at the first cargo that completes a target, so later cargoes and plain
					// targets are not tested for this element.
					break;
				}
			}	
			else if(m_LElt[i].IsTarget() && m_LElt[i].IsSamePlace(_Elt))
			{
				// Only circle targets switch to TargetComplete here and copy the first point on
				// the circle; other matched targets are only reported as reached.
				if(m_LElt[i] is EltCircle)
				{
					m_LElt[i].SetState(EltBase.State.TargetComplete,true);

					EltCircle tmp = (EltCircle)m_LElt[i];
					// This assumes a target circle in the same place is only matched by an
					// EltCircle; another element type here would fail the cast.
					tmp.m_FirstPntOnCircle = ((EltCircle)_Elt).m_FirstPntOnCircle;
				}
				BTargetCompleted = true;
			}				
		}

		return BTargetCompleted;
	}
	
	/**
	 * Find the element if it already exist and return the element
	 */
	public bool FindIfEltAlreadyExist(EltBase _Elt, SnapMgr.AcceptSnap _AcceptedState = SnapMgr.AcceptSnap.All)
	{
		List<EltBase> LEltBase = GetFullElements();
		for(int i =0; i <LEltBase.Count; ++i)
		{
			if(LEltBase[i].GetType() == _Elt.GetType())
			{
				// With NoTarget, target elements are ignored as matches so new elements may
				// overlap them.
				if(_AcceptedState == SnapMgr.AcceptSnap.All || !LEltBase[i].IsTarget())
				{
					if(_Elt.IsSamePlace(LEltBase[i]))
					{
						return true;
					}
				}
			}
			
			//EltFromCargo
			if(LEltBase[i].GetType().IsSubclassOf(typeof(ELtCargoBase)))
			{
				if(((ELtCargoBase)LEltBase[i]).FindIfEltAlreadyExist(_Elt, _AcceptedState))
					return true;
			}
		}
		
		return false;
	}
	
	public EltBase FindIfEltAlreadyExistAndGetElt(EltBase _Elt, bool _SameType=true)
	{
		List<EltBase> LEltBase = GetFullElements();
		for(int i =0; i <LEltBase.Count; ++i)
		{
			if(!_SameType || LEltBase[i].GetType() == _Elt.GetType())
			{
				if(_Elt.IsSamePlace(LEltBase[i]))
				{
					return LEltBase[i];
				}
			}
		}

		return null;
	}

	public EltBase FindIfEltAlreadyExistAndGetEltNoLine(EltBase _Elt, bool _SameType=true)
	{
		List<EltBase> LEltBase = GetFullElements(false);
		for(int i =0; i <LEltBase.Count; ++i)
		{
			if(!_SameType || LEltBase[i].GetType() == _Elt.GetType())
			{
				if(_Elt.IsSamePlace(LEltBase[i]))
				{
					return LEltBase[i];
				}
			}
		}
		
		return null;
	}
	
	public List<EltLineBase> FindIfEltLineAlreadyExistAndGetEltLine(EltLineBase _Elt)
	{
		List<ELtCargoBase> LCargo = GetLCargo();
		List<EltLineBase> lSubElt = new List<EltLineBase>();


		for(int i = 0; i < LCargo.Count; ++i)
		{
			// Every cargo is cast to EltCargoLine, so this assumes cargo lines are the only cargo
			// type present.
			if(((EltCargoLine)LCargo[i]).EltOwnToMe(_Elt))
			{
				lSubElt.AddRange(((EltCargoLine)LCargo[i]).GetLSubSegFromSeg(_Elt));
				// Only the first cargo owning the line is used.
				break;
			}
		}

		// Returns null rather than an empty list when nothing matches.
		return lSubElt.Count > 0 ? lSubElt : null;
	}
	
	
	//----------------------------------------
	//		get 
	//----------------------------------------
	/**
	 * Search the nearest point from _P1
	 */
	public bool FindNearestPnt(ref Vector2 _PDst, Vector2 _P1, ref float DistMin)
	{
		bool BFound=false;
		float dist;
		for(int i= 0; i < m_LElt.Count; ++i)
		{
			EltBase EB = m_LElt[i];
			if( EB is EltPoint ){ // HP: was using .GetType() == typeof(EltPoint), leading to not selecting child points, because type is not matching EltPoint

			  EltPoint ptmp = (EltPoint)EB;
			  dist=Vector2.Distance(ptmp.m_Pos, _P1);
			  // Uses <=, so among equally distant points the last one in the list wins; DistMin is
			  // both the search radius in and the found distance out.
			  if(dist <= DistMin){
			    _PDst = ptmp.m_Pos; DistMin = dist;
			    BFound=true;
			  }
			   
			}
		}
	  return BFound;
	}
	
	/**
	 * Get a pointer to a point by ID
	 */
	public EltPoint GetPointByID(string _Id)
	{
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i] is EltPoint && m_LElt[i].m_ID == _Id)
			{
				return (EltPoint)m_LElt[i];
			}
		}
		
		return null;
	}

	/**
	 * Get a elt by ID
	 */
	public EltBase GetEltByID(string _ID)
	{
		List<EltBase> LBase = GetFullElements();
		for(int i = 0; i < LBase.Count; ++i)
		{
			if(LBase[i].m_ID == _ID)
				return LBase[i];
		}

		return null;
	}
	/**
	 * Get point that touch an EltBase region
	 */
	public List<EltPoint> GetLPntOnElt(EltBase _elt)
	{
		if(_elt != null)
		{
			List<EltPoint> LPnt = GetLPoint();
			for(int i = 0; i < LPnt.Count; ++i)
			{
				// Null entries are kept in the result rather than removed.
				if(LPnt[i] != null && !_elt.DoTouch(LPnt[i].m_Pos, 1f))
				{
					LPnt.RemoveAt(i);
					--i;
				}
			}
			return LPnt;
		}	
		
		return null;	
	}

	/**
	 * Copy all element of this graph ot another graph. This functions
	 * add element to the graph so be sure the graph you want to add elt is in a proper state
	 */
	public void CopyEltToGraph(EltGraphMgr _graphMgr)
	{
		bool savedAnimation = _graphMgr.m_WithAnimation;
		// Animation is turned off on the target graph for the copy and restored afterwards;
		// cargoes are skipped because AddElt rebuilds them from the lines.
		_graphMgr.m_WithAnimation = false;
		List<EltBase> LElt = new List<EltBase>(GetFullElements());
		
		for(int i = 0; i < LElt.Count; ++i)
		{

			if(!LElt[i].GetType().IsSubclassOf(typeof(ELtCargoBase)))
				_graphMgr.AddElt(LElt[i], 0, null, true, false);
		}
		
		_graphMgr.m_WithAnimation = savedAnimation;
	}
	
	//-------------------------------------------
	//			BASIC FUNCTIONS
	//-------------------------------------------
	/**
	 * Reset all element of the graph
	 */
	public void Reset()
	{
		m_EltLengthMgr.Reset();
		m_LElt.Clear();

		EltCharacterMgr.Inst.Reset();
		m_IDCount = 0;
	}
	
	/**
	 * Get the global count of elt containe in m_LElt and m_LEltLength
	 */
	public int GetEltCount()
	{
		int N = m_LElt.Count;
		N += m_EltLengthMgr.m_LEltLength.Count;

		return N;
	}
	
	/**
	 * Get a simple elt just bu passing an index
	 */
	public EltBase GetElt(int _which)
	{
		if(_which < 0)
			return null;
		
		int end = 0;
		end = m_LElt.Count;
		// Indices first cover m_LElt, then the length list; e.g. with 4 elements and 2 lengths,
		// index 5 returns the second length and 6 returns null. Macarons are not indexed.
		if(_which < end)
		{
			return m_LElt[_which];
		}
		
		int oldCount = end; 
		end = end + m_EltLengthMgr.m_LEltLength.Count;
		if(_which < end)
		{
			return (EltBase)m_EltLengthMgr.m_LEltLength[_which - oldCount];
		}
		
		oldCount = end;

		return null;
	}

	/**
	 * Get the list of all subelt that cargo line contain
	 */
	public List<EltBase> GetLSubEltFromCargo()
	{
		List<EltBase> LElt = new List<EltBase>();
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i].GetType().IsSubclassOf(typeof(ELtCargoBase)))
			{
				((ELtCargoBase)m_LElt[i]).AddToListExistingSubElt(ref LElt);
			}
		}

		return LElt;
	}


	/**
	 * Functions that find and return a specific type of Elt from all elt of a level
	 */
	public List<ELtCargoBase> GetLCargo()
	{
		List<ELtCargoBase> _LCargo = new List<ELtCargoBase>();;

		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i].GetType().IsSubclassOf(typeof(ELtCargoBase)))
			{
				_LCargo.Add((ELtCargoBase)m_LElt[i]);
			}
		}
		
		return _LCargo;
	}
	public List<EltPoint> GetLPoint()
	{
		List<EltPoint> _LPnt = new List<EltPoint>();
		
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i].GetType() == typeof(EltPoint))
			{
				_LPnt.Add((EltPoint)m_LElt[i]);
			}
		}
		
		return _LPnt;
	}

	/**
	 * Functions to be optimised that return a search Circle element
	 */
	public EltCircle GetLCircle(Vector2 _center, float _radius)
	{
		List<EltCircle> LCircle = GetLCircle();
		for(int i = 0; i < LCircle.Count; ++i)
		{
			if(EqualUtil.AreSamePoint(LCircle[i].m_Center, _center, 0.001f) && EqualUtil.AreSameLength(LCircle[i].m_Radius, _radius, 0.001f))
				return LCircle[i];
		}

		return null; 
	}

	/**
	 * Functions to be optimised that return all search Circle element
	 */
	public List<EltCircle> GetLCircle()
	{
		List<EltCircle> _LCircle = new List<EltCircle>();
		
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i].GetType() == typeof(EltCircle))
			{
				_LCircle.Add((EltCircle)m_LElt[i]);
			}
		}
		
		return _LCircle;
	}
	
	/**
	 * Functions to be optimised that return the search Angle element
	 */
	public List<EltAngleBase> GetLAngle()
	{
		List<EltAngleBase> LAngle = new List<EltAngleBase>();
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i] is EltAngleBase){
				LAngle.Add((EltAngleBase)m_LElt[i]);
			}
		}
		return LAngle;
	}

	/**
	 * Functions to be optimised that return the number of angles
	 */ 
	public int GetNbAngle()
	{
		int cnt = 0;
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i] is EltAngleBase){
				cnt ++;
			}
		}
		return cnt;
	}

	/**
	 * Functions to be optimised that return a search Angle element
	 */
	public EltAngleBase GetAngle(Vector2 Pt, Vector2 PtBefore, Vector2 PtAfter)
	{
		List<EltAngleBase> LAngle = GetLAngle();
		Vector2 v1 = PtBefore - Pt;
		Vector2 v2 = PtAfter - Pt;

		for(int i = 0; i < LAngle.Count; ++i)
		{
			if(EqualUtil.AreSamePoint(LAngle[i].m_Pnt, Pt, 0.001f) 
					&& (EqualUtil.AreSameDirection(LAngle[i].m_Seg1, v1, 0.001f) || EqualUtil.AreSameDirection(LAngle[i].m_Seg1, v2, 0.001f))
					&& (EqualUtil.AreSameDirection(LAngle[i].m_Seg2, v1, 0.001f) || EqualUtil.AreSameDirection(LAngle[i].m_Seg2, v2, 0.001f)))
				return LAngle[i];
		}
		return null; 
	}
	
	/**
	 * Functions to be optimised that return the equilateral and the isosceles Triangle
	 */
	public List<EltShapeTriBase> GetLTriangle()
	{
		List<EltShapeTriBase> LAngle = new List<EltShapeTriBase>();
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i] is EltShapeTriBase){
				LAngle.Add((EltShapeTriBase)m_LElt[i]);
			}
		}
		return LAngle;
	}
	
	/**
	 * Return the list of all segment includes LEltLength but that the segment found in all cargo
	 * not exist in the returned list
	 */
	public List<EltLineSegment> GetLLineSegment()
	{
		List<EltLineSegment> LSeg = new List<EltLineSegment>();
		List<EltBase> L = new List<EltBase>();
		L.AddRange(m_LElt);
		L.AddRange(GetLSubEltFromCargo());
		
		for(int i = 0; i < L.Count; ++i)
		{
			if(L[i] is EltLineSegment)
			{
				LSeg.Add((EltLineSegment)L[i]);
			}
		}
		
		return LSeg;
	}
	
	/**
	 * This function is use by the Filtre (Context Callback of the level 5).
	 * I tried to optimize this function (03/29/12:17analysis) but this is expencive and unefficent compare to the gain I got.
	 * I will not improve the perf of this function. Also the detection of point by the filtre is not working because the filtre doesn't draw anything.
	 */
	public List<EltPoint> GetTriLPoint(SnapMgr.AcceptSnap _snap = SnapMgr.AcceptSnap.All)
	{
		List<EltPoint> LPnt = new List<EltPoint>();
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i].GetType() == typeof(EltPoint))
			{
				if(_snap == SnapMgr.AcceptSnap.All || !m_LElt[i].IsTarget())
				{
					EltPoint pnt = (EltPoint)m_LElt[i];
					
					int indexToInsertBefore = -1;
					for(int j = 0; j < LPnt.Count; ++j)
					{
						// Keeps the list sorted by x, then y; an equal point is inserted before
						// its match.
						if(pnt.m_Pos.x < LPnt[j].m_Pos.x ||
						   (pnt.m_Pos.x == LPnt[j].m_Pos.x && pnt.m_Pos.y < LPnt[j].m_Pos.y) ||
						   (pnt.m_Pos.x == LPnt[j].m_Pos.x && pnt.m_Pos.y == LPnt[j].m_Pos.y))
						{
							indexToInsertBefore = j;
							break;	
						}
					}
					if(indexToInsertBefore == -1)
					{
						LPnt.Add(pnt);
					}
					else
					{
						LPnt.Insert(indexToInsertBefore, pnt);
					}
				}
			}
		}
		
		return LPnt;
	}
	
	/**
	 * Retrieve from the data an existing elt from the param
	 * I tried to optimize this function (03/29/12:17analysis) but this is expencive and unefficent compare to the gain I got.
	 * I will not improve the perf of this function. Also the detection of point by the filtre is not working because the filtre doesn't draw anything.
	 */
	public List<EltBase> GetLEltFromType(params System.String[] _LType)
	{
		return LvInst.m_Inst.m_SnapMgr.GetSnapLEltP(Vector2.zero, Mathf.Infinity, SnapMgr.AcceptSnap.All, _LType);
	}
	/**
	 * Retrieve from the data an existing elt from the param
	 * I tried to optimized this function (03/29/12:17analysis) but this is expencive and unefficent compare to the gain I got.
	 * I will not improve the perf of this function. Also the detection of point by the filtre is not working because the filtre doesn't draw anything.
	 */
	public List<T> GetLEltFromType<T>()
	{
		List<EltBase> LElt = GetFullElements();
		List<T> lResult = new List<T>();
		for(int i = 0; i < LElt.Count; ++i)
		{
			if(LElt[i] is T)
			{
				lResult.Add(Encode<T>(LElt[i]));
			}
		}
		return lResult;
	}
	
	private T Encode<T>(object _obj)
	{
		if(_obj is T)
		{
			return (T)_obj;
		}

		throw new System.Exception("Obj is not : " + typeof(T).ToString ());
	}
	/**
	 * Print the whole graph in the debug console
	 */
	public void DebugInfo(){
		List<ELtCargoBase> LCargo = GetLCargo();
		for(int i = 0; i < LCargo.Count; ++i){
			Debug.Log(LCargo[i].ToString());
		}
	}
	//-------------------- START AFFINE ALGORITHME -------------------
	/**
	 * Return the EltPoint at a specific position if exist
	 */
	public EltPoint GetPoint(Vector2 _pos)
	{
		Vector2 realPos = AffinePnt(_pos);
		for (int i = 0; i < m_LElt.Count; ++i) 
		{
			if(m_LElt[i].GetType() == typeof(EltPoint)){
				EltPoint _Pnt = m_LElt [i] as EltPoint;

				// Exact float comparison, so the position is first snapped to an existing point
				// within 0.1 units by AffinePnt.
				if (_Pnt.m_Pos == realPos) {
					return _Pnt;
				}
			}
		}
		return null;
	}

	/**
	 * The elt will be draw over all
	 */ 
	public void DrawOnTop(EltBase _elt)
	{
		// Drawing follows list order, so moving the element to the end draws it last, on top.
		m_LElt.Remove(_elt);
		m_LElt.Add(_elt);
	}

	/**
	 * Remove an elt of the graph
	 */
	public bool RemoveElt(EltBase _elt, bool _resetAllSkin = true)
	{
		// Skin, character and shape actions are released before the type is known, so lengths and
		// macarons go through this cleanup too.
		if(_elt.m_SkinBase != null)
		{
			_elt.m_SkinBase.Kill();
		}

		if(_elt.GetCharacter() != null)
		{
			EltCharacterMgr.Inst.RemoveCharacter(_elt.GetCharacter());
		}
		
		if(_elt is EltShapeBase)
		{
			RemoveShapeActProper((EltShapeBase)_elt);
		}


		
		if(_elt is EltLength)
		{
			m_EltLengthMgr.RemoveElement((EltLength)_elt);
			return true;
		}
		
		if(_elt is EltMacaron)
		{
			return m_EltMacMgr.RemoveElt((EltMacaron)_elt);
		}
		
		bool BFound = false;
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i].GetType().IsSubclassOf(typeof(ELtCargoBase)))
			{
				if(((ELtCargoBase)m_LElt[i]).RemoveElt(_elt))
					BFound = true;
			}
		}

		// Every top-level element in the same place is removed, not only the same instance.
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i].IsSamePlace(_elt))
			{
				m_LElt.RemoveAt(i);
				BFound = true;
				--i;
			}
		}

		if(BFound)
		{
			_elt.DestroySkin();
		}

		if(BFound && _resetAllSkin)
		{
			ResetEltMesh();			
		}
		

			
		return BFound;
	}

	/**
	 * Return The full element list
	 */
	static List<EltBase> static_lElt = new List<EltBase>();
	/// <summary>
	/// Returns a single shared static list that is cleared and refilled on every call, so a caller
	/// that keeps the result sees it change on the next call from any instance; copy it before
	/// calling anything that may call this again.
	/// </summary>
	public List<EltBase> GetFullElements(bool _subCargoElt=true)
	{
		static_lElt.Clear();

		//this is an optimization to avoid unecessary allocation
		int len = m_LElt.Count + m_EltLengthMgr.m_LEltLength.Count + m_EltMacMgr.m_LMac.Count;
		// Capacity is only reassigned when it differs from the needed size by more than 5, so
		// small changes in element count reuse the existing buffer instead of reallocating.
		if(Mathf.Abs(static_lElt.Capacity - len) > 5)//allocate size only if necessary
			static_lElt.Capacity = len;

		static_lElt.AddRange(m_LElt);
		
		if(_subCargoElt)
			static_lElt.AddRange(GetLSubEltFromCargo());

		for(int i = 0; i < m_EltLengthMgr.m_LEltLength.Count; ++i)
			static_lElt.Add((EltBase)m_EltLengthMgr.m_LEltLength[i]);

		for(int i = 0; i < m_EltMacMgr.m_LMac.Count; ++i)
			static_lElt.Add((EltBase)m_EltMacMgr.m_LMac[i]);

		return static_lElt;
	}

	/**
	 * Return only element that are top in the graph
	 */
	public List<EltBase> GetTopElements()
	{
		List<EltBase> result = new List<EltBase>();

		result.AddRange(m_LElt);
		for(int i = 0; i < m_EltLengthMgr.m_LEltLength.Count; ++i)
			result.Add((EltBase)m_EltLengthMgr.m_LEltLength[i]);
		
		for(int i = 0; i < m_EltMacMgr.m_LMac.Count; ++i)
			result.Add((EltBase)m_EltMacMgr.m_LMac[i]);

		return result;
	}

	/**
	 * Return all elt without the subelt
	 */
	public List<EltBase> GetAllElementsNoCargo()
	{
		// Because GetFullElements returns the shared static list, removing cargoes here edits that
		// same list, and the returned value is overwritten by the next GetFullElements call.
		List<EltBase> LElt = GetFullElements(true);
		
		for(int i = 0; i < LElt.Count; ++i)
		{
			if(LElt[i] is ELtCargoBase)
			{
				LElt.RemoveAt(i);
				--i;
			}
		}

		return LElt;
	}

	/**
	 * Helper function, count the group of all elt
	 * If key of the dictionnary does not exist, mean group is not used
	 */
	private Dictionary<int, int> CountGroupOccurence()
	{
		List<EltBase> LElt = GetAllElementsNoCargo();
		Dictionary<int, int> dico = new Dictionary<int, int>();
		
		for(int i = 0; i < LElt.Count; ++i)
		{
			EltBase elt = LElt[i];
			
			if(dico.ContainsKey(elt.m_GroupID))
			{
				dico[elt.m_GroupID] ++;
			}
			else
			{
				// The first occurrence of a group stores 0, not 1, so a stored value is the count
				// minus one; only key presence matters to GetAvailableGroup.
				dico[elt.m_GroupID] = 0;
			}
		}

		return dico;
	}
	
	
	/**
	 * Return a group id that is free depending on already used group id
	 */
	public int GetAvailableGroup()
	{
		Dictionary<int, int> dico = CountGroupOccurence();
		
		int groupCountInRow = 10;
		int randomRow = UnityEngine.Random.Range(0, groupCountInRow);
		// Integer division: with m_MaxGroup at 32 and 10 groups per row this gives 3 rows, so only
		// groups 0 to 29 are ever handed out.
		int groupCountMax = m_MaxGroup / groupCountInRow;
		for(int groupRow = 0; groupRow < groupCountMax; ++groupRow)
		{
			//search if first occurence of group exist, if not return the group
			for(int groupToTest = 0; groupToTest < groupCountInRow; ++groupToTest)
			{
				// The search starts at a random column within each row and wraps around, e.g.
				// randomRow 7 in row 1 tests 17, 18, 19, 10, 11 and so on, spreading new groups
				// across the row.
				int group = ((randomRow + groupToTest) % groupCountInRow) + groupRow * groupCountInRow;
				//verif if group is contain in the dico
				if(!dico.ContainsKey(group))
				{
					return group; 
				}
			}
		}
		Debug.Log("No more Available Groups!!!!");
		// Returns -1 when every group in the searched rows is already used.
		return -1;
	}
	
	
	
	
	/**
	 * Hard reset all eltmesh in order to force drawing in proper way
	 */
	public void ResetEltMesh()
	{
		List<EltBase> LElt = new List<EltBase>();
		LElt = GetFullElements();
		ShapeMgr.Inst.ClearAll();
		for(int i = 0; i < LElt.Count; ++i)
		{
			// The time stamp is refreshed so skins rebuilt here are treated as current.
			LElt[i].m_TimeStamp = Time.time;//HPneeds this because elts in level creator are redrawn all the time (from time to time). In HP, they are stacking until some ram is overabused and the game is killed by Android
			LElt[i].m_DrawElt = true;
			if(!(LElt[i] is EltPoint))
				LElt[i].ResetSkin();
		}
	}

	
	


	/**
	 * In this pass, we add all pointb to all cargoes.
	 * If an point istouch by an elemt of not present in the cargo when deserialisation
	 * the customaz element will not notify the point about it.
	 * 
	 * In order to resolve this, two deserialisation steps are used in order to add all point to 
	 * all cargo(A pass) and then tell all customz elements that is possible that a point
	 * of the cargo is he destination
	 */ 
	public void DeserializeSecondPass()
	{
		//PASS A
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i] is EltPoint)
			{
				for(int c = 0; c < m_LElt.Count; ++c)
				{
					if(m_LElt[c] is ELtCargoBase)
					{
						((ELtCargoBase)m_LElt[c]).AddElt(m_LElt[i]);
					}
				}
			}
		}

		//PASS B
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			if(m_LElt[i] is ELtCargoBase)
			{
				((ELtCargoBase)m_LElt[i]).DeserializeSecondPass(this);
			}
		}
	}
	
	//-------------------- END DESERIALISE --------------------
	//-------------------- START AFFINE ALGORITHME -------------------

	/**
	 * Find the cargo where the element is contain
	 */
	public ELtCargoBase GetCargoFromElt(EltBase _elt)
	{
		List<ELtCargoBase> LCargo = GetLCargo();
		for(int i = 0; i < LCargo.Count; ++i)
		{
			if(LCargo[i].ContainElt(_elt))
			{
				return LCargo[i];
			}
		}
		
		return null;
	}

	/**
	 * Get the line that contain a _pnt from the point position
	 */
	public void GetCargoLineFromPnt(EltPoint _pnt, ref List<EltCargoLine> _lCargo)
	{
		if(_lCargo == null)
			_lCargo = new List<EltCargoLine>();
		
		List<ELtCargoBase> LCargo = GetLCargo();
		for(int i = 0; i < LCargo.Count; ++i)
		{
			if((LCargo[i] is EltCargoLine) && LCargo[i].ContainElt(_pnt))
			{
				_lCargo.Add((EltCargoLine)LCargo[i]);
			}
		}
	}

	/**
	 * Generate all neighborood in a dictionnary according to the meshes
	 * A mesh is build with three(3) or more points, and the neighborhood is constitent by next point
	 */ 
	public void GenerateVoisin(ref Dictionary<string, List<string>> _Result, List<Vector2> _lPnFiltre = null)
	{
		
		List<EltPoint> LPnt = GetLPoint();

		if(_lPnFiltre != null && _lPnFiltre.Count > 0)
		{
			for(int i = 0; i < LPnt.Count; ++i)
			{
				if(!FiltreContainPnt(_lPnFiltre, LPnt[i]))
				{
					LPnt.RemoveAt(i);
					i--;
				}
			}
		}

		for(int i = 0; i < LPnt.Count; ++i)
		{
			GenerateVoisin(LPnt[i], ref _Result, _lPnFiltre);
		}
	}
	public void GenerateVoisin(EltPoint _pnt, ref Dictionary<string, List<string>> _Result, List<Vector2> _lPnFiltre = null)
	{
		if(!_Result.ContainsKey(_pnt.m_ID))
		{
			_Result.Add(_pnt.m_ID, new List<string>());
		}
		
		List<EltCargoLine> LCargo= new List<EltCargoLine>();
		GetCargoLineFromPnt(_pnt, ref LCargo);
		EltLineSegment tempSeg = new EltLineSegment();
		for(int j = 0; j < LCargo.Count; ++j)
		{
			for(int k = 0; k < LCargo[j].GetNbPoint(); ++k)
			{
				tempSeg.m_P1 = _pnt.m_Pos;
				EltPoint pnt = LCargo[j].GetPoint(k);
				if(FiltreContainPnt(_lPnFiltre, pnt) && pnt.m_ID != _pnt.m_ID)
				{
					tempSeg.m_P2 = pnt.m_Pos;
					
					if(LCargo[j].ContainElt(tempSeg))
					{
						// The neighbour's ID is looked up by exact position through GetPoint,
						// which returns null when no point sits there.
						if(!_Result[_pnt.m_ID].Contains(GetPoint(pnt.m_Pos).m_ID))
						{
							_Result[_pnt.m_ID].Add(GetPoint(pnt.m_Pos).m_ID);
							
							// The reverse link is only added if the neighbour already has an
							// entry; later points get theirs when they are processed.
							if(_Result.ContainsKey(pnt.m_ID))
							{
								if(!_Result[pnt.m_ID].Contains(_pnt.m_ID))
								{
									_Result[pnt.m_ID].Add(_pnt.m_ID);
								}
							}
						}
					}
				}
			}
		}
		
		
	}
	
	/**
	 * Is eltPoint in the list
	 */
	private bool FiltreContainPnt(List<Vector2> _lPnFiltre, EltPoint _pnt)
	{
		// A null filter accepts every point, while an empty filter accepts none.
		if(_lPnFiltre == null)
			return true;
		
		for(int i = 0; i < _lPnFiltre.Count; ++i)
		{
			if(_lPnFiltre[i].x == _pnt.m_Pos.x && _lPnFiltre[i].y == _pnt.m_Pos.y)
			{
				return true;
			}
		}
		return false;
	}

	/**
	 * Return a cargoline from a pointposition and his direction
	 */
	public EltCargoLine GetCargoLineFromPntDirection(Vector2 _pos, Vector2 _dir)
	{
		// A probe line 10 times the direction from the position finds the cargo line carrying it.
		EltLine line = new EltLine(_pos, _pos + _dir * 10f, EltBase.State.Constructed);
		List<EltCargoLine> LCargo = new List<EltCargoLine>();
		LCargo = this.GetLEltFromType<EltCargoLine>();
		for(int i = 0; i < LCargo.Count; ++i)
		{
			if(LCargo[i].EltOwnToMe(line))
			{
				return LCargo[i];
			}
		}
		
		return null;
	}
	
	/**
	 * Return a subsegment from a pointposition and his direction
	 */
	public EltLineBase GetSubSegFromPntDir(Vector2 _pos, Vector2 _dir, float _epsilon = -1f)
	{
		Vector2 tmpPos = AffinePnt(_pos);
		EltCargoLine cargo = GetCargoLineFromPntDirection(tmpPos, _dir);
		if(cargo != null)
		{
			List<EltBase> LElt = cargo.GetLEltFromPos(tmpPos, 10F, SnapMgr.AcceptSnap.NoTarget, null);
			for(int i = 0; i < LElt.Count; ++i)
			{
				if(LElt[i] is EltLineBase)
				{
					EltLineBase lineBase = (EltLineBase)LElt[i];
					Vector2 dir = lineBase.GetDirection(_pos);
					// -1 means no epsilon given and is replaced by 0.001.
					if(_epsilon == -1f)
						_epsilon = 0.001f;
					
					if(dir != Vector2.zero && EqualUtil.AreSameDirection(dir, _dir, _epsilon))
					{
						return lineBase;
					}
				}
			}
		}	
		return null;
	}
	
	
	/**
	 * ALGO
	 * Recherche si l'angle a un angle opposé
	 */
	public bool OppositeAngle(EltAngleBase _angle)
	{
		Vector2 tmpPnt = AffinePnt(_angle.m_Pnt);
		
		EltPoint pnt = GetPoint(tmpPnt);
		if(pnt != null)
		{
			EltCargoLine cargo0 = GetCargoLineFromPntDirection(tmpPnt, _angle.m_Seg1);
			EltCargoLine cargo1 = GetCargoLineFromPntDirection(tmpPnt, _angle.m_Seg2);
			
			
			
			// An opposite angle exists only if both lines continue on both sides of the vertex, so
			// all four sub-segments must be found.
			if(cargo0 != null && cargo1 != null && cargo0.GetSubSegFromPntDir(tmpPnt, _angle.m_Seg1) != null && cargo1.GetSubSegFromPntDir(tmpPnt, _angle.m_Seg2) != null
				&& cargo0.GetSubSegFromPntDir(tmpPnt, _angle.m_Seg1 * -1f) != null && cargo1.GetSubSegFromPntDir(tmpPnt, _angle.m_Seg2 * -1f) != null)
			{
				return true;
			}
		}
		return false;
	}
	
	
	/**
	 * Return an affine pnt in order to use the A.I after
	 */
	public Vector2 AffinePnt(Vector2 _pos)
	{
		
		List<EltPoint> LPnt = GetLPoint();
		
		// Only points nearer than 3000 are considered; the nearest is used only if under 0.1 units
		// away, otherwise the input is returned unchanged.
		float distMin = 3000f;
		Vector2 pntAffine = Vector2.zero;
		for(int i = 0; i < LPnt.Count; ++i)
		{
			if(Vector2.Distance(LPnt[i].m_Pos, _pos) < distMin)
			{
				pntAffine = LPnt[i].m_Pos;
				distMin = Vector2.Distance(LPnt[i].m_Pos, _pos);
			}
		}
		
		if(distMin < 0.1f)
		{
			return pntAffine;
		}
		
		return _pos;
		
	}
	//---------------------- END AFFINE ALGORITHME ---------------------
	//---------------------- START CARGO ALGORITHME ---------------------
	/**
	 * Return the list of point of a cargo
	 */
	public List<EltPoint> GetLPointFromCargo(EltCargoLine _cargo)
	{
		return _cargo.GetLPoint();
	}
	
	/**
	 * Return all common point of all cargoes
	 */
	public List<EltPoint> GetLPointFromCargo(params EltCargoLine[] _cargo)
	{
		List<EltPoint> LPnt = new List<EltPoint>();
		if(_cargo != null && _cargo.Length > 0)
		{
			LPnt.AddRange(_cargo[0].GetLPoint());			
			
			for(int i = 0; i < LPnt.Count; ++i)
			{
				//Assume that the point is in all cargo, if not remove it
				bool BRemove = true;
				for(int j = 1; j < _cargo.Length; ++j)
				{
					// BRemove ends true only if every other cargo contains the point, so the list
					// keeps only points shared by all cargoes.
					if(!_cargo[j].ContainPnt(LPnt[i].m_Pos))
					{
						BRemove = false;
					}
				}
				
				//if point is not on all cargo, remove it
				if(!BRemove)
				{
					LPnt.RemoveAt(i);
					--i;
				}
			}
		}

		return LPnt;
	}

	/**
	 * Return all point of all segment
	 */
	public List<EltPoint> GetPntFromEltLineSeg(params EltLineSegment[] _lseg)
	{
		List<string> LPntId = new List<string>();
		List<EltPoint> LPnTReturned = new List<EltPoint>();
		
		for(int i = 0; i < _lseg.Length; ++i)
		{
			EltPoint pnt = GetPoint(_lseg[i].m_P1);//startPoint
			if(pnt != null && !LPntId.Contains(pnt.m_ID))
			{
				LPntId.Add(pnt.m_ID);
				LPnTReturned.Add(pnt);
			}
				
			pnt = null;
			pnt = GetPoint(_lseg[i].m_P2);//endPoint
			if(pnt != null && !LPntId.Contains(pnt.m_ID))
			{
				LPntId.Add(pnt.m_ID);
				LPnTReturned.Add(pnt);
			}
				
		}
		
		return LPnTReturned;
	}
	
	//---------------------- END CARGO ALGORITHME ---------------------
	/**
	 * Set the layer of each element
	 */
	public void SetLEltLayer(int _layer, params System.Type[] _type)
	{
		List <EltBase> LElt = GetFullElements();
		
		for(var i = 0; i < LElt.Count; ++i)
		{
			if(_type.Contains<System.Type>(LElt[i].GetType()))
				LElt[i].m_SkinBase.SetEltMeshLayer(_layer);
		}		
	}

	/**
	 * Show elt of level 4
	 */
	public void ShowNightElt(bool _Show)
	{

		for(int i = 0; i < m_EltLengthMgr.m_LEltLength.Count; ++i)
		{
			EltLength length = m_EltLengthMgr.m_LEltLength[i];
			length.m_DrawElt = _Show;
		}
		
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			EltBase elt = m_LElt[i];
			if(!(elt is ELtCargoBase) && !(elt is EltCircle)  && !(elt is EltPoint) )//cargo elt are hide automaticly because in the world, it does not exist
			{
				elt.m_DrawElt = _Show;
			}
		}	
	}
	
	/**
	 * Change the alpha for all element of level 4
	 */
	public void SetNightEltAlpha(float _alpha)
	{
		for(int i = 0; i < m_EltLengthMgr.m_LEltLength.Count; ++i)
		{
			EltLength length = m_EltLengthMgr.m_LEltLength[i];
			length.m_SkinBase.SetColorA(_alpha);
		}
		
		for(int i = 0; i < m_LElt.Count; ++i)
		{
			EltBase elt = m_LElt[i];
			if(!(elt is ELtCargoBase) && !(elt is EltCircle)  && !(elt is EltPoint) )//cargo elt are hide automaticly because in the world, it does not exist
			{
				elt.m_SkinBase.SetColorA(_alpha);
			}
		}
	}

	/**
	 * Change the work mode of eltpoint for HP mode
	 * where pnt will be interactive in eltrinput mode (when player can draw)
	 */
	public void SetAllPntMinimizedValue(bool _value)
	{
		List<EltPoint> LPnt = GetLPoint();
		for(int i = 0; i < LPnt.Count; ++i)
		{
			LPnt[i].SetMinimized(_value);
		}
	}

	/**
	 * Return a list of segment radius that are segment and GO from the center to a circle extremit point
	 */ 
	public List<EltLineSegment> GetLSegRadiusFromCircle(EltCircle _circle)
	{
		List<EltLineSegment> lSeg = new List<EltLineSegment>();
		EltPoint pnt = GetPoint(_circle.m_Center);
		List<EltCargoLine> LCargo = new List<EltCargoLine>();
		if(pnt != null)
		{
			GetCargoLineFromPnt(pnt, ref LCargo);
			List<EltLineSegment> LTmpSeg = new List<EltLineSegment>();
			for(int i = 0; i < LCargo.Count; ++i)
			{
				LTmpSeg = LCargo[i].GetLSubExistingElt<EltLineSegment>();
				for(int j = 0; j < LTmpSeg.Count; ++j)
				{
					bool removeIt = true;
					
					//search seg that redo cercle
					if(removeIt && (LTmpSeg[j].m_P1 != _circle.m_Center && LTmpSeg[j].m_P2 != _circle.m_Center))
						removeIt = false; //this line must be a radius out from the center
					
					if(removeIt && Mathf.Abs(LTmpSeg[j].GetLength() - _circle.m_Radius) > 1f)
						removeIt = false; //radius must be radius of the circle
					
					if(!removeIt)
					{
						LTmpSeg.RemoveAt(j);
						--j;
					}
				}
				
				lSeg.AddRange(LTmpSeg);
			}
		}
		
		return lSeg;
	}
	
	/**
	 * Get the line cargo from the macaron
	 */
	public EltLine GetLineFromMacaron(EltMacaron _mac)
	{
		EltCargoLine cargo = GetCargoLineFromPntDirection(_mac.m_Pnt, _mac.m_Direction);
		if(cargo != null) 
		{
			return cargo.GetLineSupport();
		}
		
		return null;
	}
	
	/**
	 * Find and create a snake in order to retrieve the existing the EltlengthList else create one and add it to the returend list
	 */
	public void FindOneLength(Vector2 P0, Vector2 P1, ref List<EltLength> LFoundLength, ref List<EltLength> _LCreatedLength, EltBase.State _state = EltBase.State.Constructed)
	{
		EltLength tmpEltLength = m_EltLengthMgr.FindSegmentLength(P0, P1);
		if(tmpEltLength != null)//we found a length
		{
			LFoundLength.Add(tmpEltLength);
		}
		else//we didn't find a length
		{
			tmpEltLength = new EltLength(P0, P1, _state, false);
			_LCreatedLength.Add(tmpEltLength);
		}
	}
	
	/**
	 * Find and create a tube from the attached points of the shape
	 */
	public void FindAndCreateSnakesOnShape(EltShapeBase _shape, ref List<EltLength> LFoundLength, ref List<EltLength> _LCreatedLength, EltBase.State _state = EltBase.State.Constructed)
	{
		//Parcours the first shape
		for(int i = 0; i < _shape.m_LPnt.Count - 1; ++i)
		{
			FindOneLength(_shape.m_LPnt[i], _shape.m_LPnt[i + 1], ref LFoundLength, ref _LCreatedLength, _state);
		}
		// Closes the shape by pairing the first and last points; with one point this pairs it with
		// itself.
		FindOneLength(_shape.m_LPnt[0], _shape.m_LPnt[_shape.m_LPnt.Count - 1], ref LFoundLength, ref _LCreatedLength, _state);
	}
	
	/**
	 * Find if the given elt linesegment exist in the levelGraph
	 */
	public EltLineSegment EltLineSegmentExist(Vector2 _pnt1, Vector2 _pnt2)
	{
		List<EltLineSegment> LLineSegmentdata = GetLLineSegment();
		//search for the elt already exist
		for(int j = 0; j < LLineSegmentdata.Count; ++j)
		{
			if(LLineSegmentdata[j].IsSameSeg(_pnt1, _pnt2))
				return LLineSegmentdata[j];//STOP SEARCH
		}
		
		return null;
	}
	
	
	
	//HP ThunderProperty
	
	public void InitShapeProperties(){
		List<EltShapeBase> ls = GetLEltFromType<EltShapeBase>();
		for(int i = 0; i < ls.Count; ++i){
			// Each shape gets at most one thunder action, and only while some of its properties
			// are missing.
			if(!m_LShapeActProper.ContainsKey(ls[i]) && !ls[i].AllMyPropertiesArePresent()){
				ActionShapeThunder act = new ActionShapeThunder(ls[i]);
				LvInst.m_Inst.m_ActThunderMgr.Add(act);
				m_LShapeActProper.Add(ls[i], act);
			}
		}
	}
	
	public bool RemoveShapeActProper(EltShapeBase _shape){
		
		if(m_LShapeActProper.ContainsKey(_shape)){
			List<ActionShapeThunder> ls = LvInst.m_Inst.m_ActThunderMgr.GetLActFromType<ActionShapeThunder>();
			
			ActionBase act = m_LShapeActProper[_shape];
			
			//remove all thunder sound
			act.Abort();
			
			//remove from dico
			m_LShapeActProper.Remove(_shape);
			
			
			//abort shape thunder property that are explosed to the problem
			for(int i = 0; i < ls.Count; ++i){
				// Other thunder actions on a shape covering the same area are also aborted.
				if(EltFunc.IsSameArea(ls[i].m_Shape.m_LPnt, _shape.m_LPnt)){
					ls[i].Abort();
				}
			}
			return true;
		}
		return false;
	}
	
	private Dictionary<EltShapeBase, ActionBase> m_LShapeActProper = new Dictionary<EltShapeBase, ActionBase>();
	//---------------------------
	public void ClearLShapeProper(){
		m_LShapeActProper.Clear();
	}
}
