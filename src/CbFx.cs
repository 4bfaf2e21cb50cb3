/*
 * Plays the sound and flying-icon animations for combo goals, and updates goal progress when a
 * goal-complete icon lands. StartFx picks the goal texture with the element count clamped to 1–5.
 * For GoalComplete it runs Move2, a 0.3-second ease-in flight from the start rect to the end rect,
 * and queues after it a delegate that counts the goal and may spawn a HUD character. Every other
 * visual runs only Move1, a 0.7-second float toward smaller y, and only while the static Food flag
 * is true. The two shorter StartFx overloads funnel into the full one.
 */
using UnityEngine;
using System.Collections.Generic;

public class CbFx
{
	/// <summary>
	/// Gates every visual other than GoalComplete. It starts false, so those visuals play nothing.
	/// </summary>
	public static bool Food = false;

	public enum Visu {ShowGoal, GoalComplete, Star, FireWork}

	/// <summary>
	/// 0.3 + 0.2 = 0.5 seconds with the current durations.
	/// </summary>
	public static float GetMoveDuration() {return m_Move21Duration+m_Move22Duration;}

	public static void PlayFxSound(CbGoalMgr.CbType _Type)
	{
		// Fallback clip for any goal type other than Length, Angle or Parallel.
		string Sound = "Std/Sound/piece2";
	
		switch (_Type)
		{
		case CbGoalMgr.CbType.Length:			Sound = "Sounds/Gameplay/Click_LENGTH";		break;
		case CbGoalMgr.CbType.Angle:			Sound = "Sounds/Gameplay/Click_ANGLE";			break;
		case CbGoalMgr.CbType.Parallel:			Sound = "Sounds/Gameplay/Click_PARALLEL";		break;
		default:
			break;
		}
		GOMusicMgr.PlayClip2D(Sound);
	}

	static float m_Move1Duration = .7f;
	static float m_Move21Duration = .3f;
	static float m_Move22Duration = .2f;
	public static void StartFx(Rect _RectStart, Rect _RectEnd, Visu _V, Color _Col, CbGoalMgr.CbType _Type, int _NbElt, EltBase _Elt = null, float _Delay=0.0f)
	{
		// Counts outside 1–5 are clamped; for example, 7 uses the texture for 5.
		Texture2D txt = CbGoalMgr.GetTextureFromGoalType(_Type, Mathf.Clamp(_NbElt, 1, 5));

		if (_V == Visu.GoalComplete)
		{
			ActionSerie Act2 = Move2(_RectStart, _RectEnd, txt, _Delay);

			Texture2D Txt = Resources.Load("Images/degrade") as Texture2D;
		
			ActionShowTexture actDegrade = new ActionShowTexture(new Vector2(880, 610), Vector2.one, 1, 0, Txt, 1, false);
			actDegrade.m_DoAdaptToScreen = true;
			actDegrade.m_DoPosCenteredZoom = true;

			ActionSerie ActShowDegrad = new ActionSerie();
			ActionWait ActWait = new ActionWait(GetMoveDuration());
			ActionParallel ActPara = new ActionParallel();

			ActionSerie ActSfx = new ActionSerie();

			ActionWait ActWait21 = new ActionWait(m_Move21Duration);
			
			ActionDelegate ADel = new ActionDelegate();
			// Runs when the series reaches it, after the icon flight, so progress changes as the
			// icon lands.
			ADel.StartActionEvent += () => 
			{ 
				List<CbGoalMgr.CbGoal> LGoalFx = LvInst.m_Inst.m_CbMgr.m_GoalMgr.m_LCbGoal;
				// Every goal of the matching type is advanced, not just the first. A goal turns
				// Won only when its count equals m_Nb exactly, for example on the third hit of a
				// goal needing 3.
				for (int Cpt=0; Cpt<LGoalFx.Count; Cpt++)
				{
					if (LGoalFx[Cpt].m_CbDesc.m_Type == _Type)
					{
						LGoalFx[Cpt].m_CbDesc.m_CrtNb++;
						if (LGoalFx[Cpt].m_CbDesc.m_Nb == LGoalFx[Cpt].m_CbDesc.m_CrtNb)
							LGoalFx[Cpt].m_State = CbGoalMgr.GoalState.Won;
						
						// si on tombe la cible : generation d'un caractere
						if (_Elt!=null)
						{
							// Runs once per matching goal. A HUD character is created at the end
							// rect, set idle and centered there, and a failed add only logs a
							// warning.
							EltCharacterBase Ch = _Elt.CreateHUDCharacter(_RectEnd);
							Ch.GetBehavior().GoToState(CharBehavior.StateName.Idle);
							Ch.SetPosition(_RectEnd.center);
							
							if (EltCharacterMgr.Inst.AddCharacter(Ch)==false)
								Debug.LogWarning("couldn't add character...");
						}

					}
				}
				return; 
			};

			ActSfx.AddAction(ActWait21);
			// Appended to the series that Move2 already handed to the action manager, so it
			// follows the flight.
			Act2.AddAction(ADel);

			ActShowDegrad.AddAction(ActWait);

			ActPara.AddAction(ActShowDegrad);
			ActPara.AddAction(ActSfx);
			
			LvInst.m_Inst.m_ActMgr.Add(ActPara);
		}
		else
		if (Food)
		{
			Move1(_RectStart, txt, _Delay);
		}
	}

	public static void StartFx(Rect _Pos, Visu _V, Color _Col, CbGoalMgr.CbType _Type, int _NbElt, float _Delay=0.0f)
	{
		// Start and end are the same rect, and no element is passed, so no character is spawned.
		StartFx(_Pos, _Pos, _V, _Col, _Type, _NbElt, null, _Delay);
	}

	public static void StartFx(Rect _Pos, Visu _V, Color _Col, string _Text, int _NbElt)
	{
		// The goal type is resolved from the element name before delegating.
		CbGoalMgr.CbType Type = CbGoalMgr.CbTypeFromEltName(_Text);
		StartFx(_Pos, _V, _Col, Type, _NbElt, 0);
	}

	// click in to catch
	public static ActionSerie Move1(Rect _Pos, Texture2D txtGoal, float _Delay=0.0f)
	{
		ActionSerie ActSerie = new ActionSerie();

		// A wait is prepended only for a positive delay; zero or a negative value starts at once.
		if (_Delay>0.0f)
		{
			ActionWait ActWaitLaunch = new ActionWait(_Delay);
			ActSerie.AddAction(ActWaitLaunch);
		}

		Rect NewPos = _Pos;
		Rect NewDest = _Pos;
		// The icon keeps its size and moves 100 units toward smaller y.
		NewDest.y -= 100;
		ActionShowTexture ActSt1 = new ActionShowTexture(NewPos, NewDest, txtGoal, m_Move1Duration, Color.white );
		ActSerie.AddAction(ActSt1);

		// Already registered with the action manager. The returned series lets callers append
		// follow-up actions, as StartFx does.
		LvInst.m_Inst.m_ActMgr.Add(ActSerie);
	
		return ActSerie;
	}

	// drop in hand
	public static ActionSerie Move2(Rect _PosStart, Rect _PosEnd, Texture2D txtGoal, float _Delay=0.0f)
	{
		ActionSerie ActSerie = new ActionSerie();

		if (_Delay>0.0f)
		{
			ActionWait ActWaitLaunch = new ActionWait(_Delay);
			ActSerie.AddAction(ActWaitLaunch);
		}

		Rect NewDest = RectExtension.Rect(_PosStart.GetPosition(), _PosEnd.GetSize());
		NewDest.y -= 100;
		ActionShowTexture ActSt2 = new ActionShowTexture(_PosStart, _PosEnd, txtGoal, m_Move21Duration, Color.white );
		// Eases in over 0.3 seconds from the start rect to the end rect, size included.
		ActSt2.m_InterpolEq = InterpolateFct.Equations.QuadEaseIn;
		ActSerie.AddAction(ActSt2);

		LvInst.m_Inst.m_ActMgr.Add(ActSerie);

		return ActSerie;
	}
}
