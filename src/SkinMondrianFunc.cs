/*
 * Maps an element state to a Mondrian colour: black for starters, white for either target, green
 * for completed targets, blue for constructed elements and cyan for any other state.
 */
using UnityEngine;

public class SkinMondrianFunc
{
	public SkinMondrianFunc()
	{
	}

	
	public static Color ColorFromState(EltBase.State _State)
	{		
		switch (_State)
        {
			case EltBase.State.Starter:
				return Color.black;
			case EltBase.State.Target:
			case EltBase.State.Target2:
				return Color.white;
			case EltBase.State.TargetComplete:
				return new Color(134f / 255f, 193f / 255f, 20f / 255f);
			case EltBase.State.Constructed:
				return new Color(60f / 255f, 155f / 255f, 235f / 255f);
			default:
				return Color.cyan;
		}
	}
}
