/*
 * Exposes GUIUtil.MeasureString through an instance method for measuring text.
 */
using UnityEngine;

public class SpriteFont
{
    public Vector2 MeasureString(string _S)
    {
        return GUIUtil.MeasureString(_S);
    }
}
