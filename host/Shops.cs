using UnityEngine;
using UnityEngine.UI;
using Make = Build;

/// <summary>
/// The shop panels (hearts shop, suits shop, settings, the old users' popup) and the billing
/// manager: every child their scripts look up, inspector fields, and each button wired to the
/// method it exists for. Scripts wake later, in Engine.StartScene.
/// </summary>
internal static class Shops
{
    /// <summary>Space between two suits on the shop's scroll panel.</summary>
    const float SuitSpacing = 400f;

    /// <summary>The settings' restore button, for GameManager.restoreIAP.</summary>
    public static RestoreIAPButtonScript RestoreButton;

    public static void Build(Transform canvas)
    {
        OpenIABManager iab = Make.Obj("OpenIABManager", null).AddComponent<OpenIABManager>();
        Store store = BuildStore(canvas, iab);
        BuildSkins(canvas);
        BuildSettings(canvas, iab, store);
        BuildPopup(canvas);
    }

    /// <summary>
    /// A video button: marks its panel's press, then shows the rewarded video. The video script
    /// sits on the panel, which stays active: hiding the button when the video starts must not
    /// unsubscribe the handler that resumes the game when it ends.
    /// </summary>
    static void VideoButton(string name, Transform panel, UnityEngine.Events.UnityAction pressed, string text)
    {
        Button button = Make.Btn(name, panel, pressed);
        RewardedVideoScript video = panel.gameObject.AddComponent<RewardedVideoScript>();
        video.videoButton = button.gameObject;
        button.onClick.AddListener(video.ButtonClicked);
        Make.Label(name + "Text", button.transform, text);
    }

    static Store BuildStore(Transform canvas, OpenIABManager iab)
    {
        Transform holder = Make.Obj("StoreHolder", canvas).transform;
        Store store = holder.gameObject.AddComponent<Store>();
        store.iabManager = iab;
        Make.Img("Store_Background", holder, 720, 1280);
        Make.Label("Store_Title", holder, "Hearts");
        Make.Btn("Store_XButton", holder, () => GameManager.instance.SetStore());
        Make.Label("Store_10HeartsText", Make.Btn("Store_10HeartsButton", holder, store.Buy10Hearts).transform, "10 hearts $1.99");
        Make.Label("Store_25HeartsText", Make.Btn("Store_25HeartsButton", holder, store.Buy25Hearts).transform, "25 hearts");
        Make.Label("Store_100HeartsText", Make.Btn("Store_100HeartsButton", holder, store.Buy100Hearts).transform, "100 hearts");
        Make.Label("Store_RemoveAdsText", Make.Btn("Store_RemoveAdsButton", holder, store.RemoveAds).transform, "Remove ads");
        VideoButton("Store_WatchLife", holder, store.WatchPressed, "Free heart for a video");
        return store;
    }

    static void BuildSkins(Transform canvas)
    {
        Transform holder = Make.Obj("SkinsUIHolder", canvas).transform;
        Skins skins = holder.gameObject.AddComponent<Skins>();
        VideoButton("Skins_WatchGold", holder, skins.WatchPressed, "250 gold for a video");
        Make.Btn("Skins_XButton", holder, () => GameManager.instance.SetSkins());
        Make.Btn("Skins_LeftArrow", holder, skins.LeftButton);
        Make.Btn("Skins_RightArrow", holder, skins.RightButton);

        // Suit i sits at x = i * SuitSpacing on the scroll panel, and the last image is the
        // "Coming Soon..." entry; the panel scrolls the centred suit over the centre marker.
        Transform panel = Make.Obj("Skins_PanelHolder", holder, typeof(RectTransform)).transform;
        Transform scroll = Make.Obj("Skins_ScrollPanel", panel, typeof(RectTransform)).transform;
        scroll.gameObject.AddComponent<SuitsDrag>().skins = skins;
        skins.imageArr = new Image[(int)Suits.EmptySuitIdx + 1];
        for (int i = 0; i < skins.imageArr.Length; i++)
        {
            skins.imageArr[i] = Make.Img("Skins_" + (Suits)i, scroll, 300, 300);
            skins.imageArr[i].rectTransform.anchoredPosition = new Vector2(i * SuitSpacing, 0);
        }
        Make.Obj("Skins_CenterToCompare", panel, typeof(RectTransform));
        Make.Label("Skins_SkinTitle", panel);
        Make.Label("Skins_SkinDescription", panel);
        Make.Label("Skins_FunctionalDescription", panel);

        Make.Img("Skins_GoldImage", Make.Label("Skins_Gold", holder).transform, 40, 40);
        Make.Particles("Skins_BuyParticleSystem", holder);
        Transform choose = Make.Obj("Skins_ChooseHolder", holder).transform;
        Make.Btn("Skins_BuyButton", choose, skins.BuySuit);
        Make.Btn("Skins_PlayButton", choose, skins.PlaySuit);
        // Shown when the gold is short: the same buy call shakes the gold counter.
        Make.Btn("Skins_CantBuyButton", choose, skins.BuySuit);
        Make.Label("Skins_SkinAmountText", holder);
        Make.Img("Skins_SkinAmountIndicator", holder, 40, 40);
    }

    static void BuildSettings(Transform canvas, OpenIABManager iab, Store store)
    {
        Transform holder = Make.Obj("SettingsHolder", canvas).transform;
        Settings settings = holder.gameObject.AddComponent<Settings>();
        settings.onImage = Make.Art("Settings_On");
        settings.offImage = Make.Art("Settings_Off");
        Make.Img("Settings_Background", holder, 720, 1280);
        Make.Btn("Settings_XButton", holder, () => GameManager.instance.SetSettings());
        Make.Btn("Settings_SFXButton", holder, settings.SetSFX);
        Make.Btn("Settings_MusicButton", holder, settings.SetMusic);
        Make.Label("Settings_SFXText", holder);
        Make.Label("Settings_MusicText", holder);
        Make.Img("Settings_SFXRect", holder, 200, 80);
        Make.Img("Settings_MusicRect", holder, 200, 80);
        Make.Btn("Settings_RemoveAdsButton", holder, store.RemoveAds);
        Button restore = Make.Btn("Settings_RestoreIAPButton", holder, null);
        RestoreButton = restore.gameObject.AddComponent<RestoreIAPButtonScript>();
        RestoreButton.iabManager = iab;
        restore.onClick.AddListener(RestoreButton.ButtonClicked);
    }

    static void BuildPopup(Transform canvas)
    {
        Transform holder = Make.Obj("PopupCanvas", canvas).transform;
        V2Popup popup = holder.gameObject.AddComponent<V2Popup>();
        Make.Img("Popup_Background", holder, 720, 1280);
        Make.Label("Popup_Text", holder, "The new version is here!");
        Make.Btn("Popup_Button", holder, popup.ActivateV2);
    }
}

/// <summary>
/// What the engine's scroll view and its event trigger do for the suits panel while the shop shows
/// it: a touch begins the drag (Skins.StartDrag), a move scrolls the panel by the finger's x, a
/// release ends the drag (Skins.EndDrag), after which Skins settles on a suit by itself.
/// </summary>
internal class SuitsDrag : MonoBehaviour
{
    public Skins skins;

    void Update()
    {
        if (Input.touchCount == 0)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        RectTransform panel = (RectTransform)transform;
        switch (touch.phase)
        {
            case TouchPhase.Began:
                skins.StartDrag();
                break;
            case TouchPhase.Moved:
                panel.anchoredPosition += new Vector2(touch.deltaPosition.x, 0);
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                skins.EndDrag();
                break;
        }
    }
}
