/*
 * Gathers a deck's child cards into an ordered list and, for rotation-navigated decks, lays them
 * on a circle around the deck and maps a yaw angle back to the card whose slot covers it. The
 * owning manager calls Initialize once, then toggles the deck with EnableWithScaleIn and Disable
 * or DisableWithScaleOut. Enabling arranges the circle when needed and scales the deck in along
 * its Y axis; only after that animation does IsInteractable report true. Card angles are stored
 * while arranging, so angle lookups depend on a prior enable, and card focus events restack
 * sibling order so the focused card draws last.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Each value keys one deck in the manager's dictionary and selects which extra cards Initialize
/// loads and which card is focused first.
/// </summary>
public enum MenuCardDeckType
{
    Main,
    LevelSelect,
    EndlessSelect,
    EndlessEndGamePanel,
    PauseSelect,
}

//each deck is a collection of cards that 
//arrange itself into a circle or rectangle
public class MenuCardDeck : MonoBehaviour 
{
    /// <summary>
    /// Set in the inspector; the manager indexes decks by this value, so two decks sharing it fail
    /// when registered.
    /// </summary>
    public MenuCardDeckType DeckType;
    /// <summary>
    /// RotationSelect makes the deck arrange into a circle and be read by player yaw; the manager
    /// also uses it to choose how focus is found.
    /// </summary>
    public MenuNavType NavType;
    /// <summary>
    /// Ordered as built in Initialize, text cards first and then level or endless cards; this order
    /// drives card angles and sibling order.
    /// </summary>
    public List<MenuCard> Cards {get; private set;}

    /// <summary>
    /// Looked up again by GetComponent in Initialize, replacing any inspector value; null when the
    /// deck has no horizontal layout.
    /// </summary>
    [SerializeField]
    [Tooltip("This is how many degrees from center that the deck's first card starts")]
    HorizontalLayoutGroup HorizontalLayout;

    /// <summary>
    /// Distance from the deck's origin to each card when arranged in a circle, in local units.
    /// </summary>
    [SerializeField]
    float Radius = 10;

    /// <summary>
    /// Total arc from the first card's centre to the last one's, shared by card count minus one
    /// gaps.
    /// </summary>
    [Range(30, 330)]
    [SerializeField]
    int DegreeSpread = 180; //in degrees

    /// <summary>
    /// Centre angle of each card in degrees, rebuilt by ArrangeCardsIntoCircle; empty until the
    /// deck has been enabled as a circle.
    /// </summary>
    Dictionary<MenuCard, float> CardAngleDict;

    MenuCardDeckManager DeckManager;

    /// <summary>
    /// Becomes true only when the scale-in finishes and false again in Disable.
    /// </summary>
    bool Interactable;

    /// <summary>
    /// Kept so a later enable can stop a shrink that would otherwise deactivate the object.
    /// </summary>
    Coroutine ScaleOutCoroutine;

    public void Initialize()
    {
        //find components
        DeckManager = GetComponentInParent<MenuCardDeckManager>();
        HorizontalLayout = GetComponent<HorizontalLayoutGroup>();
        CardAngleDict = new Dictionary<MenuCard, float>();

        //initialize cards
        Cards = new List<MenuCard>();
		// Text cards go into Cards before the type-specific cards, which is why the level select
		// focus index is shifted by one.
		InitializeTextCards();
		switch(DeckType)
		{
            case MenuCardDeckType.Main:
                break;
            case MenuCardDeckType.LevelSelect:
                InitializeLevelCards();
                break;
            case MenuCardDeckType.EndlessSelect:
                InitializeEndlessCards();
                break;
            case MenuCardDeckType.EndlessEndGamePanel:
                break;
            case MenuCardDeckType.PauseSelect:
                break;
            default:
                Debug.LogWarning("Missing MenuCardDeck initialization for " + DeckType.ToString());
                break;
		}
        // Every card, whatever its type, reports focus to this deck so the stacking order can
        // follow it.
        for(int i = 0; i < Cards.Count; i++)
        {
            MenuCard Card = Cards[i];
            Card.SignalFocus += OnCardFocus;
        }

        //disable horizontal layout component in case this deck arranges itself into a circle
        if(HorizontalLayout != null)
        {
            // Rebuilding now lets the layout place the cards once, so they keep those positions
            // after the layout is switched off and it cannot overwrite circle positions later.
            LayoutRebuilder.ForceRebuildLayoutImmediate(HorizontalLayout.GetComponent<RectTransform>());
            HorizontalLayout.enabled = false;
        }
    }
    public int GetDegreeSpread()
    {
        return DegreeSpread;
    }
    bool ShouldArrangeIntoCircle()
    {
        return (NavType == MenuNavType.RotationSelect);
    }


    void Update()
    {
    }

    /// <summary>
    /// Returns the first card in list order whose slot contains the angle, or null when the angle
    /// falls in no slot, such as beyond the ends of the spread.
    /// </summary>
    public MenuCard GetCardAtAngle(float PlayerAngle)
    {
        for(int i = 0; i < Cards.Count; i++)
        {
            //if the angle is within the card's angle - card angle range:
            MenuCard Card = Cards[i];
            if(AngleIsWithinCardAngleRange(Card, PlayerAngle))
            {
                return Card;
            }
        }
        return null;
    }

    public bool AngleIsWithinCardAngleRange(MenuCard Card, float Angle)
    {
        // Throws if the card has no stored angle, so this requires the deck to have been arranged.
        float CardAngle = CardAngleDict[Card];
        float DegreePerCard = GetDegreesPerCard();

        //we arrange the cards so CardAngle is at the center, so we have +/- DegreePerCard/2 around it
        //shift the difference around -180..180 to handle discontinuity at 0 degrees
        float Delta = (Angle - CardAngle + 180 + 360) % 360 - 180;

        // Example: angle 5 and card angle 355 give (5 - 355 + 540) % 360 - 180 = 10; five cards
        // over 180 degrees make slots 45 wide, so 10 lies in -22.5..22.5 and matches. The lower
        // bound is inclusive and the upper exclusive so neighbouring slots never both claim a
        // shared edge.
        bool Overlaps = Delta >= -DegreePerCard/2 && Delta < DegreePerCard/2;
        return Overlaps;
    }
    float GetDegreesPerCard()
    {
        int NumCards = Cards.Count - 1; //-1 because if we have 2 cards, we really have 1 gap between and so on
        // Example: DegreeSpread 180 with 5 cards gives 180 / 4 = 45 degrees between card centres.
        return (float)DegreeSpread/NumCards;
    }
    void ArrangeCardsIntoCircle(int FocusCard = 0)
    {
        CardAngleDict.Clear();

        //get camera angle relative to deck
        Transform PlayerTransform = GameController.GetLeadCamera().transform;
        // The sign of the cross product's Y tells whether the camera faces left or right of the
        // manager's forward, since Vector3.Angle alone is unsigned.
        float Sign = -Mathf.Sign(Vector3.Cross(PlayerTransform.forward, DeckManager.transform.forward).y);
        float PlayerOffset = Vector3.Angle(PlayerTransform.forward, DeckManager.transform.forward) * Sign;


        float DegreesPerCard = GetDegreesPerCard();

        //set card positions
        for(int i = 0; i < Cards.Count; i++)
        {
            MenuCard Card = Cards[i];

            Vector3 Position = Vector3.zero;
            // Higher indices get smaller angles, and the FocusCard index lands at 90 minus the
            // player offset. Example: 45 degrees per card, FocusCard 1, offset 0 put card 0 at
            // 135, card 1 at 90 and card 2 at 45.
            float Angle = DegreesPerCard * (FocusCard - i) - PlayerOffset + 90; //offset by 90 to so we start right in front and go clockwise

            float AngleRad = Angle * Mathf.Deg2Rad;
            Position.x = Mathf.Cos(AngleRad) * Radius;
            // At 90 degrees cos is 0 and sin is 1, so the focus card sits at (0, 0, Radius) in
            // local space.
            Position.z = Mathf.Sin(AngleRad) * Radius;
            Card.transform.localPosition = Position;
            // Add throws on a card already present, which is why the dictionary is cleared first.
            CardAngleDict.Add(Card, Angle);
        }
    }
    /// <summary>
    /// Restacks the cards so the focused one is the last sibling and so draws on top in Unity UI.
    /// Example: five cards with index 2 focused give sibling order 4, 3, 0, 1, 2: cards after it in
    /// reverse, those before it in order, then the card itself.
    /// </summary>
    void OnCardFocus(MenuCard Card)
    {
        //get the card's index
        int CardIndex = -1;
        for(int i = 0; i < Cards.Count; i++)
        {
            if(Cards[i] == Card)
            {
                CardIndex = i;
                break;
            }
        }

        List<MenuCard> CardsReversed = new List<MenuCard>(Cards.Count);
        for(int i = Cards.Count - 1; i > CardIndex; i--)
        {
            MenuCard CurrentCard = Cards[i];
            CardsReversed.Add(CurrentCard);
        }
        for(int i = 0; i < CardIndex; i++)
        {
            MenuCard CurrentCard = Cards[i];
            CardsReversed.Add(CurrentCard);
        }
        CardsReversed.Add(Card);

        for(int i = 0; i < CardsReversed.Count; i++)
        {
            MenuCard CardTmp = CardsReversed[i];
            CardTmp.transform.SetSiblingIndex(i);
        }

    }

    /// <summary>
    /// Collects text cards in hierarchy order; a Continue card is hidden and left out of Cards when
    /// SaveManager reports nothing to continue, so it takes no angular slot.
    /// </summary>
    void InitializeTextCards()
    {
        TextMenuCard[] TextCards = GetComponentsInChildren<TextMenuCard>();
        for(int i = 0; i < TextCards.Length; i++)
        {
            TextMenuCard TextCard = TextCards[i];
            switch(TextCard.GetCardType())
            {
                case TextMenuCardType.Continue:
                {
                    if(!SaveManager.CanContinueGame())
                    {
                        TextCard.gameObject.SetActive(false);
                        continue;
                    }
                    break;
                }
            }

            Cards.Add(TextCard);
            TextCard.Initialize(this);
        }
    }
    void InitializeLevelCards()
    {
        LevelMenuCard[] LevelCards = GetComponentsInChildren<LevelMenuCard>();
        var UnknownLevels = new List<LevelMenuCard>();
        // Starts as every found level card; matched cards are removed, leaving those not named in
        // the level order.
        WadeUtils.Add(UnknownLevels, LevelCards);

        //add in order
        for(int i = 0; i < LevelProgression.LevelOrder.Length; i++)
        {
            string LevelName = LevelProgression.LevelOrder[i];
            // Matching is exact, case-sensitive string equality between the order entry and the
            // card's level name.
            LevelMenuCard LevelCard = System.Array.Find(LevelCards, c => string.Equals(LevelName, c.GetLevelName()));
            if(LevelCard == null)
            {
                Debug.LogError("couldn't find MenuCard for level: " + LevelName);
                continue;
            }
            Cards.Add(LevelCard);
            LevelCard.Initialize(this);

            UnknownLevels.Remove(LevelCard);
        }
        //add leftover ones
        if(UnknownLevels.Count > 0)
        {
            // Leftover cards keep their hierarchy order and go after all ordered levels.
            for(int i = 0; i < UnknownLevels.Count; i++)
            {
                MenuCard Card = UnknownLevels[i];
                Cards.Add(UnknownLevels[i]);
                Card.Initialize(this);
            }
        }

        //set order of cards in deck
        for(int i = 0; i < Cards.Count; i++)
        {
            // Makes the hierarchy order match Cards, text cards included, so stacking follows the
            // same order as the angles.
            Cards[i].transform.SetSiblingIndex(i);
        }
    }

    void InitializeEndlessCards()
    {
        // Endless cards are used in hierarchy order with no reordering.
        LevelMenuCard[] EndlessCards = GetComponentsInChildren<LevelMenuCard>();
        for(int i = 0; i < EndlessCards.Length; i++)
        {
            LevelMenuCard EndlessCard = EndlessCards[i];
            Cards.Add(EndlessCard);
            EndlessCard.Initialize(this);
        }
 
        //set order of cards in deck
        for(int i = 0; i < Cards.Count; i++)
        {
            Cards[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Positions are set before the scale-in, so the deck appears already arranged around the
    /// player. A scale-out still running is stopped, so it cannot hide the deck again.
    /// </summary>
    public void EnableWithScaleIn()
    {
        if(ScaleOutCoroutine != null)
        {
            StopCoroutine(ScaleOutCoroutine);
        }
        gameObject.SetActive(true);


        if(ShouldArrangeIntoCircle())
        {
            int CardIndex = GetInitialFocusCardIndex();
            ArrangeCardsIntoCircle(CardIndex);

        }

        // Started after activation because coroutines cannot run on an inactive object.
        StartCoroutine(ScaleInRoutine());
    }

    /// <summary>
    /// Chooses which card faces the player when the circle is laid out.
    /// </summary>
    int GetInitialFocusCardIndex()
    {
        switch(DeckType)
        {
            case MenuCardDeckType.Main:
                return 0;
            case MenuCardDeckType.LevelSelect:
            {
                string LevelName;
                if(SaveManager.HasCompletedAllLevels())
                {
                    LevelName = LevelProgression.LevelOrder[0]; //choose which level we should focus on initially
                }
                else
                {
                    LevelName = SaveManager.GetFirstIncompleteLevel(); //choose which level we should focus on initially
                }
                // The result is used as a position in Cards, so this numbering must follow the
                // same order as the level cards.
                int LevelIndex = SaveManager.GetIndexOfLevel(LevelName);
                int CardIndex = LevelIndex + 1; //+1 because we'll have the "back" card first
                return CardIndex;
            }
            case MenuCardDeckType.EndlessSelect:
                // Endless select starts on the second card, index 1.
                return 1;

            default:
                return 0;
        }
    }

    public void DisableWithScaleOut()
    {
        // Focus and interactivity are cleared at once; the shrink only runs on an active object,
        // otherwise the deck just stays flattened.
        Disable();
        if(gameObject.activeSelf)
        {
            ScaleOutCoroutine = StartCoroutine(ScaleOutRoutine());
        }
    }
    public void Disable()
    {
        for(int i = 0; i < Cards.Count; i++)
        {
            Cards[i].SetFocused(false);
        }

        Interactable = false;
        // Zero Y scale flattens the deck so it is not seen while still active.
        transform.localScale = new Vector3(1, 0, 1);
    }

    public bool IsInteractable()
    {
        return Interactable;
    }

    IEnumerator ScaleInRoutine()
    {
        //wait some time before scaling in
        float scale = 0;
        float scaleRate = 7;
        transform.localScale = new Vector3(1, scale, 1);
        float TimeAccumulator = 0;
        // Waits 1/7 of a second, about 0.14 s, before growing.
        while(TimeAccumulator < 1.0f/scaleRate)
        {
            TimeAccumulator += PauseController.deltaTime;
            yield return null;
        }

        //scale up
        while(scale < 1)
        {
            // Grows by 7 per second, so full height takes about another 0.14 s; the last step can
            // pass 1, which the assignment after the loop corrects.
            scale += PauseController.deltaTime * scaleRate;
            transform.localScale = new Vector3(1, scale, 1);
            yield return null;
        }

        transform.localScale = Vector3.one;

        // Input is accepted only from here, once the deck is fully shown.
        Interactable = true;
        yield break;
    }
    IEnumerator ScaleOutRoutine()
    {
        float scale = 1;
        float scaleRate = 7;
        // Restarts from full height because Disable has already set Y to zero.
        transform.localScale = new Vector3(1, scale, 1);
        while(scale > 0)
        {
            scale -= PauseController.deltaTime * scaleRate;
            transform.localScale = new Vector3(1, scale, 1);
            yield return null;
        }

        transform.localScale = Vector3.zero;
        // Deactivated only after shrinking so the animation stays visible.
        gameObject.SetActive(false);
    }
    void OnScaleOutComplete()
    {
        gameObject.SetActive(false);
    }

    public float GetCardWidth()
    {
        // Reads the first card, so at least one card must exist.
        return Cards[0].GetWidth();
    }
    public float GetCardSpacing()
    {
        // Decks without a horizontal layout report zero spacing.
        if(HorizontalLayout == null)
        {
            return 0;
        }
        return HorizontalLayout.spacing;
    }
}
