using System.Collections.Generic;
using BriveLor;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MiscTests
    {
        [Fact]
        public void SceneToolsListTheNestedChildrenInOrderAndOnlyTheComponentsOfTheGivenType()
        {
            using GameRun game = new GameRun(Scenes.DebugTools);
            game.Run("", 0.1f);

            Assert.True(game.Logged("Jeep's nested children: Body, Bed, Wheels, FrontWheel, RearWheel"));
            Assert.True(game.Logged("Jeep's nested box colliders: Body BoxCollider, Bed BoxCollider"));
        }

        [Fact]
        public void TheSceneListRebuildsItsNamesAndGivesALocalizedNameOnlyForAListedLanguageWithAVariant()
        {
            using GameRun game = new GameRun(Scenes.DebugTools);
            BuildSceneList list = ScriptableObject.CreateInstance<BuildSceneList>();
            list.ScenesToBuild = new List<Object> { new Object { name = "MainMenu" }, null, new Object { name = "Level1" } };
            list.LocalizedScenesToBuild = new List<Object> { new Object { name = "Level1_de" } };
            list.SceneNames = new List<string> { "RemovedScene" };
            list.LocalizedSceneNames = new List<string>();

            EngineHost.Validate(list);

            Assert.Equal(new[] { "MainMenu", "Level1" }, list.SceneNames);
            Assert.Equal(new[] { "Level1_de" }, list.LocalizedSceneNames);
            Assert.Equal("Level1_de", list.GetLocalizedSceneName("Level1", SystemLanguage.German));
            Assert.Equal("Level1", list.GetLocalizedSceneName("Level1", SystemLanguage.French));
            Assert.Equal("Level1", list.GetLocalizedSceneName("Level1", SystemLanguage.English));
            Assert.Equal("MainMenu", list.GetLocalizedSceneName("MainMenu", SystemLanguage.German));
        }
    }
}
