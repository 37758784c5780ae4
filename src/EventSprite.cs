/*
 * Keeps the SpriteRenderer showing GameConfigHandler's sprite for the chosen type. It sets the
 * sprite in Awake and again on each OnEventSpriteChanged, and removes that handler in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class EventSprite : MonoBehaviour {

    public GameConfigHandler.EventSprite type;

    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        HandleEventSpriteChanged();

        GameConfigHandler.Instance.OnEventSpriteChanged += HandleEventSpriteChanged;
    }

    private void OnDestroy()
    {
        GameConfigHandler.Instance.OnEventSpriteChanged -= HandleEventSpriteChanged;
    }

    private void HandleEventSpriteChanged()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = GameConfigHandler.Instance.GetEventSprite(type);
        }
    }
}
