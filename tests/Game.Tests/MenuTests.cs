/*
 * Tests the menu card decks, pausing, saving and continuing, level progression and the credits.
 * Head yaw in a script focuses a card and Press confirms it with Secondary, while Card finds a
 * card by its GameObject name to read its scale, colour, sprite or hexes. Some tests call
 * SaveManager and LevelProgression directly, and one test changes a card's LevelType through
 * Example.Scenes.Set before the decks are shown.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Unlike the Press in EndlessTests, this one does not turn the head, so the script has to
        /// aim first.
        /// </summary>
        private static string Press(double at) => At(at, "button Secondary down") + At(at + 0.1, "button Secondary up");

        /// <summary>
        /// Single throws when no card, or more than one, has this name.
        /// </summary>
        private static T Card<T>(string name) where T : MenuCard => Object.FindObjectsOfType<T>().Single(c => c.name == name);

        [Fact]
        public void TheHeadFocusesACardThatSecondaryConfirmsAndALockedLevelRefuses()
        {
            using GameRun game = new GameRun("MainMenu");
            // A yaw of -27 focuses Level Select, and the focused text card scales to 2.
            game.Run("2.5 head 0 -27 0", 2.8f);
            TextMenuCard levelSelect = Card<TextMenuCard>("LevelSelectCard");
            Assert.True(levelSelect.GetIsFocused());
            Assert.Equal(2f, levelSelect.transform.localScale.x, 2);
            // A fresh save has no completed level, so there is no Continue card.
            Assert.Null(GameObject.Find("ContinueCard"));

            // Level Select opens around the player with the first level in front, showing its one hex (aim: the baton).
            game.Run(Press(3.0f), 1.0f);
            // Assert.Single both checks that there is exactly one hex and returns it.
            InfoHex hex = Assert.Single(Card<LevelMenuCard>("LabDesignCard").GetComponentsInChildren<InfoHex>());
            Assert.Equal("HexWeaponStunbaton", hex.GetComponent<Image>().sprite.name);
            Assert.Equal(Vector3.one, hex.transform.localScale);

            // The next level is locked: it grows less, shows no hexes and refuses the confirm.
            game.Run("4.0 head 0 3 0\n" + Press(4.5f), 1.7f);
            LevelMenuCard locked = Card<LevelMenuCard>("JeepChase_S_01Card");
            Assert.True(locked.GetIsFocused());
            Assert.Equal(1.3f, locked.transform.localScale.x, 2);
            Assert.All(locked.GetComponentsInChildren<InfoHex>(), h => Assert.Equal(Vector3.zero, h.transform.localScale));
            Assert.Equal(3, locked.GetComponentsInChildren<InfoHex>().Length);
            Assert.NotEqual(Color.white, locked.GetLevelImage().color);
            Assert.False(game.Logged("load JeepChase_S_01"));

            // Turning back to -27 focuses the first level card, which is unlocked, so the press
            // loads it.
            game.Run("5.6 head 0 -27 0\n" + Press(6.0f), 2.0f);
            Assert.True(game.Logged("scene: load LabDesign"));
            Assert.False(game.Logged("exception"));
        }

        [Fact]
        public void TheLevelDeckStandsAMissingCardAndAQuickReturnAndLaysOutAndUnlocksItsCards()
        {
            using GameRun game = new GameRun("MainMenu");
            // The scene's load frame, before the menu state shows the decks: a level card is left out.
            game.Run("", 1 / 60f);
            // Reads the MenuCanvas root of the active scene directly, because at this frame the
            // decks have not been shown yet.
            MenuCardDeckManager manager = SceneManager.GetActiveScene().GetRootGameObjects().Single(g => g.name == "MenuCanvas").GetComponent<MenuCardDeckManager>();
            // With this card's LevelType changed, no card matches TRexEncounter, and the deck logs
            // that it found none instead of throwing.
            Example.Scenes.Set(manager.GetComponentsInChildren<LevelMenuCard>(true).Single(c => c.name == "TRexEncounterCard"), "LevelType", LevelType.LZ_Endless);
            game.Run("", 1f);
            Assert.True(game.Logged("couldn't find MenuCard for level: TRexEncounter"));

            // The level deck shown again while it still scales out stays shown.
            MenuCardDeck levels = manager.GetComponentsInChildren<MenuCardDeck>(true).Single(d => d.DeckType == MenuCardDeckType.LevelSelect);
            manager.GoToLevelSelect();
            game.Run("", 0.5f);
            manager.GoBack();
            game.Run("", 0.05f);
            // Reopens the deck 0.05 s after going back, while the deck is still scaling out, and
            // the deck has to stay active and interactable.
            manager.GoToLevelSelect();
            game.Run("", 0.5f);
            Assert.True(levels.gameObject.activeSelf && levels.IsInteractable());

            // Vehicles go along their row.
            InfoHexLayout layout = Card<LevelMenuCard>("LabDesignCard").GetComponentInChildren<InfoHexLayout>();
            // Sets three vehicle flags. Skipping the first hex found, the remaining hexes must sit
            // at three different positions.
            layout.InitializeHexes(LevelContents.VehicleGyro | LevelContents.VehicleJeep | LevelContents.VehicleChopper);
            Assert.Equal(3, layout.GetComponentsInChildren<InfoHex>().Skip(1).Select(h => h.transform.localPosition).Distinct().Count());

            // A locked card unlocked by a completion shows its art again.
            LevelMenuCard next = Card<LevelMenuCard>("JeepChase_S_01Card");
            // Completing LabDesign unlocks the next level, and Initialize re-reads that state so
            // the card's art is white again.
            SaveManager.OnLevelCompleted("LabDesign");
            next.Initialize(levels);
            Assert.Equal(Color.white, next.GetLevelImage().color);
            Assert.False(game.Logged("exception"));
        }

        [Fact]
        public void TheBeginCardOfTheCalibrationLoadsTheMainMenu()
        {
            using GameRun game = new GameRun();
            // Without a scene the game starts at calibration: the D-pad down at 4.0 s and the
            // press at 5.5 s take the Begin card.
            game.Run("1.0 connect\n4.0 dpad down\n4.3 dpad none\n" + Press(5.5f), 6.5f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PauseStopsTimeUnderTheResumeDeckAndResumeOrHomeRestoresIt()
        {
            using GameRun game = new GameRun("LabDesign");
            List<PauseControllerState> told = new List<PauseControllerState>();
            // Subscribes before the first run so that every pause state change is recorded.
            PauseController.SubscribeStateChange(told.Add);
            game.Run("", 2.5f);
            // The level's start places the camera rig, and the baton turns with it.
            Assert.Equal(new Vector3(5f, 0f, 5f), GameController.GetCamTransform().position);
            Assert.Equal(90f, GameController.GetCamTransform().eulerAngles.y, 1);
            Assert.Equal(90f, Singleton<ControlSaber>.Instance.transform.eulerAngles.y, 1);

            // The head turn and the home press come together, so the pause deck opens with the
            // Resume card already in view and focused.
            game.Run("3.0 head 0 -60 0\n3.0 home", 1.5f);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Object.FindObjectOfType<TextMenuCard>().GetIsFocused());
            // Confirming Resume restores the time scale and removes the pause menu's deck manager.
            game.Run(Press(4.0f), 0.5f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Object.FindObjectOfType<MenuCardDeckManager>());

            game.Run("4.6 home\n5.0 home", 0.6f);
            // Two pause and resume cycles, one from the Resume card and one from two home presses,
            // give four changes in order.
            Assert.Equal(new[] { PauseControllerState.Paused, PauseControllerState.Resumed, PauseControllerState.Paused, PauseControllerState.Resumed }, told);
            // Pausing and resuming neither failed nor succeeded the level.
            Assert.Equal(MissionCompletionState.InProgress, GameStateManager.GetCurrentState().GetCompletionState());
        }

        [Fact]
        public void ACompletedLevelSurvivesAReloadOfTheSaveAndContinueGoesOn()
        {
            // Disposing the first run deletes its data folder, so the save has to be read into a
            // string inside the using block.
            string save;
            using (GameRun first = new GameRun("MainMenu"))
            {
                first.Run("", 0.1f);
                SaveManager.OnLevelCompleted("LabDesign");
                save = File.ReadAllText(Path.Combine(first.DataPath, "JW_SaveData"));
            }

            using GameRun second = new GameRun("MainMenu", save);
            second.Run("", 1f);
            Assert.True(GameObject.Find("LabDesign_Completed").GetComponent<Text>().enabled);
            Assert.False(GameObject.Find("LZ1_Completed").GetComponent<Text>().enabled);
            Assert.Equal(Color.white, Card<LevelMenuCard>("JeepChase_S_01Card").GetLevelImage().color);
            Assert.NotEqual(Color.white, Card<LevelMenuCard>("LZ1Card").GetLevelImage().color);
            Assert.NotNull(GameObject.Find("ContinueCard"));
            // A yaw of -41 focuses Continue, which loads the first incomplete level.
            second.Run("2.5 head 0 -41 0\n" + Press(3.0f), 3.5f);
            Assert.True(second.Logged("scene: load JeepChase_S_01"));
        }

        [Fact]
        public void ProgressionFindsNextLastAndEndlessLevels()
        {
            // The last level has no next level and gives an empty string.
            Assert.Equal("", LevelProgression.GetNextLevel("Lift_Off"));
            Assert.False(LevelProgression.IsLastLevel("LZ_Endless"));
            Assert.Equal("LZ_Endless", LevelProgression.GetEndlessLevel(EndlessType.Tension));
        }

        [Fact]
        public void TheSaveTellsContinueAndTheFirstIncompleteLevelAndMarksTheGameCompleted()
        {
            using GameRun game = new GameRun(null, StoryTests.AllButLastSave);
            game.Run("", 0.1f);
            Assert.True(SaveManager.CanContinueGame());

            SaveManager.OnLevelCompleted("Lift_Off");
            Assert.False(SaveManager.CanContinueGame());
            // Once every level is complete there is nothing to continue, and the first incomplete
            // level is an empty string.
            Assert.Equal("", SaveManager.GetFirstIncompleteLevel());

            SaveManager.OnNewGame();
            // Starting a new game clears every completion.
            Assert.False(SaveManager.HasCompletedAnyLevel());
        }

        [Fact]
        public void CreditsListTheAssetInOrderAheadOfThePlayerAndAPressReturnsToTheMenu()
        {
            using GameRun game = new GameRun("Credits");
            game.Run("", 1f);
            CreditsDisplay display = Object.FindObjectOfType<CreditsDisplay>();
            // The credit texts are checked in the order they come as children, with company
            // headings ahead of their people.
            Assert.Equal(new[]
            {
                "Fernbrook Interactive", "Design", "Mara Quillon - Creative Director", "Otis Brannock - Level Designer",
                "Engineering", "Priya Holloway - Lead Engineer", "Jonah Pell",
                "Saltmarsh Audio", "Lena Okonkwo - Composer", "Sam Ruelas - Sound Designer"
            }, display.GetComponentsInChildren<Text>().Select(t => t.text));
            Transform head = GameController.GetLeadCamera().transform;
            // The credits stand 6 units from the head, checked to two decimals.
            Assert.Equal(6f, Vector3.Distance(head.position, display.transform.parent.position), 2);
            Assert.False(JWGameController.GetActiveStunBaton().gameObject.activeSelf);

            // Primary held down from 3.0 s returns to the main menu within the 3.5 s run.
            game.Run("3.0 button Primary down", 3.5f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
    }
}
