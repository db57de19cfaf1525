/*
 * Runs a suit store screen: a horizontal strip of suit images snaps to whichever image is nearest
 * a center marker, and that index drives the title, description, price and which of the buy,
 * can't-buy and play buttons are shown. Ownership and gold are read and written through
 * SavedParameters by string key. Gold purchases deduct and save at once, two suits are bought
 * through IAP.Purchase callbacks, and a rewarded-video handler grants 250 gold once. Update does
 * nothing until ActivateSkinsStore sets isSkins, and that method subscribes event handlers, some
 * of which DisableSkinsStore removes again. Awake finds every UI child by a fixed name, so the
 * scene hierarchy must match those names.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Prime31;
using QUADETRA.POAIAP;
using POA.POACockpit;
using POA.POAUtils;
using QUADETRA.QUADETRALogger;

public class Skins : MonoBehaviour
{
    #region IAP Event
    /// <summary>
    /// ActivateSkinsStore adds ActivatePleaseWait to this static event and DisableSkinsStore
    /// removes it, so the two calls must stay paired or the handler piles up.
    /// </summary>
    public static event Action IAPEventClicked;
    #endregion

    /// <summary>
    /// Set true once a rewarded video has paid out. After that the store keeps the video button
    /// hidden, and DisableSkinsStore detaches the video handler.
    /// </summary>
    public bool dontShowGoldAgain;
    public GameObject videoGoldButton;
    /// <summary>
    /// Set by WatchPressed and cleared by AddVideoGold, so a video reward only counts when the
    /// video was started from this store's button.
    /// </summary>
    public bool didWatch;

    /// <summary>
    /// True between ActivateSkinsStore and DisableSkinsStore. It gates all work in Update and the
    /// feedback after an IAP unlock.
    /// </summary>
    public bool isSkins;

    // Buttons
    public Button xButton;

    // Suits Title
    public Text skinsTitle;

    // Suits Description
    public Text skinsDesc;
    public Text skinsGold;

    // Suits Functional Description
    public Text skinsFuncDesc;

    // Suits Amount
    public Text skinsAmountText;
    public Image skinsGoldImage;
    public Image skinsAmountImage;

    // Suit Buy Cost
    public int currGoldBuyValue;

    // What to do when bought?
    public ParticleSystem skinsBuyParticleSystem;

    // Suits Choose Button Holder
    public GameObject skinsChooseHolder;
    public Button skinsBuyButton;
    public Button skinsPlayButton;
    public Button skinsCantBuyButton;

    // Holder
    public GameObject skinsPanelHolder;

    [Header("Skins Settings")]
    // scroll content parent (the scroll panel itself)
    public RectTransform scrollPanel;

    // The suits holder itself
    public Image[] imageArr;

    // For comparing to which image we want to see
    public RectTransform center;

    // Distance from each image to the middle
    public float[] distance;

    /// <summary>
    /// Integer spacing in anchored units between image 0 and image 1, computed once in Awake.
    /// </summary>
    public int bttnDistnace;
    /// <summary>
    /// World-space gap from the center marker to image 1, measured in Start. Update compares
    /// distance[] against it, in the same units, when a drag begins at either end of the strip.
    /// </summary>
    public float realBttnDistnace;

    /// <summary>
    /// Index of the image nearest the center, recomputed every frame by Update. It is the current
    /// selection.
    /// </summary>
    public int minButtonNum;
    /// <summary>
    /// Index the strip snaps to after a drag is released, chosen in Update from the direction of
    /// the drag.
    /// </summary>
    public int minButtonNumDrag;

    /// <summary>
    /// dragging is true only while the pointer is held. doingDrag stays true from StartDrag until
    /// LerpToBttn finishes the snap.
    /// </summary>
    bool dragging;
    bool doingDrag;
    /// <summary>
    /// Count of strip images, taken from imageArr in Awake.
    /// </summary>
    int bttnLength;

    /// <summary>
    /// Targets for the arrow buttons, clamped to 0..imageArr.Length-1 by RightButton and
    /// LeftButton.
    /// </summary>
    int nextRightSuitIdx;
    int nextLeftSuitIdx;
    bool isRightButton;
    bool isLeftButton;

    /// <summary>
    /// Index that was centered when the drag started. The drag logic looks at its neighbors.
    /// </summary>
    int currDragSuitIdx;

    /// <summary>
    /// Index whose labels are shown. SetSuit returns early when asked for this same index, so its
    /// default of 0 means a first SetSuit(0) would change nothing.
    /// </summary>
    int currSuitIdx;
    string currSuitString;

    /// <summary>
    /// Saved-parameter keys that DisplaySkinAmount counts. Its 20 entries match the "/20" shown in
    /// the counter text.
    /// </summary>
    string[] skinsPrefsStringArr;

    #region Unity MonoBehavior Functions

    /// <summary>
    /// Fills the key list, resets flags and looks up every UI part by child name. A missing child
    /// makes FindChild return null, and the following .gameObject or GetComponent call then throws.
    /// imageArr comes from the inspector and needs at least two entries, because imageArr[1] is
    /// read here.
    /// </summary>
    void Awake()
    {
        // These strings must equal the keys used by SetSuit's currSuitString values and by
        // SavedParameters, or DisplaySkinAmount will miss unlocked suits.
        skinsPrefsStringArr = new string[20];
        skinsPrefsStringArr[0] = "TomSuit";
        skinsPrefsStringArr[1] = "YodaSuit";
        skinsPrefsStringArr[2] = "PimpSuit";
        skinsPrefsStringArr[3] = "FartmanSuit";
        skinsPrefsStringArr[4] = "DiscoSuit";
        skinsPrefsStringArr[5] = "AliceSuit";
        skinsPrefsStringArr[6] = "MajorLazerSuit";
        skinsPrefsStringArr[7] = "CaptainSuit";
        skinsPrefsStringArr[8] = "HulkSuit";
        skinsPrefsStringArr[9] = "IronSuit";
        skinsPrefsStringArr[10] = "SupermanSuit";
        skinsPrefsStringArr[11] = "BuzzSuit";
        skinsPrefsStringArr[12] = "DonaldSuit";
        skinsPrefsStringArr[13] = "FredSuit";
        skinsPrefsStringArr[14] = "AshSuit";
        skinsPrefsStringArr[15] = "WinnieSuit";
        skinsPrefsStringArr[16] = "PP8Suit";
        skinsPrefsStringArr[17] = "ThorSuit";
        skinsPrefsStringArr[18] = "NyanSuit";
        skinsPrefsStringArr[19] = "LeiaSuit";

        // All motion flags start cleared, so Update does not begin moving the strip until a button
        // or drag sets them.
        doingDrag = false;
        dragging = false;
        isRightButton = false;
        isLeftButton = false;

        dontShowGoldAgain = false;
        didWatch = false;

        // The video-gold button is toggled later by ActivateSkinsStore and DisableVideoButton.
        videoGoldButton = transform.FindChild("Skins_WatchGold").gameObject;

        // Find and assign component
        xButton = transform.FindChild("Skins_XButton").GetComponent<Button>();
        skinsPanelHolder = transform.FindChild("Skins_PanelHolder").gameObject;
        scrollPanel = skinsPanelHolder.transform.FindChild("Skins_ScrollPanel").GetComponent<RectTransform>();
        center = skinsPanelHolder.transform.FindChild("Skins_CenterToCompare").GetComponent<RectTransform>();

        skinsTitle = skinsPanelHolder.transform.FindChild("Skins_SkinTitle").GetComponent<Text>();
        skinsDesc = skinsPanelHolder.transform.FindChild("Skins_SkinDescription").GetComponent<Text>();
        skinsGold = transform.FindChild("Skins_Gold").GetComponent<Text>();
        skinsGoldImage = skinsGold.transform.FindChild("Skins_GoldImage").GetComponent<Image>();
        skinsFuncDesc = skinsPanelHolder.transform.FindChild("Skins_FunctionalDescription").GetComponent<Text>();

        skinsBuyParticleSystem = transform.FindChild("Skins_BuyParticleSystem").GetComponent<ParticleSystem>();

        skinsChooseHolder = transform.FindChild("Skins_ChooseHolder").gameObject;
        skinsBuyButton = skinsChooseHolder.transform.FindChild("Skins_BuyButton").GetComponent<Button>();
        skinsPlayButton = skinsChooseHolder.transform.FindChild("Skins_PlayButton").GetComponent<Button>();
        skinsCantBuyButton = skinsChooseHolder.transform.FindChild("Skins_CantBuyButton").GetComponent<Button>();

        skinsAmountText = transform.FindChild("Skins_SkinAmountText").GetComponent<Text>();
        skinsAmountImage = transform.FindChild("Skins_SkinAmountIndicator").GetComponent<Image>();

        // distance gets one slot per image, and Update refills it every frame.
        bttnLength = imageArr.Length;
        distance = new float[bttnLength];

        // Gets the integer distance to the next Button
        // This length does not change
        bttnDistnace = (int)Mathf.Abs(imageArr[1].GetComponent<RectTransform>().anchoredPosition.x
                        - imageArr[0].GetComponent<RectTransform>().anchoredPosition.x);

        // Fills the labels for index 1 before the store is first shown.
        SetSuit(1);
    }

    /// <summary>
    /// Measured in Start rather than Awake, so the world positions reflect layout at that point.
    /// For example, a center at x=400 and image 1 at x=700 give 300.
    /// </summary>
    void Start()
    {
        // Gets the "Float" distance to the next Button
        // Could be changed when screen gets bigger or smaller
        realBttnDistnace = Mathf.Abs(center.GetComponent<RectTransform>().position.x - imageArr[1].GetComponent<RectTransform>().position.x);
    }
    
    /// <summary>
    /// Subscribes AddVideoGold so the rewarded-video finish event reaches this store while it is in
    /// use.
    /// </summary>
    void AssignToVideo()
    {
        // Removed first, so opening the store again does not add the handler twice.
        AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent -= AddVideoGold;
        AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent += AddVideoGold;
    }

    /// <summary>
    /// Called from DisableSkinsStore only after the reward has been granted.
    /// </summary>
    void DeassignFromVideo()
    {
        AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent -= AddVideoGold;
    }

    #endregion

    #region Skins Called On Activation / Deactivation Of Skins Hud
    /// <summary>
    /// Makes the store visible and interactive. It decides whether to offer the video, rebuilds the
    /// buttons for the suit in view and refreshes the unlocked count.
    /// </summary>
    public void ActivateSkinsStore()
    {
        isSkins = true;

        // Sets the Skins hud to visible
        foreach (Transform child in this.transform)
            child.gameObject.SetActive(true);

        // Sets the buttons to active
        xButton.enabled = true;
 
        // Once the 250-gold reward has been given, the video offer stays hidden for the life of
        // this object.
        if (dontShowGoldAgain)
        {
            videoGoldButton.SetActive(false);
        }

        else
        {
            // Ad availability is checked each time the store opens, so the button appears only
            // when a rewarded video can be shown now.
            bool videoCheck = SyncObject<AdsManager>.Instance.HasRewardedVideo();

            if (videoCheck)
            { 
                videoGoldButton.SetActive(true);

            }

            else
            {
                videoGoldButton.SetActive(false);
            }

            // The handler is attached even when no video is available. Removing it before adding
            // keeps repeated openings to a single subscription.
            AssignToVideo();
        }

        // The "Coming Soon..." entry uses the overload that hides every button. All other indices
        // rebuild the buttons from the saved lock state of the current suit.
        if (currSuitIdx == (int) Suits.EmptySuitIdx)
        {
            ChooseSuitButton();
        }

        else
        {
            // The buttons are rebuilt on every opening because gold or ownership may have changed
            // while the store was closed. The title color last set by SetSuit tints the play
            // button.
            ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);
        }

        // Recounts unlocked suits from the saved keys each time the store opens.
        DisplaySkinAmount();
        // Every call adds one more subscription, so each activation needs a matching
        // DisableSkinsStore.
        IAPEventClicked += ActivatePleaseWait;
    }

    // Called outside to "Ready" 
    public void DisableSkinsStore()
    {
        // Clearing isSkins stops Update from moving the strip or changing labels while the store
        // is hidden.
        isSkins = false;
        xButton.enabled = false;

        // When the reward has not been granted yet, the video handler stays subscribed after the
        // store closes.
        if (dontShowGoldAgain)
        {
            DeassignFromVideo();
        }

        // Gets the last suit index
        // This for when you force it back to that request
        int lastSuitIndex = SavedParameters.GetParameter("CurrentSuit");

        // Gets the last suit index in scroller
        // The - x position to the suit
        Vector2 anchorPos = imageArr[lastSuitIndex].GetComponent<RectTransform>().anchoredPosition;
        // The panel is moved to minus the image's anchored x, which puts that image at the panel
        // origin. For example, an image at x=600 sends the panel to -600. The saved CurrentSuit
        // must be a valid index into imageArr. Labels catch up through SetSuit on the next Update
        // after the store reopens.
        ForceToSuit(-anchorPos.x);

        // Sets the skins hud to not visible
        foreach (Transform child in this.transform)
            child.gameObject.SetActive(false);

        IAPEventClicked -= ActivatePleaseWait;
    }

    #endregion

    /// <summary>
    /// Runs every frame while the store is open. It measures each image's distance to the center,
    /// picks the nearest index and a drag target, advances any pending snap or arrow move, then
    /// shows the nearest suit.
    /// </summary>
    void Update()
    {
        if (isSkins)
        {
            // Calculates all the distances
            for (int i = 0; i < imageArr.Length; i++)
            {
                // Distances use world positions, so they share units with realBttnDistnace and not
                // with the anchored coordinates used for snapping.
                distance[i] = Mathf.Abs(center.GetComponent<RectTransform>().position.x - imageArr[i].GetComponent<RectTransform>().position.x);
            }

            // The minimum distance that the center has
            float minDistance = Mathf.Min(distance);

            // Finds the Index i which is the min distance
            for (int i = 0; i < imageArr.Length; i++)
            {
                // This block does not depend on i and gives the same result on every pass. At
                // either end of the strip its return leaves Update for the frame, so minButtonNum
                // and SetSuit are not updated until the drag is released.
                if (dragging)
                {
                    // This check to see if we're more than 1/2 way to a bttn
                    // in which if we are then we know to re-Lerp back to the one that was beginning dragging
                    // otherwise, if we're not halfway, we know to re-Lerp to the next bttn
                    if (currDragSuitIdx == 0)
                    {
                        // The only neighbor is image 1. If it is still farther than one spacing
                        // from the center, the drag went away from it and the strip returns to 0.
                        // Otherwise it moves on. With a spacing of 300, a distance of 320 keeps 0
                        // and 250 picks 1.
                        if (distance[currDragSuitIdx + 1] > realBttnDistnace)
                        {
                            minButtonNumDrag = currDragSuitIdx;
                        }

                        else
                        {
                            minButtonNumDrag = currDragSuitIdx + 1;
                        }

                        return;
                    }

                    if (currDragSuitIdx == imageArr.Length - 1)
                    {
                        // This mirrors the start-of-strip case using the left neighbor of the last
                        // image.
                        if (distance[currDragSuitIdx - 1] > realBttnDistnace)
                        {
                            minButtonNumDrag = currDragSuitIdx;
                        }

                        else
                        {
                            minButtonNumDrag = currDragSuitIdx - 1;
                        }

                        return;
                    }

                    // First check which of the two Buttons are greater
                    float bttnDist1 = distance[currDragSuitIdx - 1];
                    float bttnDist2 = distance[currDragSuitIdx + 1];

                    // In the middle of the strip, the neighbor now closer to the center shows the
                    // drag direction. For example, 280 against 320 picks the left one. A tie picks
                    // the right one.
                    if (bttnDist1 < bttnDist2)
                    {
                        minButtonNumDrag = currDragSuitIdx - 1;
                    }

                    else
                    {
                        minButtonNumDrag = currDragSuitIdx + 1;
                    }
                }

                // Equality with the minimum is tested on every pass, so on a tie the highest
                // matching index wins.
                if (minDistance == distance[i])
                {
                    minButtonNum = i;
                }
            }

            // The movement checks run before SetSuit, so the labels show the index that was
            // nearest before this frame's move.
            CheckDrag();
            CheckRightButton();
            CheckLeftButton();

            SetSuit(minButtonNum);
        }
    }

    #region Slider Functionality

    /// <summary>
    /// Once the pointer is released but the snap is not finished, the strip keeps easing toward the
    /// drag target each frame until LerpToBttn clears doingDrag.
    /// </summary>
    void CheckDrag()
    {
        if (!dragging && doingDrag)
        {
            // The negated anchored x is the panel offset that centers that image, the same rule
            // ForceToSuit uses.
            LerpToBttn(imageArr[minButtonNumDrag].GetComponent<RectTransform>(),
                -imageArr[minButtonNumDrag].GetComponent<RectTransform>().anchoredPosition.x);
        }
    }

    /// <summary>
    /// Arrow moves wait while a drag snap is in progress, because both would write the panel
    /// position in the same frame.
    /// </summary>
    void CheckRightButton()
    {
        if (isRightButton && !doingDrag)
        {
            LerpToBttn(imageArr[nextRightSuitIdx].GetComponent<RectTransform>(), 
                -imageArr[nextRightSuitIdx].GetComponent<RectTransform>().anchoredPosition.x);
        }
    }

    void CheckLeftButton()
    {
        if (isLeftButton && !doingDrag)
        {
            LerpToBttn(imageArr[nextLeftSuitIdx].GetComponent<RectTransform>(),
                -imageArr[nextLeftSuitIdx].GetComponent<RectTransform>().anchoredPosition.x);
        }
    }

    /// <summary>
    /// Jumps the panel instantly, with no easing, keeping its y.
    /// </summary>
    void ForceToSuit(float position)
    {
        scrollPanel.anchoredPosition = new Vector2(position, scrollPanel.anchoredPosition.y);
    }

    /// <summary>
    /// Each call moves the panel a fraction Time.deltaTime*15 of the remaining gap, about 0.25 at
    /// 60 fps. From -100 toward -400 that gives -175. The move counts as done when the target's
    /// anchored x lies within 1 of |newX|, which assumes images sit at non-negative x. Finishing
    /// clears every motion flag.
    /// </summary>
    void LerpToBttn(RectTransform targetRectTransform, float position)
    {
        float newX = Mathf.Lerp(scrollPanel.anchoredPosition.x, position, Time.deltaTime * 15.0f);
        Vector2 newPosition = new Vector2(newX, scrollPanel.anchoredPosition.y);

        scrollPanel.anchoredPosition = newPosition;

        // Utilities.InRange tests the target position against the band |newX|-1 to |newX|+1. Only
        // a pass through this test ends the motion.
        if (Utilities.InRange(targetRectTransform.anchoredPosition.x,
            Mathf.Abs(newX) - 1.0f, Mathf.Abs(newX) + 1.0f))
        {
            isRightButton = false;
            isLeftButton = false;
            dragging = false;
            doingDrag = false;
        }
    }

    #endregion

    #region Set Actual Suit 

    /// <summary>
    /// Matches the index against the Suits constants and, for a match, writes the labels, price,
    /// color, saved key and buttons for that suit. An index with no case changes nothing, not even
    /// currSuitIdx.
    /// </summary>
    void SetSuit(int suitIndex)
    {
        // Update calls this every frame, so the early return keeps the labels and buttons from
        // being rebuilt when the selection has not changed.
        if (currSuitIdx == suitIndex)
        {
            return;
        }

        switch (suitIndex)
        {
            // Default
            case (int) Suits.TomSuitIdx:
                // Title
                skinsTitle.text = "Major Tom";
                // The title color is reused later as the play-button tint and as the color of the
                // buy particles.
                skinsTitle.color = GameParameters.TOM_SKIN_COLOR;

                // Description
                skinsDesc.text = "Just a Tom";
                skinsGold.text = "FREE";

                skinsFuncDesc.text = string.Empty;

                // A value of -1 makes BuySuit return at once. The buttons for Tom depend only on
                // the saved value of "TomSuit".
                currGoldBuyValue = -1;
                currSuitIdx = suitIndex;
                currSuitString = "TomSuit";
                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Pimp Suit
            // No Powerup
            case (int) Suits.PimpSuitIdx:
                // Title
                skinsTitle.text = "P.I.M.P";
                skinsTitle.color = GameParameters.PIMP_SKIN_COLOR;

                // Description
                skinsDesc.text = "Pimp through space";
                // The price text and currGoldBuyValue are separate literals in every paid case and
                // must be changed together.
                skinsGold.text = "2000";

                // Buy Value Cost
                currGoldBuyValue = 2000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "PimpSuit";
                
                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Fartman Suit
            case (int) Suits.FartmanSuitIdx:
                // Title
                skinsTitle.text = "Big Boned Tom";
                skinsTitle.color = GameParameters.CARTMAN_SKIN_COLOR;

                // Description
                skinsDesc.text = "I'm so beefcake, I can't fit through space";
                skinsGold.text = "3000";

                // Buy Value Cost
                currGoldBuyValue = 3000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "FartmanSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Disco Suit
            case (int)Suits.DiscoSuitIdx:
                // Title
                skinsTitle.text = "Tom Spavolta";
                skinsTitle.color = GameParameters.DISCO_SKIN_COLOR;

                // Description
                skinsDesc.text = "Disco time!";
                skinsGold.text = "4000";

                // Buy Value Cost
                currGoldBuyValue = 4000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "DiscoSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Alice Suit
            case (int) Suits.AliceSuitIdx:
                // Title
                skinsTitle.text = "Wonder Tom";
                skinsTitle.color = GameParameters.ALICE_SKIN_COLOR;

                // Description
                skinsDesc.text = "Take a trip in Wonder-Space!";
                skinsGold.text = "5000";

                // Buy Value Cost
                currGoldBuyValue = 5000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "AliceSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Major Laser Suit
            case (int) Suits.MajorLazerSuitIdx:
                // Title
                skinsTitle.text = "Lazer Tom";
                skinsTitle.color = GameParameters.MAJOR_SKIN_COLOR;

                // Description
                skinsDesc.text = "I have a 'giant-lazer'";
                skinsGold.text = "6000";

                // Buy Value Cost
                currGoldBuyValue = 6000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "MajorLazerSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Captain Suit
            case (int) Suits.CaptainSuitIdx:
                // Title
                skinsTitle.text = "Tom'urca";
                skinsTitle.color = GameParameters.CAPTAIN_SKIN_COLOR;

                // Description
                skinsDesc.text = "I rule da galaxy!";
                skinsGold.text = "7000";

                // Buy Value Cost
                currGoldBuyValue = 7000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "CaptainSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Fred Suit
            case (int) Suits.FredSuitIdx:
                // Title
                skinsTitle.text = "Flintom";
                skinsTitle.color = GameParameters.FRED_SKIN_COLOR;

                // Description
                skinsDesc.text = "Travel through space and time";
                // The same pattern holds in every paid case: the displayed string and the gold
                // value hold the same number.
                skinsGold.text = "10000";

                // Buy Value Cost
                currGoldBuyValue = 10000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "FredSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Superman Suit
            case (int) Suits.SupermanSuitIdx:
                // Title
                skinsTitle.text = "Kripto-Tom";
                skinsTitle.color = GameParameters.SUPERMAN_SKIN_COLOR;

                // Description
                skinsDesc.text = "I <3 Louis Lame";
                skinsGold.text = "15000";

                // Buy Value Cost
                currGoldBuyValue = 15000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "SupermanSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Iron Suit
            case (int)Suits.IronSuitIdx:
                // Title
                skinsTitle.text = "Aluminium Tom";
                skinsTitle.color = GameParameters.IRON_SKIN_COLOR;

                // Description
                skinsDesc.text = "Rust in space";
                skinsGold.text = "20000";

                // Buy Value Cost
                currGoldBuyValue = 20000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "IronSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Leia Suit
            case (int) Suits.LeiaSuitIdx:
                // Title
                skinsTitle.text = "Princess Toma";
                skinsTitle.color = GameParameters.LEIA_SKIN_COLOR;

                // Description
                skinsDesc.text = "Look, I am your sister";
                skinsGold.text = "22500";

                // Buy Value Cost
                currGoldBuyValue = 22500;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "LeiaSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Ash Suit
            case (int) Suits.AshSuitIdx:
                // Title
                skinsTitle.text = "Poke'tom";
                skinsTitle.color = GameParameters.ASH_SKIN_COLOR;

                // Description
                skinsDesc.text = "Gotta avoid em' all!";
                skinsGold.text = "25000";

                // Buy Value Cost
                currGoldBuyValue = 25000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "AshSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Hulk Suit
            case (int) Suits.HulkSuitIdx:
                // Title
                skinsTitle.text = "The Tulk";
                skinsTitle.color = GameParameters.HULK_SKIN_COLOR;

                // Description
                skinsDesc.text = "The green beast-ronaut";
                skinsGold.text = "30000";

                // Buy Value Cost
                currGoldBuyValue = 30000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "HulkSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Winnie Suit
            case (int) Suits.WinnieSuitIdx:
                // Title
                skinsTitle.text = "Winnie the Astronaut";
                skinsTitle.color = GameParameters.WINNIE_SKIN_COLOR;

                // Description
                skinsDesc.text = "Fuel is my honey";
                skinsGold.text = "40000";

                // Buy Value Cost
                currGoldBuyValue = 40000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "WinnieSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Yoda Suit
            case (int) Suits.YodaSuitIdx:
                // Title
                skinsTitle.text = "Toda";
                skinsTitle.color = GameParameters.YODA_SKIN_COLOR;

                // Description
                skinsDesc.text = "May the thrusters be with you";
                skinsGold.text = "50000";

                // Buy Value Cost
                currGoldBuyValue = 50000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "YodaSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // PP8 Suit
            case (int) Suits.PP8SuitIdx:
                // Title
                skinsTitle.text = "TT8";
                skinsTitle.color = GameParameters.PP8_SKIN_COLOR;

                // Description
                skinsDesc.text = "%@#!%!#^ ^@#&^!# !&%$"; // symbols lol
                skinsGold.text = "60000";

                // Buy Value Cost
                currGoldBuyValue = 60000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "PP8Suit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Buzz Suit
            case (int) Suits.BuzzSuitIdx:
                // Title
                skinsTitle.text = "Tuzz LightBeer";
                skinsTitle.color = GameParameters.BUZZ_SKIN_COLOR;

                // Description
                skinsDesc.text = "To beer or not to beer";
                skinsGold.text = "70000";

                // Buy Value Cost
                currGoldBuyValue = 70000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "BuzzSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Thor Suit
            case (int) Suits.ThorSuitIdx:
                // Title
                skinsTitle.text = "Thom of Asgard";
                skinsTitle.color = GameParameters.THOR_SKIN_COLOR;

                // Description
                skinsDesc.text = "Hammer Time!";
                skinsGold.text = "80000";

                // Buy Value Cost
                currGoldBuyValue = 80000;

                skinsFuncDesc.text = string.Empty;

                currSuitIdx = suitIndex;
                currSuitString = "ThorSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                break;
            // Donald Suit
            // IAP 2.99 - Double Gold
            case (int)Suits.DonaldSuitIdx:
                // Title
                skinsTitle.text = "Tomald Trump";
                skinsTitle.color = GameParameters.DONALD_SKIN_COLOR;

                // Description
                skinsDesc.text = "** Gold Doubler **";
                skinsGold.text = "$ 2.99";

                skinsFuncDesc.text = string.Empty;

                // -2 marks this suit for the IAP path: ChooseSuitButton shows the buy button
                // without any gold check, and BuySuit calls BuyTomaldTrump.
                currGoldBuyValue = -2;

                currSuitIdx = suitIndex;
                currSuitString = "DonaldSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);
                break;
            // Nyan Suit
            // IAP 3.99 - Double Lives
            case (int)Suits.NyanSuitIdx:
                // Title
                skinsTitle.text = "Tomyan";
                skinsTitle.color = GameParameters.NYAN_SKIN_COLOR;

                // Description
                skinsDesc.text = "** Double Lives **";
                skinsGold.text = "$ 3.99";

                skinsFuncDesc.text = string.Empty;

                // -3 marks the second IAP suit, which BuySuit routes to BuyNyan.
                currGoldBuyValue = -3;

                currSuitIdx = suitIndex;
                currSuitString = "NyanSuit";

                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);
                break;
            // Coming Soon
            case (int) Suits.EmptySuitIdx:
                // Title
                skinsTitle.text = "Coming Soon...";
                skinsTitle.color = GameParameters.COLOR_WHITE;

                // Description
                skinsDesc.text = "More suits will be added soon!";
                // The gold text is blank for this entry, and the parameterless ChooseSuitButton
                // below hides it anyway.
                skinsGold.text = string.Empty;

                skinsFuncDesc.text = string.Empty;

                currGoldBuyValue = -1;

                currSuitIdx = suitIndex;
                // An empty key means no saved state is looked up for this entry.
                currSuitString = string.Empty;

                ChooseSuitButton();
                break;
        }
    }

    #endregion

    #region Buttons For Suits

    /// <summary>
    /// Only sets the target and flag. Update then moves the strip through CheckRightButton. The
    /// target is clamped, so with 20 images a press at index 19 stays at 19.
    /// </summary>
    public void RightButton()
    {
        isLeftButton = false;
        isRightButton = true;

        nextRightSuitIdx = minButtonNum + 1;

        if (nextRightSuitIdx > imageArr.Length - 1)
        {
            nextRightSuitIdx = imageArr.Length - 1;
        }

        SoundManager.Instance.PlaySound(SoundManager.Instance.swipeShop);
    }

    public void LeftButton()
    {
        isRightButton = false;
        isLeftButton = true;

        // At index 0 the target stays 0, so the press only plays the sound.
        nextLeftSuitIdx = minButtonNum - 1;

        if (nextLeftSuitIdx < 0)
        {
            nextLeftSuitIdx = 0;
        }

        SoundManager.Instance.PlaySound(SoundManager.Instance.swipeShop);
    }

    /// <summary>
    /// Records the starting index for the direction logic in Update and raises both drag flags.
    /// </summary>
    public void StartDrag()
    {
        currDragSuitIdx = minButtonNum;
        doingDrag = true;
        dragging = true;
    }

    /// <summary>
    /// doingDrag stays true, so CheckDrag snaps to minButtonNumDrag on the following frames.
    /// </summary>
    public void EndDrag()
    {
        dragging = false;
        SoundManager.Instance.PlaySound(SoundManager.Instance.swipeShop);
    }

    // Overload so some show no buttons
    void ChooseSuitButton(string stringToCheck, int suitIdx, Color32 selectedColor)
    {
        // For a locked suit, the play button is hidden and the price is shown. IAP suits always
        // get the buy button. Gold suits get buy or can't-buy from current gold: 1500 gold against
        // a 2000 price leaves -500, so can't-buy is shown. For -1, neither buy button is changed.
        if (SavedParameters.GetParameter(stringToCheck) == (int) SuitValue.LockedSuit)
        {
            skinsPlayButton.gameObject.SetActive(false);
            skinsGoldImage.enabled = true;
            skinsGold.enabled = true;

            // Check to see if IAP.... else check gold....
            if (currGoldBuyValue == -2 || currGoldBuyValue == -3)
            {
                skinsCantBuyButton.gameObject.SetActive(false);
                skinsBuyButton.gameObject.SetActive(true);
            }

            // Check buy value to see if can buy with current gold
            if (currGoldBuyValue > 0)
            {
                int currGold = SavedParameters.GetParameter("Gold");
                int goldAfterBuy = currGold - currGoldBuyValue;
                if (goldAfterBuy < 0)
                {
                    skinsBuyButton.gameObject.SetActive(false);
                    skinsCantBuyButton.gameObject.SetActive(true);
                }

                else
                {
                    skinsBuyButton.gameObject.SetActive(true);
                    skinsCantBuyButton.gameObject.SetActive(false);
                }
            }

        }

        // An unlocked suit hides both buy buttons and the price, and shows play tinted with the
        // suit color. A saved value that is neither locked nor unlocked leaves the buttons as they
        // were.
        if (SavedParameters.GetParameter(stringToCheck) == (int) SuitValue.UnlockedSuit)
        {
            skinsCantBuyButton.gameObject.SetActive(false);
            skinsBuyButton.gameObject.SetActive(false);
            skinsGoldImage.enabled = false;
            skinsGold.enabled = false;

            skinsPlayButton.gameObject.SetActive(true);
            skinsPlayButton.GetComponent<Image>().color = selectedColor;
        }
        
        // To not show gold when showing special Iap suit
        if (stringToCheck == "DonaldSuit" || stringToCheck == "NyanSuit")
        {
            // The dollar price text stays visible for IAP suits, but the gold coin icon is hidden.
            skinsGoldImage.enabled = false;
        }

    }

    // Overload so none show any buttons
    void ChooseSuitButton(bool dontChoose = true)
    {
        // Hides every purchase and play control. It is used for the entry with no suit to sell.
        skinsCantBuyButton.gameObject.SetActive(false);
        skinsBuyButton.gameObject.SetActive(false);
        skinsGoldImage.enabled = false;
        skinsGold.enabled = false;

        skinsPlayButton.gameObject.SetActive(false);
    }

    #endregion

    #region Buy And Play Suit Functionality

    /// <summary>
    /// Dispatches on currGoldBuyValue: -1 does nothing, -2 and -3 start IAP, and a positive value
    /// is a gold purchase.
    /// </summary>
    public void BuySuit()
    {
        // Don't want to buy/play "Coming Soon...."
        if (currGoldBuyValue == -1)
        {
            return;
        }

        // The IAP call only starts the purchase. DisplaySkinAmount at the end runs before the
        // result arrives, so the count is refreshed again in AddTrumpSuit or AddNyan.
        if (currGoldBuyValue == -2)
        {
            BuyTomaldTrump();
        }

        if (currGoldBuyValue == -3)
        {
            BuyNyan();
        }

        if (currGoldBuyValue > 0)
        {
            int currGold = SavedParameters.GetParameter("Gold");
            int goldAfterBuy = currGold - currGoldBuyValue;
            if (goldAfterBuy < 0)
            {
                // When gold is short, nothing is saved; the gold display shakes and an error sound
                // plays.
                MonoSingleton<GameManager>.instance.GoldUIHolder.ShakeGold();
                SoundManager.Instance.PlaySound(SoundManager.Instance.errorShop);
            }

            else
            {
                // The unlock and the reduced gold are both written before one SaveParameters call,
                // so they are saved together.
                SavedParameters.SetParamater(currSuitString, (int) SuitValue.UnlockedSuit);
                SavedParameters.SetParamater("Gold", goldAfterBuy);
                SavedParameters.SaveParameters();

                // The gold readout is refreshed from the just-saved value.
                MonoSingleton<GameManager>.instance.GoldUIHolder.SetGoldText();

                skinsBuyParticleSystem.startColor = skinsTitle.color;
                skinsBuyParticleSystem.Play();

                // Rebuilding the buttons now finds the suit unlocked and swaps buy for play.
                ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

                SoundManager.Instance.PlaySound(SoundManager.Instance.buyShop);
                FlurryAnalytics.logEvent("SkinUnlocked_" + currSuitString);
            }
        }

        DisplaySkinAmount();
    }

    /// <summary>
    /// Saves the chosen index as CurrentSuit, which DisableSkinsStore later reads to scroll back to
    /// it. It then loads that skin and starts the game.
    /// </summary>
    public void PlaySuit()
    {
        SavedParameters.SetParamater("CurrentSuit", currSuitIdx);
        SavedParameters.SaveParameters();

        MonoSingleton<GameManager>.instance.tomController.LoadSkin(currSuitIdx);
        MonoSingleton<GameManager>.instance.StartGame(false);
    }

    #region IAP

    /// <summary>
    /// Warns Cockpit before the purchase flow leaves the game and shows the wait overlay. The
    /// callback unlocks the suit only on success, but hides the overlay in both cases.
    /// </summary>
    public void BuyTomaldTrump()
    {
        Cockpit.WillLeaveForActions();
        ActivatePleaseWait();
        IAP.Purchase(IAPProductEnum.DoubleGold, (bool didSucceed) =>
        {
            if (didSucceed)
            {
                AddTrumpSuit();
            }
            
            MonoSingleton<GameManager>.instance.PleaseWaitHolder.SetPleaseWait(false);
        });
    }

    /// <summary>
    /// Same flow as BuyTomaldTrump, for the double-lives product.
    /// </summary>
    public void BuyNyan()
    {
        Cockpit.WillLeaveForActions();
        ActivatePleaseWait();
        IAP.Purchase(IAPProductEnum.DoubleLives, (bool didSucceed) =>
        {
            if (didSucceed)
            {
                AddNyan();
            }

            MonoSingleton<GameManager>.instance.PleaseWaitHolder.SetPleaseWait(false);
        });
    }

    /// <summary>
    /// Unlocks "DonaldSuit" only when it is still locked, so a repeated call neither saves nor logs
    /// again.
    /// </summary>
    public void AddTrumpSuit()
    {
        if (SavedParameters.GetParameter("DonaldSuit") == (int) SuitValue.LockedSuit)
        {
            SavedParameters.SetParamater("DonaldSuit", (int) SuitValue.UnlockedSuit);
            SavedParameters.SaveParameters();

            FlurryAnalytics.logEvent("SkinUnlocked_" + currSuitString);
        }

        // Visual and sound feedback is given only while the store is open. The saved unlock above
        // happens regardless.
        if (isSkins)
        {
            skinsBuyParticleSystem.startColor = skinsTitle.color;
            skinsBuyParticleSystem.Play();

            ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

            SoundManager.Instance.PlaySound(SoundManager.Instance.buyShop);
            DisplaySkinAmount();
        }
    }

    /// <summary>
    /// Same as AddTrumpSuit, for the "NyanSuit" key.
    /// </summary>
    public void AddNyan()
    {
        if (SavedParameters.GetParameter("NyanSuit") == (int) SuitValue.LockedSuit)
        {
            SavedParameters.SetParamater("NyanSuit", (int) SuitValue.UnlockedSuit);
            SavedParameters.SaveParameters();

            FlurryAnalytics.logEvent("SkinUnlocked_" + currSuitString);
        }

        if (isSkins)
        {
            skinsBuyParticleSystem.startColor = skinsTitle.color;
            skinsBuyParticleSystem.Play();

            ChooseSuitButton(currSuitString, currSuitIdx, skinsTitle.color);

            SoundManager.Instance.PlaySound(SoundManager.Instance.buyShop);
            DisplaySkinAmount();
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Handles the rewarded-video finish event. didWatch is cleared before watched is checked, so a
    /// video that was not completed still uses up the press. A completed one adds 250 gold, sets
    /// dontShowGoldAgain and hides the button.
    /// </summary>
    public void AddVideoGold(bool watched)
    {
        if (didWatch)
        {
            didWatch = false;

            if (watched)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.coinSE);
                MonoSingleton<GameManager>.instance.AddGold(250);
                // From here on ActivateSkinsStore hides the offer, and DisableSkinsStore detaches
                // this handler.
                dontShowGoldAgain = true;

                DisableVideoButton();

                SoundManager.Instance.SetFadeAudioListener();
                FlurryAnalytics.logEvent("VideoCompleted_250Gold");

                QUADETRA.QUADETRALogger.Logger.d("Adding Gold");
            }
        }
    }

    /// <summary>
    /// Marks that the video was started from this store, so the next finish event may pay out.
    /// </summary>
    public void WatchPressed()
    {
        didWatch = true;
    }

    /// <summary>
    /// Also runs whenever IAPEventClicked fires while the store is subscribed.
    /// </summary>
    void ActivatePleaseWait()
    {
        MonoSingleton<GameManager>.instance.PleaseWaitHolder.SetPleaseWait(true);
    }

    void DisableVideoButton()
    {
        videoGoldButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts keys whose saved value equals 1 and shows the result over a fixed total of 20. With 3
    /// unlocked suits it shows "3/20".
    /// </summary>
    void DisplaySkinAmount()
    {
        int skinsUnlocked = 0;
        foreach (string curString in skinsPrefsStringArr)
        {
            if (SavedParameters.GetParameter(curString) == 1)
            {
                skinsUnlocked++;
            }
        }

        skinsAmountText.text = skinsUnlocked.ToString() + "/20";
    }

}
