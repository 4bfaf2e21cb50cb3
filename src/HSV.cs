/*
 * Holds a hue, chroma and value triple, used both as offsets for a hue-shifting material and to
 * compute an RGB color, and reads and writes that triple as JSON. Before reaching the shader or
 * the RGB formula, hue is turned from degrees into radians and chroma is divided by 2π and then by
 * 100. The material methods create a new copy of the loaded material on each call.
 */
using UnityEngine;
using System.Collections.Generic;

public class HSV :JSONInter<HSV>
{
		public float h, s, v;

		public HSV(float _h, float _s,float _v=0)
		{
				h = _h;
				s = _s;
				v = _v;
		}

		public HSV()
		{
		}

		public HSV(HSV _hsvSource)
		{
				h = _hsvSource.h;
				s = _hsvSource.s;
				v = _hsvSource.v;

		}

		public Material GetMaterial()
		{
				// Unlike CreateHSVMaterial, this passes the fields to the shader without
				// converting them.
				Material result = (Material)GameObject.Instantiate((Material)Resources.Load("Skin/Picmin/Fx/ChangeHueMat"));

				result.SetFloat("_DecalHue", h);
				result.SetFloat("_DecalChroma", s);		
				result.SetFloat("_DecalValue", v);
						
				return result;
		}

		public static Material CreateHSVMaterial(float h, float s, float v = 0)
		{
		
		   	Material result = (Material)GameObject.Instantiate((Material)Resources.Load("Skin/Picmin/Fx/ChangeHueMat"));
			// Example: h=-25, s=42, v=9 give a hue of about -0.436 rad, a chroma of 42/(2π)/100 ≈
			// 0.0668 and a value of 0.09.
			s= s / (2 * Mathf.PI);
			s= s/100.0f;
			result.SetFloat("_DecalChroma", s);
			h =(h/180.0f)*Mathf.PI;
			result.SetFloat("_DecalHue", h);
			result.SetFloat("_DecalValue", v / 100);
			
			return result;
				
		}

		public static HSV CreateFromPhotoShop(float _h, float _s, float _v)
		{
			HSV hsvResult = new HSV();
			hsvResult.h = _h;
			hsvResult.s = _s;
			hsvResult.v = _v;

			hsvResult.h = (hsvResult.h / 180.0f) * Mathf.PI;
			hsvResult.s = hsvResult.s / (2 * Mathf.PI);
			hsvResult.s = hsvResult.s / 100.0f;
			// Same conversion as CreateHSVMaterial, plus 1 on chroma; the stored fields are
			// already converted.
			hsvResult.s += 1;
			hsvResult.v = hsvResult.v / 100;
			return hsvResult;
		}

		public Color ComputeRGB(float _value = 0.8f)
		{
				float _h	=h;
				float _s = s;
				//	HSV--> HCV

				_h = (_h / 180.0f) * Mathf.PI;
			
				_s = _s / (2 * Mathf.PI);
				_s = _s / 100.0f;

	

				
				Color result	=Color.black;
				// Hue and chroma become a 2D chroma vector; with _value on the grey axis, the
				// three rows below turn it back into r, g and b, each clamped to 0..1, with alpha
				// 1 from Color.black. With s=0 each channel is 0.8/√3 ≈ 0.462.
				float v1=  (_s * Mathf.Cos(_h));
				float v2 = (_s * Mathf.Sin(_h));

				float v3= _value;

				result.r = Mathf.Clamp01 (v3 / Mathf.Sqrt (3.0f) + 2 * v1 / Mathf.Sqrt (6.0f));
				result.g = Mathf.Clamp01 (v3 / Mathf.Sqrt (3.0f) - v1 / Mathf.Sqrt (6.0f) + v2 / Mathf.Sqrt (2.0f));
				result.b = Mathf.Clamp01 (v3 / Mathf.Sqrt (3.0f) - v1 / Mathf.Sqrt (6.0f) - v2 / Mathf.Sqrt (2.0f));

			
	
				return result;

		}

		public Material CreateHSVMaterial()
		{
				return CreateHSVMaterial(h,s,v);
		}



		public virtual HSV Deserialize(Dictionary<string, object> _data)
		{

				JSONRequest result = new JSONRequest(_data);

				// Missing fields keep their current values; the object itself is changed and then
				// returned.
				h=result.OptionalFloatField("h",h);
				s=result.OptionalFloatField("s",s);
				v=result.OptionalFloatField("v",v);
			
				return this;
		}
		
		public virtual Dictionary<string,object> GenerateDico()
		{
				Dictionary<string,object> JHSV=  new Dictionary<string, object>{
						{"h",h},
						{"s",s},
						{"v",v}};

				return JHSV;
		}

		public virtual string Serialize()
		{

				string result=MiniJSON.Json.Serialize(GenerateDico(), true);
				return result;
		}
		
		public override bool Equals ( object obj )
		{
				HSV Val1=this;
				HSV Val2=obj as HSV;
				if(Val2==null)
						return false;

				// v is not compared, so two values that differ only in v count as equal.
				if(Val1.h!=Val2.h)
						return false;
				if(Val1.s!=Val2.s)
						return false;
				return true;
		}
		
		public override int GetHashCode ()
		{
				// A constant hash stays consistent with Equals, but it puts every HSV into a
				// single hash bucket.
				return 0;
		}
	

}
