/*
 * Keeps the Image showing GameConfigHandler's sprite for the chosen resource type, in Awake and on
 * each OnResourceSpriteChanged. RESOURCE_UNKNOWN leaves the current sprite untouched. The handler
 * is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.pangolin.config;

[RequireComponent(typeof(Image))]
public class ResourceSprite : MonoBehaviour {

    public ResourceType type;

    private Image img;

    private void Awake()
    {
        img = GetComponent<Image>();
        SetSprite();

        GameConfigHandler.Instance.OnResourceSpriteChanged += SetSprite;
    }

    private void OnDestroy()
    {
        GameConfigHandler.Instance.OnResourceSpriteChanged -= SetSprite;
    }

    private void SetSprite()
    {
        if (type != ResourceType.RESOURCE_UNKNOWN && img != null)
        {
            img.sprite = GameConfigHandler.Instance.GetResourceSprite(type);
        }
    }
}
