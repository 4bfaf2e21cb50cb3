/*
 * Maps a fixed palette of named colors to HSV offsets and to materials built from those offsets,
 * and turns integer group numbers into palette entries. Building an instance fills two static
 * dictionaries that the static getters read, so the constructor or Init must run before
 * GetColorHSV or GetMaterial, or the getters find their dictionaries unset. The group helpers pass
 * GetColorEnumFromGroup's result to those getters, or to HSV.ComputeRGB for a plain color.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorMgr
{
		/// <summary>
		/// NbColors equals the count of the ten named colors before it and gets no dictionary
		/// entry, while Undefined does.
		/// </summary>
		public enum ColorEnumHSV
		{
						beige = 0,
						rouge,
						orange,
						sable,
						vin,
						jaune,
						bleu,
						vert,
						turquoise,
						gris,
						NbColors,
						Undefined
		} ;

		static Dictionary<ColorEnumHSV,Material> m_DMaterialByValuesHSV;
		static Dictionary<ColorEnumHSV,HSV> m_KEnum_VHSV;

		public static ColorMgr m_Inst = null;
		
		public ColorMgr ()
		{
				m_Inst = this;
				FillColorDictionary ();
		}

		public static void Init()
		{
				m_Inst = new ColorMgr();
				m_Inst.FillColorDictionary();
		}
		
		void FillColorDictionary()
		{
				// Each fill replaces both dictionaries, and every material in them is newly
				// created.
				m_KEnum_VHSV = new  Dictionary<ColorEnumHSV,HSV>();

				m_KEnum_VHSV.Add(ColorEnumHSV.beige,new HSV(0,0,0));
				m_KEnum_VHSV.Add(ColorEnumHSV.rouge,new HSV(-25f,42f,9f));
				m_KEnum_VHSV.Add(ColorEnumHSV.orange,new HSV(-111f,36f,-5f));
				m_KEnum_VHSV.Add(ColorEnumHSV.sable,new HSV(15f,70f,-25f));
				m_KEnum_VHSV.Add(ColorEnumHSV.vin,new HSV(105f,41f,-16f));
				m_KEnum_VHSV.Add(ColorEnumHSV.jaune,new HSV(-158f,70f,2f));
				m_KEnum_VHSV.Add(ColorEnumHSV.bleu,new HSV(150f,30f,0f));
				m_KEnum_VHSV.Add(ColorEnumHSV.vert,new HSV(44f,44f,-30f));
				m_KEnum_VHSV.Add(ColorEnumHSV.turquoise,new HSV(-15f,-44f,-8f));
				m_KEnum_VHSV.Add(ColorEnumHSV.gris,new HSV(-66f,93f,-19f));
				m_KEnum_VHSV.Add(ColorEnumHSV.Undefined,new HSV(0,0,-100f));

				m_DMaterialByValuesHSV = new Dictionary<ColorEnumHSV, Material>();

				m_DMaterialByValuesHSV.Add(ColorEnumHSV.beige, m_KEnum_VHSV[ColorEnumHSV.beige].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.rouge, m_KEnum_VHSV[ColorEnumHSV.rouge].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.orange, m_KEnum_VHSV[ColorEnumHSV.orange].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.sable, m_KEnum_VHSV[ColorEnumHSV.sable].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.vin, m_KEnum_VHSV[ColorEnumHSV.vin].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.jaune, m_KEnum_VHSV[ColorEnumHSV.jaune].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.bleu, m_KEnum_VHSV[ColorEnumHSV.bleu].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.vert, m_KEnum_VHSV[ColorEnumHSV.vert].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.turquoise, m_KEnum_VHSV[ColorEnumHSV.turquoise].CreateHSVMaterial());
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.gris, m_KEnum_VHSV[ColorEnumHSV.gris].CreateHSVMaterial());
				// Undefined's material is built from the beige values, not from its own HSV entry
				// (0,0,-100), which GetColorHSV still returns.
				m_DMaterialByValuesHSV.Add(ColorEnumHSV.Undefined, m_KEnum_VHSV[ColorEnumHSV.beige].CreateHSVMaterial());


		}

		public static HSV GetColorHSV(ColorEnumHSV _ColEnum)
		{
				if(m_KEnum_VHSV.ContainsKey(_ColEnum))
						return m_KEnum_VHSV[_ColEnum];
				// Keys with no entry, such as NbColors or a negative cast value, get a new HSV
				// whose fields are all zero.
				return new HSV();
		}

		public static Material GetMaterial(ColorEnumHSV _ColEnum)
		{
				if (m_DMaterialByValuesHSV.ContainsKey(_ColEnum))
						return m_DMaterialByValuesHSV[_ColEnum];
				// Keys with no entry get the shared beige material instance.
				return m_DMaterialByValuesHSV[ColorEnumHSV.beige];
		}

		public ColorEnumHSV GetColorEnumFromGroup(int _G)
		{
				if (_G == -1)
						return ColorEnumHSV.beige;
				// Groups cycle through the ten named colors: 23 gives 3 (sable) and 10 gives 0
				// (beige). A negative group other than -1 keeps its sign under %, so -3 gives -3,
				// which has no entry and takes the fallbacks above.
				return (ColorEnumHSV)(_G % 10);
		}

		public HSV GetHSVFromGroup(int _G)
		{
				return GetColorHSV(GetColorEnumFromGroup(_G));
		}

		public Material GetMaterialFromGroup(int _G)
		{
				return GetMaterial(GetColorEnumFromGroup(_G));
		}


		public Color GetColorFromGroup(int _group)
		{
				// ComputeRGB uses its default intensity of 0.8, so the stored v plays no part
				// here.
				return GetHSVFromGroup (_group).ComputeRGB ();
		}
		
}
