using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class EltLayerMgr {
    
	public EltLayerMgr(){
	}

	/// <summary>
	/// Base layer by element type: lengths -5, angles -3, triangle shapes 25, all others 0.
	/// </summary>
	public float GetDefaultLayer(object _Type){
		// First simple function
		// Get the default Layer of a wanted element
		// As the layer now depends on many settings (effectmanager for instance)
		// This simple class becomes helpful
		if(_Type is EltLength){
			return -5;
		}
		if(_Type is EltAngleBase){
			return -3;
		}
		if(_Type is EltShapeTriBase){
			return 25;
		}
		return 0;
	}

	public void ShowOnTop(List< EltBase > LElt){
		for(int i=0;i<LElt.Count;++i){
			float layer = GetDefaultLayer(LElt[i]);
			// Half a layer lower draws these elements above others of their type.
			layer -= 0.5f;
			LElt[i].m_SkinBase.SetEltMeshLayer(layer);
		}
	}

	public void RestoreDefaultLayers(){
		List<EltBase> LElt = LvInst.m_Inst.m_ELtGraphMgr.GetFullElements();
		for(int i=0;i<LElt.Count;++i){
			float layer = GetDefaultLayer(LElt[i]);
			LElt[i].m_SkinBase.SetEltMeshLayer(layer);
		}
	}
}
