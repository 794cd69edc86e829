using Example;
using Xunit;

namespace Game.Tests
{
    public class MiscTests
    {
        [Fact]
        public void DebugToolsListTheNestedChildrenAndTheBuildScenesWithALocalizedNameOnlyForAListedLanguageWithAVariant()
        {
            using GameRun game = new GameRun(Scenes.DebugTools);
            game.Run("", 0.1f);

            Assert.True(game.Logged("Jeep's nested children: Body, Bed, Wheels, FrontWheel, RearWheel"));
            Assert.True(game.Logged("Jeep's nested box colliders: Body BoxCollider, Bed BoxCollider"));
            Assert.True(game.Logged("scene names: MainMenu, TRexEncounter; localized: TRexEncounter_de"));
            Assert.True(game.Logged("German TRexEncounter: TRexEncounter_de"));
            Assert.Contains(game.Host.Log, line => line.EndsWith("French TRexEncounter: TRexEncounter"));
            Assert.Contains(game.Host.Log, line => line.EndsWith("English TRexEncounter: TRexEncounter"));
        }
    }
}
