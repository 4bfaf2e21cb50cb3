/// <summary>
/// Combo definition that adds a public shape, m_ShapeBase, for subclasses to fill.
/// </summary>
public class CbDefShape : CbDefBase
{
	public EltShapeBase m_ShapeBase;

	public CbDefShape()
	{}
}
