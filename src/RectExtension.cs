/*
 * Helpers that convert between a Rect and separate position and size vectors; SetPosition and
 * SetSize take the Rect by ref, so they change the caller's variable.
 */
using UnityEngine;

public static class RectExtension
{
	public static Rect Rect(Vector2 _pos, Vector2 _size)
	{
		return (new Rect(_pos.x,_pos.y,_size.x,_size.y));
	}

	public static Vector2 GetPosition(this Rect _rct)
	{
		return (new Vector2(_rct.x,_rct.y));
	}
	
	public static Vector2 GetSize(this Rect _rct)
	{
		return (new Vector2(_rct.width,_rct.height));
	}

	public static void SetPosition(this ref Rect _rct, Vector2 _pos)
	{
		_rct.x = _pos.x;
		_rct.y = _pos.y;
	}

	public static void SetSize(this ref Rect _rct, Vector2 _size)
	{
		_rct.width = _size.x;
		_rct.height = _size.y;
	}
}
