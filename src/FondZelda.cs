/*
 * Uses FullBlue as texture when the player has finished the game and JustFinishChapter is false.
 */
using UnityEngine;

public class FondZelda : MonoBehaviour {
	public Texture2D FullBlue;

	private void Start() {
		if (PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished && !ScWorldMap.JustFinishChapter) {
			base.GetComponent<Renderer>().material.mainTexture = FullBlue;
		}
	}
}
