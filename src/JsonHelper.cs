/*
 * Extension methods that convert Vector2, Vector3 and Color to string-keyed dictionaries of their
 * float components and back through JSONRequest. When decoding, each missing key is filled from a
 * public static default field that a caller can set beforehand. Each decode then resets that
 * default to zero, or to opaque black for Color, so a custom default applies to a single call
 * only. The decode methods ignore their receiver and return a new value.
 */
using UnityEngine;
using System.Collections.Generic;

public static class VectorExtension
{
	// Default value use for ToJson
	public static Vector2 m_Vector2Default = Vector2.zero;	
	public static Vector3 m_Vector3Default = Vector3.zero;	
	
	public static Dictionary<string, object> ToJson(this Vector2 vec) 
	{
		return new Dictionary<string, object>{
			{ "x", vec.x },
			{ "y", vec.y },
		};
	}
	
	public static int WorldCCC(this Vector2 _vec)	// bad joke...
	{
		return 0;
	}

	public static Vector2 DecodeJson(this Vector2 _vec, Dictionary<string, object> _dico) 
	{
		// The negative-infinity start is overwritten in both components before return.
		Vector2 url = new Vector2(float.NegativeInfinity,float.NegativeInfinity);

		JSONRequest request = new JSONRequest(_dico);
		 
		url.x = request.OptionalFloatField("x",m_Vector2Default.x);
		url.y = request.OptionalFloatField("y",m_Vector2Default.y);

		// Example: setting m_Vector2Default to (1,1) and then decoding {"x":5} gives (5,1); the
		// next decode falls back to (0,0).
		m_Vector2Default = Vector2.zero;
		
		return url;
	}
	
	public static Dictionary<string, object> ToJson(this Vector3 _vec) 
	{
		return new Dictionary<string, object>{
			{ "x", _vec.x },
			{ "y", _vec.y },			
			{ "z", _vec.z }, 
		};
	}
	
	public static Vector3 DecodeJson(this Vector3 _vec, Dictionary<string, object> _dico) 
	{
		Vector3 url = Vector3.zero;
		
		JSONRequest request = new JSONRequest(_dico);
		
		url.x = request.OptionalFloatField("x",m_Vector3Default.x);
		url.y = request.OptionalFloatField("y",m_Vector3Default.y);
		url.z = request.OptionalFloatField("z",m_Vector3Default.z);

		m_Vector3Default = Vector3.zero;
		
		return url;
	}
}

public static class ColorExtension
{
	// Default value use for ToJson
	public static Color m_ColorDefault = Color.black;	

	public static Dictionary<string, object> ToJson(this Color _col) 
	{
		return new Dictionary<string, object>{
			{ "r", _col.r },
			{ "g", _col.g },
			{ "b", _col.b },
			{ "a", _col.a },
		};
	}
	
	public static Color DecodeJson(this Color _col, Dictionary<string, object> _dico) 
	{
		Color col = Color.black;
		
		JSONRequest request = new JSONRequest(_dico);
		
		col.r = request.OptionalFloatField("r", m_ColorDefault.r);
		col.g = request.OptionalFloatField("g", m_ColorDefault.g);
		col.b = request.OptionalFloatField("b", m_ColorDefault.b);
		// A missing alpha becomes 1, because Color.black is opaque.
		col.a = request.OptionalFloatField("a", m_ColorDefault.a);
		
		m_ColorDefault = Color.black;
		
		return col;
	}
}
