/// <summary>
/// Base combo definition. TestInput reports Valid by default, and ShowInput and ApplyEffect do
/// nothing until a subclass overrides them.
/// </summary>
public class CbDefBase
{
	public enum CbState {NotValid, Valid, Finished}

	public CbDefBase()
	{}

	public virtual CbState TestInput(System.Collections.Generic.List<CbInputMgr.CbNode> _LNode)
	{
		return CbState.Valid;
	}

	public virtual void ShowInput(System.Collections.Generic.List<CbInputMgr.CbNode> _LNode)
	{}

	public virtual void ApplyEffect(System.Collections.Generic.List<CbInputMgr.CbNode> _LNode)
	{}
}
