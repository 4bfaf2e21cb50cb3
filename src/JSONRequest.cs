/*
 * Reads typed values from a string-keyed dictionary of parsed JSON, and turns lists of vectors or
 * JSONInter objects into lists of dictionaries for encoding. Required* methods throw when a key is
 * missing, while Optional* methods fall back to the supplied default. Both pass the raw object
 * through an As* check that throws on a wrong runtime type. DecodeType and DecodeListType branch
 * on the type's full name: Unity vectors and colors go through DecodeJson extensions, and anything
 * else goes to a JSONInter decoder. The optional vector and color helpers also write the default
 * into static fields on VectorExtension or ColorExtension.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class JSONRequest
{
	/// <summary>
	/// Held by reference, so later changes the caller makes to the dictionary are seen by every
	/// read.
	/// </summary>
	Dictionary<string, object> m_LevelData;

	public JSONRequest(Dictionary<string, object> _LevelData)
	{
		m_LevelData = _LevelData;
	}

    /// <summary>
    /// Converts each vector with its ToJson extension and keeps the input order; an empty list
    /// gives an empty result.
    /// </summary>
    public static List<Dictionary<string, object>> TransformLVec2Dico(List<Vector2> _LVc2)
    {
        List<Dictionary<string, object>> LDico = new List<Dictionary<string, object>>();
        for (int i = 0; i < _LVc2.Count; i++)
        {
            LDico.Add(_LVc2[i].ToJson());
        }
        return LDico;
    }
    
    public static List<Dictionary<string, object>> TransformLVec3Dico(List<Vector3> _LVc3)
    {
        List<Dictionary<string, object>> LDico = new List<Dictionary<string, object>>();
        for (int i = 0; i < _LVc3.Count; i++)
        {
            LDico.Add(_LVc3[i].ToJson());
        }
        return LDico;
    }

    /// <summary>
    /// Only the first element is tested for JSONInter&lt;T&gt;. If it passes, every element is
    /// cast, so a later element of another type throws InvalidCastException. An empty list, or a
    /// first element that is not JSONInter&lt;T&gt;, yields an empty list. Casting through object
    /// lets the conversion from an unconstrained T compile.
    /// </summary>
    public static List<Dictionary<string, object>> TransformLDico<T>(List<T> _LJsonInter)
    {
        List<Dictionary<string, object>> LDico = new List<Dictionary<string, object>>();
        if (_LJsonInter.Count > 0 && _LJsonInter[0] is JSONInter<T>)
        {
            for (int i = 0; i < _LJsonInter.Count; i++)
            {
                LDico.Add(((JSONInter<T>)(object)_LJsonInter[i]).GenerateDico());
            }
        }
        return LDico;
    }

    /// <summary>
    /// Tests each element on its own and skips any that are not JSONInter&lt;T&gt;, including
    /// nulls, since "is" is false for null. The result can therefore be shorter than the input.
    /// </summary>
    public static List<Dictionary<string, object>> TransformLDicoWithNull<T>(List<T> _LJsonInter)
    {
        List<Dictionary<string, object>> LDico = new List<Dictionary<string, object>>();
            for (int i = 0; i < _LJsonInter.Count; i++)
            {
                if (_LJsonInter[i] is JSONInter<T>)
                    LDico.Add(((JSONInter<T>)(object)_LJsonInter[i]).GenerateDico());
            }
        return LDico;
    }

    /// <summary>
    /// Hands a concrete value back through the generic return type after the caller's switch on
    /// typeof(T) has picked the branch. It throws if the runtime type does not match.
    /// </summary>
    private T Encode<T>(object _obj)
    {
        if (_obj is T)
        {
            return (T)_obj;
        }
        throw new Exception("Obj is not : " + typeof(T));
    }

    /// <summary>
    /// Vector2, Vector3 and Color decode their stored value with DecodeJson, starting from a zeroed
    /// instance. Any other type needs _decoder, and without one the method throws. The key must
    /// exist, or the indexer throws KeyNotFoundException. The stored value must be a
    /// Dictionary&lt;string, object&gt;, or the cast throws.
    /// </summary>
    public T DecodeType<T>(string _name, JSONInter<T> _decoder = null)
    {
        switch (typeof(T).ToString())
        {
            case "UnityEngine.Vector2":
                Vector2 vec2 = new Vector2(0, 0);
                vec2 = vec2.DecodeJson((Dictionary<string, object>)(m_LevelData[_name]));
                return Encode<T>(vec2);
            case "UnityEngine.Vector3":
                Vector3 vec3 = new Vector3(0, 0);
                vec3 = vec3.DecodeJson((Dictionary<string, object>)(m_LevelData[_name]));
                return Encode<T>(vec3);
            case "UnityEngine.Color":
                Color col = new Color(0, 0, 0);
                col = col.DecodeJson((Dictionary<string, object>)(m_LevelData[_name]));
                return Encode<T>(col);
            default:
                if (_decoder != null && _decoder != null)
                {
                    return _decoder.Deserialize((Dictionary<string, object>)(m_LevelData[_name]));
                }
                break;
        }
        throw new Exception("Can not decode " + _name);
    }

    /// <summary>
    /// A missing key gives an empty list, because the empty LObj is passed as the default.
    /// </summary>
    public List<T> DecodeListType<T>(string _name, JSONInter<T> _decoder = null)
    {
        List<T> LDecodeType = new List<T>();
        List<object> LObj = new List<object>();
        LObj = OptionalListObjectField(_name, LObj);

        switch (typeof(T).ToString())
        {
            case "System.String":
            case "System.Int16":
            case "System.Int32":
            case "System.Int64":
            case "System.Boolean":
                // Elements are unboxed directly, so the stored runtime type must equal T exactly.
                // For example, a boxed long cannot be unboxed when T is int, and the cast throws
                // InvalidCastException.
                for (int i = 0; i < LObj.Count; ++i)
                {
                    LDecodeType.Add((T)LObj[i]);
                }
                break;
            case "System.Double":
            case "System.Float":
            case "System.Single":
                // Each element is parsed from its string form into a float. When T is float, the
                // "as" cast returns this list itself. When T is double, the "as" cast gives null
                // and ConvertAll widens each float, so 0.1 becomes 0.10000000149011612.
                List<float> LFloat = new List<float> ();
                for(int i = 0; i < LObj.Count; i++)
                {
                    LFloat.Add((float.Parse(LObj[ i].ToString())));
                }
                return (LFloat as List<T>) ?? LFloat.ConvertAll(f => (T)(object)(double)f);
            case "UnityEngine.Vector2":
                List<Vector2> LVec2 = new List<Vector2>();
                for (int i = 0; i < LObj.Count; i++)
                {
                    Vector2 vec2 = Vector2.zero;
                    vec2 = vec2.DecodeJson((Dictionary<string, object>)(LObj[i]));
                    LVec2.Add(vec2);
                }
                // The "as" cast succeeds because this branch runs only when T is Vector2.
                return LVec2 as List<T>;
            case "UnityEngine.Vector3":
                List<Vector3> LVec3 = new List<Vector3>();
                for (int i = 0; i < LObj.Count; i++)
                {
                    Vector3 vec3 = Vector3.zero;
                    vec3 = vec3.DecodeJson((Dictionary<string, object>)(LObj[i]));
                    LVec3.Add(vec3);
                }
                return LVec3 as List<T>;
            // An unknown type with no decoder falls through and returns an empty list, whereas
            // DecodeType throws in that case.
            default:
                if (_decoder != null && _decoder != null)
                {
                    for (int i = 0; i < LObj.Count; i++)
                    {
                        LDecodeType.Add(_decoder.Deserialize((Dictionary<string, object>)(LObj[i])));
                    }
                }
                break;
        }

        return LDecodeType;
    }

    /// <summary>
    /// The foreach casts each element to string, so a non-string element throws
    /// InvalidCastException after the earlier elements have been appended.
    /// </summary>
    public void JsonDecodeStringList(List<string> _LStrings, List<object> _Strings)
    {
        foreach (string s in _Strings)
        {
            _LStrings.Add(s);
        }
    }

    /// <summary>
    /// A key that is present but holds null returns null; only an absent key throws.
    /// </summary>
    public object RequiredField(string _Name)
    {
        if (m_LevelData.ContainsKey(_Name))
        {
            return m_LevelData[_Name];
        }

        throw new Exception("Missing " + _Name);
    }

    /// <summary>
    /// Null passes the type check, but unboxing it to int then throws NullReferenceException.
    /// </summary>
    public int AsInt(string _Name, object b)
    {
        if (b != null && !(b is int))
        {
            throw new Exception("Expected " + _Name + " of type int");
        }

        return (int)b;
    }

    /// <summary>
    /// Accepts numbers and strings and converts them through ToString and float.TryParse. An
    /// unparsable string therefore yields 0 instead of throwing. A null value passes the check, but
    /// b.ToString() then throws.
    /// </summary>
    public float AsFloat(string _Name, object b)
    {
        if (b != null && !(b is float) && !(b is double) && !(b is int) && !(b is short) && !(b is long) && !(b is string))
        {
            throw new Exception("Expected " + _Name + " of type float");
        }
        float res = 0;
        float.TryParse(b.ToString(), out res);
        return res;
    }

    /// <summary>
    /// Like AsInt, this requires the exact stored type, and a null value fails at the unboxing cast
    /// instead of the check.
    /// </summary>
    public Vector2 AsVector2(string _Name, object b)
    {
        if (b != null && !(b is Vector2))
        {
            throw new Exception("Expected " + _Name + " of type Vector2 but was " + b.GetType());
        }

        return (Vector2)b;
    }

    public bool AsBool(string _Name, object b)
    {
        if (b != null && !(b is bool))
        {
            throw new Exception("Expected " + _Name + " of type bool but was " + b.GetType());
        }

        return (bool)b;
    }

    /// <summary>
    /// For reference types such as this one, a null value passes the check and is returned as null.
    /// </summary>
    public List<object> AsList(string _Name, object b)
    {
        if (b != null && !(b is List<object>))
        {
            throw new Exception("Expected " + _Name + " of type List<object> but was " + b.GetType());
        }

        return (List<object>)b;
    }

    public string AsString(string _Name, object b)
    {
        if (b != null && !(b is string))
        {
            throw new Exception("Expected " + _Name + " of type String but was " + b.GetType());
        }

        return (string)b;
    }

    public int RequiredIntField(string _Name)
    {
        return AsInt(_Name, RequiredField(_Name));
    }
   
    public bool RequiredBooleanField(string _Name)
    {
        return AsBool(_Name, RequiredField(_Name));
    }

    public List<object> RequiredListObjectField(string _Name)
    {
        return AsList(_Name, RequiredField(_Name));
    }

    public string RequiredStringField(string _Name)
    {
        return AsString(_Name, RequiredField(_Name));
    }

    /// <summary>
    /// The default is used only when the key is absent; a stored null is returned as it is.
    /// </summary>
    public object OptionalField(string _Name, object _DefaultValue)
    {
        if (m_LevelData.ContainsKey(_Name))
        {
            return m_LevelData[_Name];
        }

        return _DefaultValue;
    }

    /// <summary>
    /// For an enum T, reads the stored value, or the default's name, as a string. It returns the
    /// first member whose name matches exactly, case-sensitively. ToString runs before AsString, so
    /// a stored number such as 2 is compared as "2" and falls back to the default. A non-enum T
    /// always returns the default.
    /// </summary>
    public T OptionnalEnumField<T>(string _Name, T _DefaultValue)
    {
        if (typeof(T).IsEnum)
        {
            string enumName = AsString(_Name, OptionalField(_Name, _DefaultValue).ToString());

            foreach(T t in Enum.GetValues(typeof(T)))
            {
                if (t.ToString().Equals(enumName))
                {
                    return t;
                }
            }
        }
        return _DefaultValue;
    }

    /// <summary>
    /// The default is boxed as an int, so a missing key always passes AsInt.
    /// </summary>
    public int OptionalIntField(string _Name, int _DefaultValue)
    {
        return AsInt(_Name, OptionalField(_Name, _DefaultValue));
    }

    public Vector2 OptionalVector2Field(string _Name, Vector2 _DefaultValue)
    {
        return AsVector2(_Name, OptionalField(_Name, _DefaultValue));
    }

    public float OptionalFloatField(string _Name, float _DefaultValue)
    {
        return AsFloat(_Name, OptionalField(_Name, _DefaultValue));
    }

    public bool OptionalBooleanField(string _Name, bool _DefaultValue)
    {
        return AsBool(_Name, OptionalField(_Name, _DefaultValue));
    }

    public List<object> OptionalListObjectField(string _Name, List<object> _DefaultValue)
    {
        return AsList(_Name, OptionalField(_Name, _DefaultValue));
    }

    public string OptionalStringField(string _Name, string _DefaultValue)
    {
        return AsString(_Name, OptionalField(_Name, _DefaultValue));
    }

    // New Decode Optional Helper
    public bool DecodeOptionalBool(string _Name, bool _DefaultValue)
    {
        return OptionalBooleanField(_Name, _DefaultValue);
    }

    public int DecodeOptionalInt(string _Name, int _DefaultValue)
    {
        return OptionalIntField(_Name, _DefaultValue);
    }

    public float DecodeOptionalFloat(string _Name, float _DefaultValue)
    {
        return OptionalFloatField(_Name, _DefaultValue);
    }

    public string DecodeOptionalString(string _Name, string _DefaultValue)
    {
        return OptionalStringField(_Name, _DefaultValue);
    }
    
    /// <summary>
    /// Sets the static VectorExtension.m_Vector2Default first; that value stays set after the call
    /// and is shared by every caller. The key check avoids DecodeType's KeyNotFoundException.
    /// </summary>
    public Vector2 DecodeOptionalVector2(string _Name, Vector2 _DefaultValue)
    {
        VectorExtension.m_Vector2Default = _DefaultValue;
        return (m_LevelData.ContainsKey(_Name)) ? DecodeType<Vector2>(_Name) : _DefaultValue;
    }

    public Vector3 DecodeOptionalVector3(string _Name, Vector3 _DefaultValue)
    {
        VectorExtension.m_Vector3Default = _DefaultValue;
        return (m_LevelData.ContainsKey(_Name)) ? DecodeType<Vector3>(_Name) : _DefaultValue;
    }

    /// <summary>
    /// Same pattern as the vector helpers: the default is written to ColorExtension.m_ColorDefault
    /// before the key check.
    /// </summary>
    public Color DecodeOptionalColor(string _Name, Color _DefaultValue)
    {
        ColorExtension.m_ColorDefault = _DefaultValue;
        return (m_LevelData.ContainsKey(_Name)) ? DecodeType<Color>(_Name) : _DefaultValue;
    }

    public T DecodeOptionalEnum<T>(string _Name, T _DefaultValue)
    {
        return OptionnalEnumField<T>(_Name, _DefaultValue);
    }
}
