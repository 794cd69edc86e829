/*
 * Exercises the stun baton in the TurretTerror level. It covers charging by mashing A, throwing
 * orbs and what they hit, refunds and fade-outs of held orbs, melee with a held orb, the cases
 * where charging is refused, the measured swing speed, and the health meters after a hit. Scripts
 * come from the static helpers At and Mash. Results are read from the baton, the enemies' physics
 * states and the log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class StunBatonTests
    {
        /// <summary>
        /// First throws if no ground enemy's name starts with "Raptor".
        /// </summary>
        private static TurretTerrorGroundEnemy Raptor() => Object.FindObjectsOfType<TurretTerrorGroundEnemy>().First(d => d.name.StartsWith("Raptor"));

        [Fact]
        public void MashingAChargesOnceASecondUpToFullAndARunOfTwoGetsTheRapidRechargeLine()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            game.Run("", 1f);
            StunBaton baton = JWGameController.GetActiveStunBaton();
            // The baton starts this level with 4 charges, and three uses bring it to 1.
            Assert.Equal(4, baton.GetChargeCount());
            baton.UseCharge();
            baton.UseCharge();
            baton.UseCharge();

            game.Run(Mash(1f, 4.5f), 4.5f);

            // Three charges take it from 1 back to 4, and no more are added in the 4.5 s of
            // mashing. The first is logged at 1.500 s.
            Assert.Equal(4, baton.GetChargeCount());
            Assert.Equal(3, game.Host.Log.Count(line => line.Contains("sound: OrbCharge")));
            Assert.Contains("[  1.500] sound: OrbCharge", game.Host.Log.First(line => line.Contains("OrbCharge")));
            // The rapid recharge line follows the charging.
            Assert.True(game.IndexOf("OrbCharge") < game.IndexOf("sound: VO_RapidRecharge"));
        }

        [Fact]
        public void AnOrbThrownWithASwingShocksTheDinoNearWhereItLandsAndScaresTheOneFurtherOff()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            // At 6.5 s the head and controller face yaw −39 with pitch 60. Press at 7.0 s, swing
            // down 20° to pitch 40 at 7.5 s, and release at 7.55 s, so the throw spends one of the
            // 4 charges.
            game.Run("0.5 connect\n6.5 head 0 -39 0\n6.5 controller 60 -39 0\n7.0 button Primary down\n7.5 controller 40 -39 0\n7.55 button Primary up", 7.6f);

            Assert.Equal(3, JWGameController.GetActiveStunBaton().GetChargeCount());
            Assert.True(game.Logged("sound: OrbThrow"));
            // A further 0.6 s lets the orb land.
            game.Run("", 0.6f);

            Assert.True(game.IndexOf("OrbThrow") < game.IndexOf("SFX_Raptor_Hurt"));
            // The raptor near the landing point is sent to die, while the compy further off only
            // moves to its zone.
            Assert.Equal(PhysicsStateType.TurretTerrorGoDie, Raptor().GetPhysics().GetCurrentStateType());
            TurretTerrorGroundEnemy compy = Object.FindObjectsOfType<TurretTerrorGroundEnemy>().First(d => d.name.StartsWith("Compy"));
            Assert.Equal(PhysicsStateType.TurretTerrorGoToZone, compy.GetPhysics().GetCurrentStateType());
            // No LightOrb is left after it has landed.
            Assert.Null(Object.FindObjectOfType<LightOrb>());
        }

        [Fact]
        public void AnOrbThrownAlongTheWorldXAxisLeavesAsSteeplyAsOneThrownAcrossZ()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            // Runs the same aim, press, swing and release gesture as above at any yaw, then
            // returns the orb's Rigidbody velocity. The duration is start + 1.07 − Time.time, so
            // the run ends at start + 1.07 s of game time, just after the release, while the orb
            // still exists.
            Vector3 Throw(float start, float yaw)
            {
                game.Run(At(start, $"head 0 {yaw} 0") + At(start, $"controller 60 {yaw} 0") + At(start + 0.5, "button Primary down")
                    + At(start + 1.0, $"controller 40 {yaw} 0") + At(start + 1.05, "button Primary up"), start + 1.07f - Time.time);
                return Object.FindObjectOfType<LightOrb>().GetComponent<Rigidbody>().velocity;
            }
            game.Run("0.5 connect", 1f);

            // Yaw −39 throws across z, and yaw 90 throws along +x.
            Vector3 acrossZ = Throw(1f, -39f);
            Vector3 alongX = Throw(3f, 90f);

            Assert.True(acrossZ.y > 1f);
            // Both orbs rise at the same speed, and the horizontal speed across z equals the x
            // speed along x.
            Assert.Equal(acrossZ.y, alongX.y, 2);
            Assert.Equal(new Vector2(acrossZ.x, acrossZ.z).magnitude, alongX.x, 2);
        }

        [Fact]
        public void ASlowReleaseRefundsTheOrbAndAnOrbHeldFourSecondsFadesWithItsCharge()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            // Press at 1.0 s and release at 1.5 s with no swing: no orb remains and the charge
            // stays at 4, so it was refunded.
            game.Run("0.5 connect\n1.0 button Primary down\n1.5 button Primary up", 2f);
            StunBaton baton = JWGameController.GetActiveStunBaton();
            Assert.Equal(4, baton.GetChargeCount());
            Assert.Null(Object.FindObjectOfType<LightOrb>());

            // The orb is held from 2.0 s and is still there at 6.0 s.
            game.Run("2.0 button Primary down", 4f);
            Assert.True(baton.HasActiveLightOrb());
            // Released at 6.5 s, the orb has faded, its charge is spent (4 → 3), and no throw
            // happened.
            game.Run("6.5 button Primary up", 1f);
            Assert.False(baton.HasActiveLightOrb());
            Assert.Equal(3, baton.GetChargeCount());
            Assert.False(game.Logged("OrbThrow"));
        }

        [Fact]
        public void AnOrbHeldAgainstADinoShocksItInMeleeAndOneThatFadedLeavesNoMelee()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            // The orb is held from 1.1 s, so by 6 s it has faded. A raptor moved to about 1.2 m
            // away gets no melee hit.
            game.Run("0.5 connect\n1.0 controller 0 40 0\n1.1 button Primary down", 6f);
            TurretTerrorGroundEnemy raptor = Raptor();
            Assert.False(JWGameController.GetActiveStunBaton().HasActiveLightOrb());
            raptor.transform.position = new Vector3(0.9f, 0f, 0.8f);
            game.Run("", 0.5f);
            Assert.False(game.Logged("sound: OrbMelee"));

            // The position is set again because the raptor moves during the run. The release and
            // new press at 6.6/6.7 s grow a fresh orb.
            raptor.transform.position = new Vector3(0.9f, 0f, 0.8f);
            game.Run("6.6 button Primary up\n6.7 button Primary down", 0.6f);

            Assert.True(game.IndexOf("haptic: JW_Hit") < game.IndexOf("sound: OrbMelee"));
            Assert.True(game.Logged("SFX_Raptor_Hurt"));
            // The melee hit plays haptics before the melee sound, hurts the raptor and leaves it
            // with courage 1. Two orbs have cost two charges (4 → 2).
            Assert.Equal(1, raptor.Courage);
            Assert.Equal(2, JWGameController.GetActiveStunBaton().GetChargeCount());
        }

        [Fact]
        public void ChargingIsRefusedWhenFullSlottedOrHoldingAnOrbAndEveryFourthEmptyTryGetsTheLine()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            // At full charge, mashing from 1 to 2.5 s adds nothing.
            game.Run("0.5 connect\n1.0 controller 60 0 0" + "\n" + Mash(1f, 2.5f), 3f);
            StunBaton baton = JWGameController.GetActiveStunBaton();
            Assert.False(game.Logged("OrbCharge"));

            baton.UseCharge();
            // After one use, mashing while primary is held with an orb is refused.
            game.Run("3.0 button Primary down\n" + Mash(3.1f, 5f), 2f);
            Assert.False(game.Logged("OrbCharge"));
            // After the release, d-pad up slots the baton, and mashing while slotted is refused
            // too.
            game.Run("5.0 button Primary up\n5.5 dpad up\n5.7 dpad none\n" + Mash(6f, 8f), 3f);
            Assert.True(baton.IsSlotted());
            Assert.False(game.Logged("OrbCharge"));

            // Three more uses from 3 leave the baton empty. d-pad up at 8.0 s unslots it before
            // the four presses.
            for (int i = 0; i < 3; i++) baton.UseCharge();
            game.Run("8.0 dpad up\n8.2 dpad none\n9.0 button Primary down\n9.1 button Primary up\n9.2 button Primary down\n9.3 button Primary up\n"
                + "9.4 button Primary down\n9.5 button Primary up\n9.6 button Primary down\n9.7 button Primary up", 2f);
            Assert.False(baton.IsSlotted());
            // The only orb created is the one from 3.0 s, so none of the empty presses grows an
            // orb.
            Assert.Single(game.Host.Log, line => line.Contains("sound: OrbCreate"));
            // Only the fourth empty press, at 9.6 s, gets the uncharged line.
            Assert.Contains("9.600] sound: VO_UnchargedOrbFail", game.Host.Log.Single(line => line.Contains("VO_UnchargedOrbFail")));
        }

        [Fact]
        public void TheSwingSpeedIsThePeakOverTheLastFramesOfTheGyroSteps()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            // The pitch drops from 60 to 30 at 2.0 s, a single 30° step, and the run ends 0.05 s
            // later.
            game.Run("0.5 connect\n1.0 controller 60 0 0\n2.0 controller 30 0 0", 2.05f);
            StunBaton baton = JWGameController.GetActiveStunBaton();

            // 30 degrees in one frame, spread over the seven smoothed samples: 30 / 7 per 1/60 s.
            Assert.Equal(30f / 7f * 60f, baton.GetMaxRecentDeltaRotationPerSecond(), 0);
            game.Run("", 0.5f);
            // After 0.5 s without motion the recent peak has dropped to 0.
            Assert.Equal(0f, baton.GetMaxRecentDeltaRotationPerSecond());
        }

        [Fact]
        public void TheHealthMetersEaseToThePlayersHealthAfterADinoAttack()
        {
            using GameRun game = new GameRun(LevelProgression.kTurretTerror);
            game.Run("", 3.5f);
            Raptor().GetComponent<EnemyAttack>().ShowHurtPlayer();
            int health = JWGameController.GetHealth().GetCurrentHealth();
            // One attack takes the player from full to between 88 and 92.
            Assert.InRange(health, 88, 92);

            game.Run("", 1f);
            // After 1 s the meters have eased to the new health. For 90 the text reads "90%", the
            // meter is 180 wide (2 per point) and the bar's x scale is 0.9.
            Assert.Equal(health + "%", GameObject.Find("PercentText").GetComponent<Text>().text);
            Assert.Equal(2f * health, GameObject.Find("Meter").GetComponent<Image>().rectTransform.sizeDelta.x, 2);
            Assert.Equal(health / 100f, Object.FindObjectOfType<HealthBar>().transform.localScale.x, 3);
            Assert.True(game.Logged("haptic: JW_Hit"));
        }
    }
}
