/*
 * Shows one skin as a spray can in a pooled list. Setup stores the skin, sets its translated name,
 * picks a sprite from the skin's livery bits and tints a per-instance material with the skin
 * colours. SetState switches between the selected, available and locked roots and the new marker.
 * A click raises SkinSelected with whatever skin the last Setup stored.
 */
using System;
using System.Linq;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.utils;
using UnityEngine;
using UnityEngine.UI;

public class SprayCanItem : MonoBehaviour, IPoolableGameObject
{
    [SerializeField] private Text name;
    [SerializeField] private GameObject selectedRoot;
    [SerializeField] private GameObject availableRoot;
    [SerializeField] private GameObject lockedRoot;

    public ButtonSymbol Button;

    [SerializeField] private Image sprayCanImage;
    [SerializeField] private Texture2D specular;
    [SerializeField] private Texture2D mask;
    [SerializeField] private LiverySprite[] paintCanSprites;

    [Serializable]
    internal class LiverySprite
    {
        [SerializeField] internal LiverySlot slot;
        [SerializeField] internal Sprite sprite;
    }

    [SerializeField] private RoosterSymbol isNewRooster;

    public enum State
    {
        Locked,
        Available,
        Selected,
        NewlyAvailable,
        NewAndSelected,
    }

    public SkinConfig Skin { get; private set; }

    public event Action<SkinConfig> SkinSelected;

    public PooledGameObject PooledObject { get; private set; }
    
    private void Awake()
    {
        PooledObject = gameObject.AddMissingComponent<PooledGameObject>();
        // Copies the material so tinting one item does not change every image that shares the
        // original material.
        sprayCanImage.material = Instantiate(sprayCanImage.material);
        Button.SetOnClick(HandleClick);
    }

    private void HandleClick()
    {
        if (SkinSelected != null)
        {
            SkinSelected(Skin);
        }
    }

    public void OnPoolAwake()
    {
    }

    public void OnPoolSleep()
    {
    }

    GameObject IPoolableGameObject.gameObject
    {
        get { return gameObject; }
    }

    public void Setup(SkinConfig skin)
    {
        Skin = skin;
        
        if (name && skin.name != null)
        {
            name.text = Lang.Tran(skin.name);
        }

        if (paintCanSprites != null)
        {
            int liveries = skin.liveries;
            foreach (var liverySprite in paintCanSprites)
            {
                // The first entry whose slot bit is set in liveries wins, so array order matters.
                // For example, with liveries 0b101 and entries for slots 2 then 0, slot 2's sprite
                // is used. If no entry matches, the sprite keeps its previous value.
                if ((liveries & (1 << (int) liverySprite.slot)) != 0)
                {
                    sprayCanImage.sprite = liverySprite.sprite;
                    break;
                }
            }
        }

        // Missing colours fall back to the first one. With one colour all three are equal, and
        // with two colours c2 stays equal to c0. ElementAtOrDefault gives the default colour when
        // the array is empty.
        var c0 = skin.colours.ElementAtOrDefault(0);
        var c1 = c0;
        var c2 = c0;
        if (skin.colours.Length >= 2)
        {
            c1 = skin.colours[1];
        }
        if (skin.colours.Length >= 3)
        {
            c2 = skin.colours[2];
        }
        // c2 is passed in the second colour position and c1 in the third. The same material
        // instance is given as both source and target.
        VehicleSpriteUtil.SetupColours(sprayCanImage.material, mask, specular,
            c0,
            c2,
            c1,
            skin.brightness,
            sprayCanImage.material);
    }

    public void SetState(State state)
    {
        // The combined states map onto the basic ones. NewAndSelected shows the selected root and
        // NewlyAvailable shows the available root, and both also turn on the new marker.
        GameObjectUtils.SetActiveIfExists(selectedRoot,
            state == State.Selected || state == State.NewAndSelected);
        
        GameObjectUtils.SetActiveIfExists(availableRoot,
            state == State.Available ||  state == State.NewlyAvailable);
        
        GameObjectUtils.SetActiveIfExists(lockedRoot,
            state == State.Locked);

        if (isNewRooster)
        {
            isNewRooster.Setup(state == State.NewlyAvailable || state == State.NewAndSelected);
        }
    }
}
