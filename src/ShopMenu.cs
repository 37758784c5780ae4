/*
 * Shop dialog that shows the ShopItemList, or a blocked container instead when in-app purchases
 * are flagged as blocked, and forwards the traffic source and refreshes to the list.
 */
using com.torvinex.pangolin.ui;
using UnityEngine;

public class ShopMenu : BaseDialog {
    [SerializeField]
    private ShopItemList shopItemList;

    [SerializeField]
    private GameObject iAPBlockedContainer;

    public ShopItemList ItemList {
        get {
            return shopItemList;
        }
    }

    public override void Init(RootUI rootUI) {
        base.Init(rootUI);

        // Read once at Init; the list and the blocked container are always toggled opposite each
        // other.
        var iAPBlocked = PlayerPrefKeys.BlockedIAPValueCached;
        shopItemList.gameObject.SetActive(!iAPBlocked);
        iAPBlockedContainer.gameObject.SetActive(iAPBlocked);
    }

    public void SetTrafficSource(string trafficSource) {
        if (shopItemList) {
            shopItemList.SetTrafficSource(trafficSource);
        }
    }

    public override void MovedDialogToTop(bool playTransition = true) {
        base.MovedDialogToTop(playTransition);
        // Refreshes the list only when the dialog is brought to the top without a transition.
        if (!playTransition && shopItemList) {
            shopItemList.Refresh();
        }
    }

    protected override bool CanCloseFromEscKey {
        get {
            return true;
        }
    }

    protected override string AppViewName {
        get {
            return gameObject.name;
        }
    }
}
