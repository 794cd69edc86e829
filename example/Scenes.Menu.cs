// The example host's menu scenes: the main menu and its decks, the pause menu, the credits and the menu's Resources
// assets.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Card sizes are in canvas units, so under CanvasScale a card is 0.6 m wide and 0.9 m
        /// tall, and row cards sit 0.1 m apart.
        /// </summary>
        private const float CardWidth = 60f;
        private const float CardHeight = 90f;
        private const float CardSpacing = 10f;
        /// <summary>World-space menus are laid out in canvas units, a hundredth of a metre each.</summary>
        private const float CanvasScale = 0.01f;

        // ------------------------------------------------------------------ helpers

        private static Sprite Blank(string name) => new Sprite { name = name };

        /// <summary>
        /// The sizeDelta is in the parent's units. Under a menu canvas, a width of 60 becomes 0.6 m
        /// once the canvas scale applies. localPosition is passed straight to Make.
        /// </summary>
        private static GameObject MakeRect(string name, Transform parent, float width, float height, Vector3? localPosition = null)
        {
            GameObject go = Make(name, parent, localPosition);
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            return go;
        }

        /// <summary>
        /// Leaving sprite null gives an Image with no sprite. Card art and button hexes are built
        /// that way.
        /// </summary>
        private static Image MakeImage(string name, Transform parent, float width, float height, Vector3? localPosition = null, Sprite sprite = null)
        {
            Image image = Add<Image>(MakeRect(name, parent, width, height, localPosition));
            image.sprite = sprite;
            return image;
        }

        /// <summary>A UnityEvent set up in the inspector with one call.</summary>
        private static UnityEvent Calls(UnityEngine.Object target, string method)
        {
            // The call is added as a persistent call, the kind the inspector stores. The menu
            // sounds and the T-rex timeline event both use it.
            UnityEvent e = new UnityEvent();
            e.AddPersistentCall(target, method);
            return e;
        }

        /// <summary>A world-space canvas with its raycaster and deck manager; the highlight and select events play the menu sounds.</summary>
        private static MenuCardDeckManager MakeMenuCanvas(string name, Transform parent, Vector3 localPosition, MenuCardDeckType initialDeck)
        {
            // At 400 by 300 units under the 0.01 scale, the canvas spans 4 m by 3 m in the world.
            GameObject canvas = MakeRect(name, parent, 400f, 300f, localPosition);
            canvas.transform.localScale = Vector3.one * CanvasScale;
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            // Each sound gets its own child AudioSource. The highlight and select events then call
            // Play on their own source.
            AudioSource highlight = Add<AudioSource>(Make("HighlightSound", canvas.transform));
            highlight.clip = AudioClip.Create("MenuHighlight", 0.2f);
            AudioSource select = Add<AudioSource>(Make("SelectSound", canvas.transform));
            select.clip = AudioClip.Create("MenuSelect", 0.4f);
            return Add<MenuCardDeckManager>(canvas, ("InitialDeck", initialDeck),
                ("HighlightCardEvent", Calls(highlight, "Play")), ("SelectCardEvent", Calls(select, "Play")));
        }

        private static MenuCardDeck MakeDeck(MenuCardDeckManager manager, MenuCardDeckType type, MenuNavType nav, int degreeSpread = 180, Vector3? localPosition = null)
        {
            // The deck rect is named after its deck type and is one card in size. A Radius of 200
            // units is 2 m at canvas scale. DegreeSpread defaults to 180 unless the caller narrows
            // or widens it.
            MenuCardDeck deck = Add<MenuCardDeck>(MakeRect(type.ToString(), manager.transform, CardWidth, CardHeight, localPosition),
                ("Radius", 200f), ("DegreeSpread", degreeSpread));
            deck.DeckType = type;
            deck.NavType = nav;
            return deck;
        }

        /// <summary>A card's rect and the outline that focus swaps, as (field, value) pairs for MenuCard.</summary>
        private static (GameObject Card, (string, object)[] Outline) MakeCard(string name, Transform deck)
        {
            // The displayed outline and the UnfocusedOutline value are two separate blank sprites
            // that share a name. The pairs are returned so the caller can pass them to Add along
            // with the card component it chooses.
            GameObject card = MakeRect(name, deck, CardWidth, CardHeight);
            Image outline = MakeImage("Outline", card.transform, CardWidth, CardHeight, sprite: Blank("CardOutline"));
            return (card, new (string, object)[] { ("OutlineImage", outline), ("UnfocusedOutline", Blank("CardOutline")), ("FocusedOutline", Blank("CardOutlineFocused")) });
        }

        private static TextMenuCard MakeTextCard(MenuCardDeck deck, TextMenuCardType type)
        {
            (GameObject card, (string, object)[] outline) = MakeCard(type + "Card", deck.transform);
            // The art is inset 2 units on each side (56 by 86). The 20-unit hex sits 30 units
            // below the card's centre.
            Image art = MakeImage("CardImage", card.transform, CardWidth - 4f, CardHeight - 4f);
            Image hex = MakeImage("ButtonHex", card.transform, 20f, 20f, new Vector3(0f, -30f, 0f));
            // The outline fields are set through Add. The card's own fields follow through
            // SetFields.
            TextMenuCard textCard = Add<TextMenuCard>(card, outline);
            SetFields(textCard, ("CardType", type), ("CardImage", art), ("ButtonHexImage", hex));
            return textCard;
        }

        private static LevelMenuCard MakeLevelCard(MenuCardDeck deck, LevelType level, InfoHex hexPrefab)
        {
            (GameObject card, (string, object)[] outline) = MakeCard(level + "Card", deck.transform);
            // The sprite name follows the level, so LZ_Endless gets "LevelCardLZ_Endless".
            Image image = MakeImage("LevelImage", card.transform, CardWidth - 4f, CardHeight - 4f, sprite: Blank("LevelCard" + level));
            // The card is 90 units tall, so its bottom edge is at -45. The 12-unit "Completed"
            // label centred at -38 therefore sits just inside that edge.
            Text completed = Add<Text>(MakeRect(level + "_Completed", card.transform, CardWidth, 12f, new Vector3(0f, -38f, 0f)));
            completed.text = "Completed";
            GameObject hexes = Make("Hexes", card.transform, new Vector3(-22f, 30f, 0f));
            // The scale of 40 makes each 0.2-unit InfoHex from the shared prefab show as 8 units
            // across on the card.
            hexes.transform.localScale = new Vector3(40f, 40f, 1f);
            InfoHexLayout layout = Add<InfoHexLayout>(hexes, ("InfoHexPrefab", hexPrefab));
            LevelMenuCard levelCard = Add<LevelMenuCard>(card, outline);
            SetFields(levelCard, ("CompletedText", completed), ("LevelImage", image), ("HexLayout", layout), ("LevelType", level));
            return levelCard;
        }

        /// <summary>Where the level puts the player: the rig moves there and turns to its yaw.</summary>
        private static void AddPlayerStart(Vector3 position, float yaw)
        {
            // One transform serves as both the camera location and the camera rotation, so
            // position and yaw always come from the same object.
            GameObject start = Make("PlayerStart", null, position);
            start.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            Add<CameraTransformInitializer>(Make("CameraTransformInitializer"), ("CameraLocation", start.transform), ("CameraRotation", start.transform));
        }

        // ------------------------------------------------------------------ Resources

        /// <summary>The Resources assets: the menu card settings (blank sprites) and the pause menu prefab.</summary>
        private static void RegisterMenuResources()
        {
            // Only the non-public instance fields that GetFields returns are filled, and only
            // those of type Sprite. Each gets a blank sprite named after its field. Public fields
            // and fields of other types keep their defaults.
            MenuCardSettings settings = ScriptableObject.CreateInstance<MenuCardSettings>();
            settings.name = nameof(MenuCardSettings);
            foreach (FieldInfo field in typeof(MenuCardSettings).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(Sprite)) field.SetValue(settings, Blank(field.Name));
            }
            // The asset is registered under its type name, the same string used for settings.name.
            EngineHost.RegisterResource(nameof(MenuCardSettings), settings);

            // The pause menu, placed at the player's head: its Resume card 2 m ahead.
            MenuCardDeckManager pauseMenu = MakeMenuCanvas("PauseMenu", Prefab("PauseMenu").transform, Vector3.zero, MenuCardDeckType.PauseSelect);
            // A z of 200 canvas units places the single Resume card 2 m in front of the prefab's
            // origin.
            MakeTextCard(MakeDeck(pauseMenu, MenuCardDeckType.PauseSelect, MenuNavType.RaycastSelect, localPosition: new Vector3(0f, 0f, 200f)), TextMenuCardType.PausedResume);
            // The parent is registered rather than the canvas, because the canvas was built under
            // the Prefab("PauseMenu") root.
            EngineHost.RegisterResource("PauseMenu", pauseMenu.transform.parent.gameObject);
        }

        // ------------------------------------------------------------------ scenes

        /// <summary>The calibration scene's Begin card: a deck of one card; selecting it calls CalibrationCard.LoadMenu.</summary>
        private static GameObject BuildBeginMenu(Transform parent, out MenuCardDeckManager manager)
        {
            // The canvas sits 0.3 m below the given parent. The caller receives the manager
            // through the out parameter.
            manager = MakeMenuCanvas("BeginMenu", parent, new Vector3(0f, -0.3f, 0f), MenuCardDeckType.Main);
            // The single card reuses the PausedResume card type inside a Main deck.
            MakeTextCard(MakeDeck(manager, MenuCardDeckType.Main, MenuNavType.RaycastSelect), TextMenuCardType.PausedResume);
            return manager.gameObject;
        }

        /// <summary>
        /// The menu around the player's head: the Main deck in a row 2 m ahead (looked at), the level and endless decks on
        /// a circle (turned to). It starts hidden; the menu state's enter event shows it.
        /// </summary>
        private static GameObject BuildMenuDecks()
        {
            // The start is at the origin with yaw 0. The menu canvas is placed 1.6 m above that
            // point.
            AddPlayerStart(Vector3.zero, 0f);
            MenuCardDeckManager manager = MakeMenuCanvas("MenuCanvas", null, new Vector3(0f, 1.6f, 0f), MenuCardDeckType.Main);

            TextMenuCardType[] mainCards =
            {
                TextMenuCardType.Continue, TextMenuCardType.NewGame, TextMenuCardType.LevelSelect,
                TextMenuCardType.Endless, TextMenuCardType.Credits, TextMenuCardType.Calibrate
            };
            // With six main cards the row is 6 × 60 + 5 × 10 = 410 units, or 4.1 m.
            float rowWidth = mainCards.Length * CardWidth + (mainCards.Length - 1) * CardSpacing;
            MenuCardDeck main = MakeDeck(manager, MenuCardDeckType.Main, MenuNavType.RaycastSelect, localPosition: new Vector3(0f, 0f, 200f));
            // The deck rect is widened from one card to the full row. This lets the
            // HorizontalLayoutGroup, using the same spacing, fit every card across it.
            main.GetComponent<RectTransform>().sizeDelta = new Vector2(rowWidth, CardHeight);
            Add<HorizontalLayoutGroup>(main.gameObject).spacing = CardSpacing;
            foreach (TextMenuCardType type in mainCards) MakeTextCard(main, type);

            // One InfoHex prefab is shared by every level card in both the level and endless
            // decks.
            GameObject hexPrefab = Prefab("InfoHex");
            hexPrefab.AddComponent<RectTransform>().sizeDelta = new Vector2(0.2f, 0.2f);
            hexPrefab.AddComponent<Image>();
            InfoHex infoHex = hexPrefab.AddComponent<InfoHex>();

            // Its Back card comes first, then one card per entry of LevelProgression.LevelOrder.
            // Enum.Parse throws if an entry is not a LevelType name.
            MenuCardDeck levels = MakeDeck(manager, MenuCardDeckType.LevelSelect, MenuNavType.RotationSelect, 330);
            MakeTextCard(levels, TextMenuCardType.Back);
            foreach (string level in LevelProgression.LevelOrder) MakeLevelCard(levels, Enum.Parse<LevelType>(level), infoHex);

            // The endless deck spreads its Back card and two endless levels over 90 degrees,
            // against 330 for the full level list.
            MenuCardDeck endless = MakeDeck(manager, MenuCardDeckType.EndlessSelect, MenuNavType.RotationSelect, 90);
            MakeTextCard(endless, TextMenuCardType.Back);
            MakeLevelCard(endless, LevelType.LZ_Endless, infoHex);
            MakeLevelCard(endless, LevelType.JeepChase_S_Endless, infoHex);
            // The object is returned inactive, so the caller can hook it to the menu state's enter
            // event.
            manager.gameObject.SetActive(false);
            return manager.gameObject;
        }

        /// <summary>The credits, placed and started by the state's enter event, scrolling the credits asset's names.</summary>
        private static void BuildCredits()
        {
            AddCoreLoader();
            GameStateCredits state = Add<GameStateCredits>(Make("GameStateCredits"));
            state.type = GameStateType.Credits;

            // The credits asset is built in memory. Set writes its Companies field.
            CreditsScriptableObject data = ScriptableObject.CreateInstance<CreditsScriptableObject>();
            data.name = "Credits";
            Set(data, "Companies", new[]
            {
                Company("Fernbrook Interactive",
                    Group("Design", ("Mara Quillon", "Creative Director"), ("Otis Brannock", "Level Designer")),
                    Group("Engineering", ("Priya Holloway", "Lead Engineer"), ("Jonah Pell", ""))),
                Company("Saltmarsh Audio",
                    Group("", ("Lena Okonkwo", "Composer"), ("Sam Ruelas", "Sound Designer"))),
            });

            // The handler object carries no canvas itself. The scaled display canvas is made as
            // its child.
            GameObject handlerObject = Make("Credits");
            // At 400 by 600 units under the 0.01 scale, the display spans 4 m by 6 m. It is also
            // its own Viewport.
            GameObject displayObject = MakeRect("CreditsDisplay", handlerObject.transform, 400f, 600f);
            displayObject.transform.localScale = Vector3.one * CanvasScale;
            displayObject.AddComponent<Canvas>();
            CreditsDisplay display = Add<CreditsDisplay>(displayObject,
                ("CreditsData", data),
                ("CompanyPrefab", CreditHeaderPrefab("Company")),
                ("GroupPrefab", CreditHeaderPrefab("Group")),
                ("EmployeePrefab", CreditTextPrefab("Employee")),
                ("Viewport", displayObject),
                ("CreditsTimeLength", 20f));
            // The display stays inactive until the state's EnterStateEvents call the handler's
            // EnableCredits.
            displayObject.SetActive(false);
            CreditsHandler handler = Add<CreditsHandler>(handlerObject, ("Credits", display));
            state.EnterStateEvents.AddPersistentCall(handler, "EnableCredits");
        }

        /// <summary>
        /// Groups are kept in the order given. With no groups passed, params yields an empty array
        /// rather than null.
        /// </summary>
        private static CreditsScriptableObject.Company Company(string name, params CreditsScriptableObject.Group[] groups) =>
            new CreditsScriptableObject.Company { Name = name, Groups = groups };

        /// <summary>
        /// Each (Name, Title) tuple becomes an Employee in the same order. An empty title is kept
        /// as an empty string.
        /// </summary>
        private static CreditsScriptableObject.Group Group(string name, params (string Name, string Title)[] employees) =>
            new CreditsScriptableObject.Group
            {
                Name = name,
                Employees = Array.ConvertAll(employees, e => new CreditsScriptableObject.Employee { Name = e.Name, Title = e.Title })
            };

        /// <summary>
        /// A bare prefab carrying only a Text, used for each employee line.
        /// </summary>
        private static GameObject CreditTextPrefab(string name)
        {
            GameObject text = Prefab(name);
            text.AddComponent<Text>();
            return text;
        }

        /// <summary>A header: its name label and the parent of the entries under it.</summary>
        private static CreditHeader CreditHeaderPrefab(string name)
        {
            // The label and the entries holder are both children of the header prefab.
            // ChildrenGameObject points at the entries holder, and HeaderName is assigned after
            // Add.
            GameObject header = Prefab(name);
            GameObject label = Prefab(name + "Name", header.transform);
            GameObject children = Prefab(name + "Entries", header.transform);
            CreditHeader credit = Add<CreditHeader>(header, ("ChildrenGameObject", children));
            credit.HeaderName = Add<Text>(label);
            return credit;
        }
    }
}
