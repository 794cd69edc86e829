/*
 * Owns all menu decks below it, shows one at a time and checks every 0.1 seconds which card the
 * player is looking at. Start initializes every deck in a disabled state, then after a half-second
 * delay shows the initial deck; SetDeck swaps decks by scaling the old one out and the new one in.
 * Focus comes either from a UI raycast through the view's centre or from the camera's yaw,
 * according to the current deck's NavType. The public methods are targets for card actions and
 * forward to SaveManager, MenuNavigation and analytics.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//manage focus between card decks
//"decks" of cards that arrange themselves into various formations
public class MenuCardDeckManager : MonoBehaviour
{
    /// <summary>
    /// Filled once in InitializeDecks; SetDeck reads it, so a type with no deck throws there.
    /// </summary>
    Dictionary<MenuCardDeckType, MenuCardDeck> DeckDict;

    [SerializeField]
    MenuCardDeckType InitialDeck;
    /// <summary>
    /// Null until the initial delay ends, which keeps Update idle.
    /// </summary>
    MenuCardDeck CurrentDeck;

    [SerializeField]
    UnityEvent HighlightCardEvent;
    [SerializeField]
    UnityEvent SelectCardEvent;
    [SerializeField]
    UnityEvent NewGameEvent;
    [SerializeField]
    UnityEvent WillExitMenuSceneEvent;

    /// <summary>
    /// Last card given focus; compared on each check so SetFocused is only called when focus moves.
    /// </summary>
    MenuCard FocusedCard;

    /// <summary>
    /// Cached in InitializeEventCamera and used only for raycast navigation.
    /// </summary>
    GraphicRaycaster GraphicRaycaster;

    [Tooltip("Force all cards active (only works if enabled before play mode is entered)")]
    [SerializeField]
    bool AllCardsEnabled;

    public bool GetAllCardsEnabled()
    {
        return AllCardsEnabled;
    }

    public void OnHighlightCard()
    {
        // Each inspector event is invoked only when assigned.
        if(HighlightCardEvent != null){HighlightCardEvent.Invoke();}
    }
    public void OnSelectCard()
    {
        if(SelectCardEvent != null){SelectCardEvent.Invoke();}
    }
    public void OnNewGame()
    {
        if(NewGameEvent != null){NewGameEvent.Invoke();}
    }
    public void OnWillExitMenuScene()
    {
        if(WillExitMenuSceneEvent != null){WillExitMenuSceneEvent.Invoke();}
    }

    /// <summary>
    /// These scales and the colour are not applied here; callers read them through the getters
    /// below.
    /// </summary>
    [SerializeField]
    float FocusAnimDur = 0.1f;
    [SerializeField]
    Vector3 UnfocusedCardScale = new Vector3(1, 1, 1);
    [SerializeField]
    Vector3 FocusedActiveCardScale = new Vector3(2, 2, 1);
    [SerializeField]
    Vector3 FocusedInactiveCardScale = new Vector3(1.3f, 1.3f, 1);
    [SerializeField]
    Color ColorWhenDisabled = new Color(0.3f, 0.3f, 0.3f);

    float FocusCheckTimer = 0;
    float FocusCheckInterval = .1f;

    /// <summary>
    /// Setting this also zeroes the deck's Y and Z, because the Vector2 converts to a Vector3 with
    /// Z 0.
    /// </summary>
    float Offset
    {
        get {return CurrentDeck.transform.localPosition.x; }
        set {
            Vector2 NewPosition = new Vector2(value, 0);
            CurrentDeck.transform.localPosition = NewPosition;
            }
    }
    /// <summary>
    /// Seconds Start waits before showing the first deck.
    /// </summary>
    float InitialDelay = 0.5f;

    public Color GetColorWhenDisabled()
    {
        return ColorWhenDisabled;
    }
    public Vector3 GetFocusedActiveCardScale()
    {
        return FocusedActiveCardScale;
    }
    public Vector3 GetFocusedInactiveCardScale()
    {
        return FocusedInactiveCardScale;
    }
    public Vector3 GetUnfocusedCardScale()
    {
        return UnfocusedCardScale;
    }
    public float GetFocusedAnimDur()
    {
        return FocusAnimDur;
    }





    /// <summary>
    /// Running Start as a coroutine sets the decks up on the first frame and shows one only after
    /// the delay.
    /// </summary>
    IEnumerator Start()
    {
        Initialize();

        //wait some time before enabling the deck
        float DelayTimer = 0;
        while(DelayTimer < InitialDelay)
        {
            DelayTimer += PauseController.deltaTime;
            yield return null;
        }
        SetDeck(InitialDeck);

        yield break;
    }
    void Initialize()
    {
        InitializeDecks();
        InitializeEventCamera();
    }
    void InitializeEventCamera()
    {
        Canvas MenuCanvas = GetComponentInParent<Canvas>();
        if(Application.isEditor)
        {
            // In the editor the canvas takes its event camera from GetEditorRiftCam instead of the
            // lead camera.
            MenuCanvas.worldCamera = GameController.GetEditorRiftCam();
        }
        else
        {
            MenuCanvas.worldCamera = GameController.GetLeadCamera();
        }
        GraphicRaycaster = GetComponentInParent<GraphicRaycaster>();

    }

    public void SetDeck(MenuCardDeckType deckType)
    {
        if(CurrentDeck != null)
        {
            CurrentDeck.DisableWithScaleOut();
        }
        // Cleared so the next check treats whatever card is found as a change.
        FocusedCard = null;
        CurrentDeck = DeckDict[deckType];
        CurrentDeck.EnableWithScaleIn();
    }

    void InitializeDecks()
    {
        // Passing true includes inactive decks, so hidden decks are found too.
        MenuCardDeck[] Decks = GetComponentsInChildren<MenuCardDeck>(true);
        DeckDict = new Dictionary<MenuCardDeckType, MenuCardDeck>();
        for(int i = 0; i < Decks.Length; i++)
        {
            MenuCardDeck Deck = Decks[i];
            Deck.Initialize();
            // Every deck starts flattened and non-interactive until SetDeck enables one.
            Deck.Disable();
            // Dictionary.Add throws on a second deck with the same type.
            DeckDict.Add(Deck.DeckType, Deck);
        }
    }


    /// <summary>
    /// Returns the camera's yaw relative to the manager's right axis in 0..360. Example: a camera
    /// 30 degrees from right with positive cross Y gives 30; with negative Y it gives -30, mapped
    /// to 330.
    /// </summary>
    float GetPlayerAngle()
    {
        Vector3 Forward = GameController.GetLeadCamera().transform.forward;
        // Dropping Y from both vectors keeps looking up or down from changing the result.
        Forward.y = 0; //only using yaw

        Vector3 Right = transform.right;
        Right.y = 0;


        Vector3 Cross = Vector3.Cross(Forward, Right);
        int Sign = Math.Sign(Cross.y); //0 if we're in plane, +1 if player forward is to our right, -1 if it's to our left

        float Angle = Sign * Vector3.Angle(Forward, Right);
        //make the angle positive          
        float PositiveAngle = Angle < 0 ? Angle + 360 : Angle;
        return PositiveAngle;
    }

    void Update()
    {
        if(!CanUpdate()){return;}

        UpdateFocus();
    }
    bool CanUpdate()
    {
        // The camera check uses UnityEngine.Object's bool conversion, so a destroyed camera also
        // stops updates.
        return CurrentDeck != null && GameController.GetLeadCamera();
    }

    void UpdateFocus()
    {
        FocusCheckTimer += PauseController.deltaTime;
        if(FocusCheckTimer >= FocusCheckInterval)
        {
            // Reset to zero rather than reduced, so time past the interval is dropped.
            FocusCheckTimer = 0;

            MenuCard Card = GetFocusedCard();
            if(Card != FocusedCard)
            {
                FocusedCard = Card;

                //highlight the card we're focusing on and dehighlight all others
                for(int i = 0; i < CurrentDeck.Cards.Count; i++)
                {
                    MenuCard TmpCard = CurrentDeck.Cards[i];
                    bool ShouldHighlight = (TmpCard == FocusedCard);
                    if(TmpCard.GetIsFocused() != ShouldHighlight)
                    {
                        TmpCard.SetFocused(ShouldHighlight);
                    }
                }
            }
        }
    }

    MenuCard GetFocusedCard()
    {
        switch(CurrentDeck.NavType)
        {
            case MenuNavType.RaycastSelect:
                return GetFocusedCard_RaycastSelect();
            case MenuNavType.RotationSelect:
                return GetFocusedCard_RotationSelect();
            default:
                return null;
        }
    }
    MenuCard GetFocusedCard_RotationSelect()
    {
        float PlayerAngle = GetPlayerAngle();
        return CurrentDeck.GetCardAtAngle(PlayerAngle);
    }
    MenuCard GetFocusedCard_RaycastSelect()
    {
        Vector3 Center = new Vector3(0.5f, 0.5f, 0);
        // Viewport (0.5, 0.5) is the centre of the view, converted to pixels for the raycaster.
        Vector3 ScreenPoint = GameController.GetLeadCamera().ViewportToScreenPoint(Center);
        PointerEventData Data = new PointerEventData(null);
        Data.position = ScreenPoint;
        List<RaycastResult> Results = new List<RaycastResult>();
        GraphicRaycaster.Raycast(Data, Results);

        MenuCard Card = null;
        for(int i = 0; i < Results.Count; i++)
        {
            // Searches parents so a hit on a card's child graphic still resolves to the card.
            Card = Results[i].gameObject.GetComponentInParent<MenuCard>();
            if(Card != null)
            {
                return Card;
            }
        }        
        return null;
    }
	

    public void ContinueGame()
    {
        // The exit event fires before the load starts.
        OnWillExitMenuScene();
        string LevelName = SaveManager.GetFirstIncompleteLevel();
        Singleton<MenuNavigation>.Instance.LoadScene(LevelName);
    }

    public void StartNewGame()
    {
        // Save data is reset before listeners of the new game event run.
        SaveManager.OnNewGame();
        OnNewGame();

        OnWillExitMenuScene();
        // A new game starts at the first level in the order.
        Singleton<MenuNavigation>.Instance.LoadScene(LevelProgression.LevelOrder[0]);
    }

    public void GoToLevelSelect()
    {
        SetDeck(MenuCardDeckType.LevelSelect);
    }

    public void GoToEndlessSelect()
    {
        SetDeck(MenuCardDeckType.EndlessSelect);
    }

    public void GoToCredits()
    {
        Singleton<MenuNavigation>.Instance.LoadScene("Credits");
    }

    public void GoBack()
    {
        SetDeck(MenuCardDeckType.Main);
    }


    public void RetryEndless()
    {
        EndlessType CurrentEndlessType = GameStateManager.GetCurrentState().GetEndlessType();
        string LevelName = LevelProgression.GetEndlessLevel(CurrentEndlessType);

        //analytics
        JurassicAnalytics.SendEndlessRetryEvent(Singleton<EndlessScoreManager>.Instance.GetCurrentScore());

        Singleton<MenuNavigation>.Instance.LoadScene(LevelName);
    }

    public void GoToMainMenu()
    {
        //analytics
        if(InitialDeck == MenuCardDeckType.EndlessEndGamePanel)
        {
            JurassicAnalytics.SendMultipleRetryEvent();
        }

        Singleton<MenuNavigation>.Instance.LoadScene("MainMenu");
    }

    public void GoCalibrate()
    {
        Singleton<MenuNavigation>.Instance.LoadScene("3DCalibration");
    }

    public void ResumeGame()
    {
        PauseController.Resume();
    }


}
