/*
 * Sets the hardware cursor from a list of entries, each pairing a cursor type with textures and a
 * hotspot given as a fraction of texture size. The Invisible type only hides the cursor, and any
 * other type makes it visible again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CurserManager : Singleton<CurserManager>
{
    [SerializeField] private List<CurserData> CurserDatasList;
    private CursorMode cursorMode;

    private void OnEnable()
    {
        SetCurser(CurserTypes.Normal);
    }

    public void SetCurser(CurserTypes curserType, int count = 0)
    {
        if (curserType == CurserTypes.Invisible)
        {
            Cursor.visible = false;
            return;
        }

        Cursor.visible = true;

        // Negative counts are clamped to 0; count is the index of the texture inside the matching
        // entry's list.
        if (count < 0)
        {
            count = 0;
        }

        // If several entries share a type, each one is applied in turn, so the last match wins.
        foreach (CurserData curserData in CurserDatasList)
        {
            if (curserData.curserType == curserType)
            {
                Texture2D CurserTex = curserData.cursorTexturesList[count];
                // A hotspot of (0.5, 0.5) on a 32x32 texture gives (16, 16), the centre.
                Vector2 hotSpot = new Vector2(CurserTex.width * curserData.hotSpot.x, CurserTex.height * curserData.hotSpot.y);
                Cursor.SetCursor(CurserTex, hotSpot, cursorMode);
            }
        }
    }
}

[System.Serializable]
public class CurserData
{
    public CurserTypes curserType;
    public List<Texture2D> cursorTexturesList;
    public Vector2 hotSpot = Vector2.zero;
}
