/*
 * Lazily created singleton holding up to three line materials. Each one animates which row of a
 * texture atlas its shader shows, and UpdateMat advances every one that is set.
 */
using UnityEngine;

public class MaterialMgr
{
    /// <summary>
    /// Private, so the only instance is the one created by Instance.
    /// </summary>
    MaterialMgr()
    {

    }

    public class MatLine
    {
        /// <summary>
        /// Field initialisers run before this body, so the shader receives the default percent and
        /// threshold. Later changes to those fields are not pushed to the material here.
        /// </summary>
        public MatLine(Material _mat)
        {
            m_Mat = _mat;
            m_Mat.SetFloat("_PourcentHidden", m_PercentVisible);
            m_Mat.SetFloat("_InvertThreshold", m_InvertThreshold);
        }

        public void Update()
        {
            // With a single row, PingPong would have a zero length, so the offset is fixed at 0.
            if (m_NbAtlasLine == 1)
            {
                m_AtlasLineOffset = 0;
            }
            else
            {
                // The offset bounces between row 0 and row N-1, and adding 0.5 before flooring
                // rounds it to the nearest row. Example with 56 rows and speed 30: at t=1,
                // PingPong(30,55)=30 gives row 30; at t=2, PingPong(60,55)=50 gives row 50.
                m_AtlasLineOffset = Mathf.FloorToInt(0.5f + Mathf.PingPong(Time.time * m_AtlasSpeed, m_NbAtlasLine - 1));
            }

            


            m_Mat.SetFloat("_UVDivider", m_NbAtlasLine);
            
            m_Mat.SetFloat("_UVOffset", m_AtlasLineOffset);
        }

        /// <summary>
        /// The same colour is written to both the base and the emissive slot.
        /// </summary>
        public void SetColor(Color _col)
        {
            m_Mat.SetColor("_Color", _col);
            m_Mat.SetColor("_EmisColor", _col);
        }

        public Material m_Mat;

        public float m_AtlasLineOffset = 0.0f;//Numero de l'atlas

        public int m_NbAtlasLine = 56;//Nombre total de ligne de l'atlas

        public float m_AtlasSpeed = 30;//Vitesse de parcourt de l'atlas



        public float m_PatchLength = -1; //Taille des textures  ((-1) signifie que l'on calcul qu 'il faut )     

        public float m_PercentVisible = 100f;                

        public float m_InvertThreshold = -1f;
    }

    
    public static MaterialMgr Instance
    {
        get 
        {
            if (m_Inst == null)
                m_Inst = new MaterialMgr();

            return m_Inst;
        }
    }

    /// <summary>
    /// Unset materials are skipped, so a partially set up manager still updates.
    /// </summary>
    public void UpdateMat()
    {
        if (m_MatStarter != null)
            m_MatStarter.Update();

        if (m_Constructed != null)
            m_Constructed.Update();

        if (m_Contextible != null)
            m_Contextible.Update();
    }

    static MaterialMgr m_Inst = null;


    public MatLine m_MatStarter = null;
    public MatLine m_Constructed = null;
    public MatLine m_Contextible = null;

    public bool m_IsInit = false;
}
