using UnityEngine;

public static class ResBk
{
    // Paths are relative to Resources/Images, e.g. "Buttons/Retour".
    public static Texture2D GetTexture2D(string _path)
    {
        return Resources.Load("Images/" + _path) as Texture2D;
    }
}
