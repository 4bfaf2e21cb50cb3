/*
 * Combo definition deriving from CbDefBase whose input test reports Finished only when ArePara
 * holds and NotValid otherwise; its effect step changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CbDefPara : CbDefBase
{
	public CbDefPara ()
	{
	}
	
	public override CbDefBase.CbState TestInput( List<CbInputMgr.CbNode> _LNode )
	{
		if( ArePara( _LNode ) )
		{
			return CbDefBase.CbState.Finished;
		}
		return CbDefBase.CbState.NotValid;
	}
	
	bool ArePara( List<CbInputMgr.CbNode> _LNode )
	{
		return false;
	}
	
	public override void ApplyEffect( List<CbInputMgr.CbNode> _LNode )
	{
		
	}
	
}
