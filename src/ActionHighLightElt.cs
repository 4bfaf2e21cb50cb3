/*
 * Blinks an element's skin alpha between 0 and 1 as a series of 0.35-second linear interpolations,
 * and resets the skin to white at alpha 0.25 when it ends. StartAction builds the series according
 * to the element's kind. Update_LL drives the series each tick and rebuilds it when the count is
 * -1. Stop and Abort both go through EndAction, which aborts the series and resets the skin.
 */
using UnityEngine;

public class ActionHighLightElt : ActionBase
{
	public EltBase	m_Elt;
	private bool	m_DoAction = false;
	public Color	m_Color = Color.white;
	
	private ActionSerie	m_ActS;
	
	// the nb of interpolation pass
	private int			m_Count = 0;
	
	public ActionHighLightElt(EltBase _elt, int _count = 5)
	{
		m_Elt = _elt;
		m_Count = _count;
	}

	public override void StartAction()
	{
		m_Elt.SetSkinColor(m_Color);

		m_ActS = new ActionSerie();
		m_DoAction = true;
		// A count of -1 runs one full blink (up and down) per series, restarted in Update_LL.
		int count = (m_Count == -1) ? 2 : m_Count;
		
		// Elements that are neither lines, circles nor areas get no interpolations in their
		// series.
		if (m_Elt is EltLineBase || m_Elt is EltCircle)
		{
			for (int i = 0; i < count; ++i)
			{
				// Each pass reverses direction: i=0 goes from 0 to 1, i=1 from 1 to 0, and i=2
				// from 0 to 1 again, so an odd count ends at full alpha and an even count ends at
				// zero.
				ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.Linear, 0f + i % 2, 0f + ((i + 1) % 2), 0.35f);
				ActI.m_UpdateValue += delegate() {
					m_Elt.m_SkinBase.SetColorA(ActI.GetValue());
				};
				m_ActS.AddAction(ActI);
			}

			// Constructed elements get one more step at the end, a fade from 1 down to 0.15,
			// instead of stopping on the last blink value.
			if (m_Elt.GetState() == EltBase.State.Constructed)
			{
				ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.Linear, 1f, 0.15f, 0.35f);
				ActI.m_UpdateValue += delegate() {
					m_Elt.m_SkinBase.SetColorA(ActI.GetValue());
				};
				m_ActS.AddAction(ActI);
			}
		}
		else if (m_Elt is EltArea)
		{
			for (int i = 0; i < count; ++i)
			{
				ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.Linear, 0f + i % 2, 0f + ((i + 1) % 2), 0.35f);
				ActI.m_UpdateValue += delegate() {
					m_Elt.m_SkinBase.m_SkinFxMeshBehaviour.SetColorAlpha(ActI.GetValue());
				};
				m_ActS.AddAction(ActI);
			}

			// Areas finish by fading the fx mesh alpha back to the skin's own alpha. Both alpha
			// values are read once, here, when the series is built.
			ActionInterpolate ActIF = new ActionInterpolate(InterpolateFct.Equations.Linear, m_Elt.m_SkinBase.m_SkinFxMeshBehaviour.GetColorAlpha(), m_Elt.m_SkinBase.GetColorA(), 0.35f);
			ActIF.m_UpdateValue += delegate() {
				m_Elt.m_SkinBase.m_SkinFxMeshBehaviour.SetColorAlpha(ActIF.GetValue());
			};
			m_ActS.AddAction(ActIF);
		}
		
		m_ActS.StartAction();
	}

	public override bool Update_LL()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}
		
		m_DoAction = m_ActS.Update_LL();
		// When the series finishes and the count is -1, StartAction builds a fresh two-pass
		// series, so the blink keeps looping until Stop or Abort.
		if (!m_DoAction && m_Count == -1)
		{
			m_DoAction = true;
			StartAction();
		}
		
		return true;
	}
	
	public override void EndAction()
	{
		if (m_Elt != null)
		{
			m_ActS.Abort();
			Color col = Color.white;
			col.a = 0.25f;
			m_Elt.SetSkinColor(Color.white);
			m_Elt.m_SkinBase.SetColorA(0.25f);
		}
	}

	public override void Abort()
	{
		EndAction();
		base.Abort();
	}

	public void Stop()
	{
		m_DoAction = false;
		// Setting the count to zero keeps Update_LL from restarting the loop.
		m_Count = 0;
		EndAction();
	}
}
