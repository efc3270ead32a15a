/*
 * Shows a faction- and threat-colored map icon for an AI object. Both overloads create the icon
 * child only while none exists and afterward just swap its sprite and color. One overload looks
 * both up in AIDataStore; the other takes them directly.
 */
using UnityEngine;

public class AIMapIconController : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    public void SetUpAIMapIconController(AIFaction aIFaction, AIThreatLevel aIThreatLevel)
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = MasterPool.CreateNew(PrefabTypes.MapIcon, transform).GetComponent<SpriteRenderer>();
        }

        spriteRenderer.sprite = Singleton<AIDataStore>.Instance.GetThreatLevelSprite(aIThreatLevel);
        spriteRenderer.color = Singleton<AIDataStore>.Instance.GetFactionColor(aIFaction);
    }

    public void SetUpAIMapIconController(Sprite sprite, Color color)
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = MasterPool.CreateNew(PrefabTypes.MapIcon, transform).GetComponent<SpriteRenderer>();
        }

        spriteRenderer.sprite = sprite;
        spriteRenderer.color = color;
    }
}
