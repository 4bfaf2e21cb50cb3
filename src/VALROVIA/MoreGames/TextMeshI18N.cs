using UnityEngine;

namespace VALROVIA.MoreGames
{
    // Refresh its TextMesh according to its translation key.
    public class TextMeshI18N : MonoBehaviour {

        public string m_Key;

        // Apply the translation on start
        private void Start()
        {
            Refresh();
        }

        // Read translation key, and apply it
        public void Refresh()
        {
            // Searches this object first, then its children. Without any TextMesh, tm is null and
            // the next line throws.
            TextMesh tm = GetComponentInChildren<TextMesh>();
            tm.text = TextMgr.Get(m_Key);
        }
    }
}
