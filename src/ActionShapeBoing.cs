/*
 * Sends an OnTouched event to a shape's character once the character exists. The event is sent
 * only when both the character and the element are drawn. The action then keeps running while the
 * character's behavior stays in its touched state. If the character is missing at start, Update_LL
 * keeps polling for it and returns true meanwhile.
 */
using UnityEngine;

public class ActionShapeBoing : ActionBase {
	public bool m_DoAction;
	public EltShapeBase m_EltShape;
	private bool m_CharacterCreated;
	
	public ActionShapeBoing(EltShapeBase _eltshape) {
		m_EltShape = _eltshape;
		return;
	}

	override public void StartAction () {
		if (m_EltShape.GetCharacter() != null) {
			if (m_EltShape.m_DrawCharacter == true && m_EltShape.m_DrawElt == true)
				m_EltShape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnTouched));
			m_DoAction = true;
			m_CharacterCreated = true;
		}
	}
	
	override public bool Update_LL () {
		if (m_CharacterCreated == false) {
			if (m_EltShape.GetCharacter() != null) {
				if (m_EltShape.m_DrawCharacter == true && m_EltShape.m_DrawElt == true) {
					m_EltShape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnTouched));
				}
				m_DoAction = true;
				m_CharacterCreated = true;
			}
		} else {
			if (m_DoAction == false) {
				EndAction();
				return false;
			}
			CharBehavior_State state = m_EltShape.GetCharacter ().GetBehavior ().GetCurrentState();
			// m_DoAction tracks the touched state, so the update after the behavior leaves that
			// state ends the action.
			m_DoAction = (state is CharBehavior_StateTouched == true);
		}
		return true;
	}
	
	override public void EndAction() {
	}
}
