/*
 * Drives whole matches through the menu and the scene: each test clicks Play, lets the engine run
 * frames, feeds input and then checks health, score, rewards and saved progress. PlayWithoutBots
 * opens the room with no bots and parks the local tank at the origin. Tank adds a still tank of a
 * chosen team at a chosen spot, and Fire holds the fire button for a span of engine time, so
 * targets are placed relative to the origin. Health reads the private health field, since the
 * tests compare exact amounts. WinWithAKill combines these to bring the red team to maxScore for
 * the end-of-match tests.
 */
using System.Linq;
using System.Reflection;
using Assets.Scripts.Data;
using Assets.Scripts.Powerups;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Game;
using TanksMP;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The match, started from the menu's Play button as a player starts it.
    /// </summary>
    public class MatchTests : GameTest
    {
        private static GameManager Game
        {
            get { return GameManager.GetInstance(); }
        }

        private static Player Local
        {
            get { return Game.localPlayer; }
        }

        private static int Health(Player player)
        {
            // Reads the private _health field by reflection. GetField returns null if the field is
            // renamed or removed, and GetValue then throws NullReferenceException instead of
            // failing an assertion. The cast assumes the field holds an int.
            return (int)typeof(Player).GetField("_health", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        }

        /// <summary>Play, with the bots held back so only the test's own tanks take part.</summary>
        private static void PlayWithoutBots()
        {
            Click("UI/PlayButton");
            // maxBots is set after the click but before any frame runs. Without it, the three bots
            // counted in PlayOpensTheRoomWithTheLocalTankAndBots would join the match.
            Find<BotSpawner>().maxBots = 0;
            Engine.Step();
            // With the local tank at the origin, a tank placed at (0, 0, 4) sits 4 units along +z.
            // That is the direction the driving test sees the tank move when pushed forward.
            Local.transform.position = Vector3.zero;
        }

        /// <summary>A still tank of that team (a bot whose driving is switched off), as BotSpawner makes them.</summary>
        private static Player Tank(int team, Vector3 position)
        {
            var tank = PhotonNetwork.Instantiate("Tank_Light", Vector3.zero, Quaternion.identity, 0).GetComponent<Player>();
            tank.GetView().SetTeam(team);
            // Raises the room's count for that team by one, so the room sizes keep matching the
            // tanks in the room.
            PhotonNetwork.room.AddSize(team, 1);
            Engine.Step();
            // One frame runs with the Player component on, then switching it off leaves the tank
            // still. The position is set only after that frame.
            tank.enabled = false;
            tank.transform.position = position;
            return tank;
        }

        private static void Fire(float seconds)
        {
            // Holds Fire1 down for the given engine time and then releases it, so what a call does
            // depends on the span: 0.3 s costs the enemy 10 health in the bullet test.
            Input.SetButton("Fire1", true);
            Engine.Run(seconds);
            Input.SetButton("Fire1", false);
        }

        [Fact]
        public void PlayOpensTheRoomWithTheLocalTankAndBots()
        {
            Click("UI/PlayButton");
            // Two seconds of engine time cover the scene load and the bot spawns.
            Engine.Run(2f);

            Assert.Equal("Desert", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(Local);
            Assert.Equal(Local.transform, Find<FollowTarget>().target);
            // Four tanks are expected: the local one and three bots. The room's team sizes add up
            // to the same four.
            Assert.Equal(4, Object.FindObjectsOfType<Player>().Length);
            Assert.Equal(4, PhotonNetwork.room.GetSize().Sum());
            // Energy drops from the starting 10 to 9, so starting a match costs one unit.
            Assert.Equal(9, Progress.GetEnergy());
            Assert.False(Engine.Find("UI/LoadingScreen").activeSelf);
        }

        [Fact]
        public void BulletsHurtEnemiesByTheTanksDamageAndSpareTeamMates()
        {
            PlayWithoutBots();
            // The mate is on team 0, the local tank's own team, and stands 4 units ahead in the
            // line of fire.
            var mate = Tank(0, new Vector3(0f, 0f, 4f));
            Fire(0.3f);
            Assert.True(mate.HealthIsMax());

            // The mate is moved 30 units aside so it no longer blocks the shot at the enemy placed
            // where it stood.
            mate.transform.position = new Vector3(30f, 0f, 0f);
            var enemy = Tank(1, new Vector3(0f, 0f, 4f));
            Fire(0.3f);
            // 90 is 10 below the full health of 100 implied by the shield test.
            Assert.Equal(90, Health(enemy));
        }

        [Fact]
        public void DrivingMovesTheTankAtItsSpeed()
        {
            PlayWithoutBots();
            Input.SetAxis("Vertical", 1f);
            Engine.Run(1f);
            Input.SetAxis("Vertical", 0f);
            // One second at full vertical input, starting from the origin, should cover about 8
            // units. The range 7.5 to 8.5 allows a speed near 8 units per second.
            Assert.InRange(Local.transform.position.z, 7.5f, 8.5f);
        }

        [Fact]
        public void ShieldTakesTheDamageFirst()
        {
            PlayWithoutBots();
            var enemy = Tank(1, new Vector3(10f, 0f, 10f));
            enemy.GetView().SetShield(30);
            // Of the 50 damage, the 30-point shield absorbs 30 and is emptied. The other 20 leaves
            // health at 80, so full health is 100.
            enemy.TakeDamage(Local.gameObject, 50);
            Assert.Equal(0, enemy.GetView().GetShield());
            Assert.Equal(80, Health(enemy));
        }

        [Fact]
        public void KillsScoreForTheTeamAndQuickOnesMakeATriple()
        {
            PlayWithoutBots();
            for (int i = 0; i < 3; i++)
            {
                // 1000 damage destroys each new enemy in one call, and Run(1f) spaces the three
                // kills one second apart. That spacing is close enough for the second kill to
                // count as a double and the third as a triple, one of each.
                Tank(1, new Vector3(10f * i, 0f, 10f)).TakeDamage(Local.gameObject, 1000);
                Engine.Run(1f);
            }

            // Index 0 of the room score belongs to the local tank's team.
            Assert.Equal(3, PhotonNetwork.room.GetScore()[0]);
            Assert.Equal(3, PhotonNetwork.player.GetKillAmount());
            Assert.Equal(1, Game.DoubleKillAmount);
            Assert.Equal(1, Game.TripleKillAmount);
        }

        [Fact]
        public void DeadTankShowsItsKillerAndRespawns()
        {
            PlayWithoutBots();
            var enemy = Tank(1, new Vector3(10f, 0f, 10f));
            Local.TakeDamage(enemy.gameObject, 1000);

            Assert.True(Engine.Find("UI/DeathScreen").activeSelf);
            Assert.StartsWith("Killed by Bot", Find<UIGame>().DeathText.text);
            Assert.Equal(1, PhotonNetwork.player.GetDeadAmount());
            // The enemy's kill counts one death for the local player and one point for team 1.
            Assert.Equal(1, PhotonNetwork.room.GetScore()[1]);

            // 5.5 s is past the respawn delay. The death screen closes and the tank comes back at
            // full health with x between -20 and -10.
            Engine.Run(5.5f);
            Assert.False(Engine.Find("UI/DeathScreen").activeSelf);
            Assert.True(Local.HealthIsMax());
            Assert.InRange(Local.transform.position.x, -20f, -10f);
        }

        [Fact]
        public void SavedColourAndDecorationAreWornAndTheDecorationComesBackAfterARespawn()
        {
            // Progress is set before Play, so the match builds the tank with tank colour 2 and
            // with decoration 1 in its colour 1.
            Progress.SetTankColor(2);
            Progress.SetDecorationUnlocked(1, true);
            Progress.SetDecorationColourUnlocked(1, 1, true);
            Progress.SetSelectedMaterialForDecoration(1, 1);
            Progress.SelectedTankDecoration = 1;
            PlayWithoutBots();

            var decoration = Local.GetComponentInChildren<TankDecoration>();
            // The decoration hangs under the DecorationPoint_Top node. Its mesh and the first tank
            // renderer take the TanksLibrary colours for those indices.
            Assert.Equal("DecorationPoint_Top", decoration.transform.parent.name);
            Assert.Equal(TanksLibrary.Instance.GetColorForDecoration(1, 1).Material.color, decoration.GetComponentInChildren<MeshRenderer>().material.color);
            Assert.Equal(TanksLibrary.Instance.GetColorByIndex(2).Color, Local.Display.TankRenderers[0].material.color);

            // Destroying the tank removes the decoration. It reappears only once the respawn delay
            // has passed.
            Local.TakeDamage(Tank(1, new Vector3(10f, 0f, 10f)).gameObject, 1000);
            Assert.Null(Local.GetComponentInChildren<TankDecoration>());
            Engine.Run(5.5f);
            Assert.NotNull(Local.GetComponentInChildren<TankDecoration>());
        }

        /// <summary>The red team one point short of maxScore, then the local tank's kill.</summary>
        private static void WinWithAKill()
        {
            PlayWithoutBots();
            // Adds maxScore - 1 points to team 0, the red team, so the single kill that follows
            // reaches maxScore. With a maxScore of 20, for example, the loop adds 19.
            for (int i = 1; i < Game.maxScore; i++)
            {
                PhotonNetwork.room.AddScore(0);
            }
            Tank(1, new Vector3(10f, 0f, 10f)).TakeDamage(Local.gameObject, 1000);
        }

        [Fact]
        public void ReachingMaxScoreEndsTheMatchWithRewards()
        {
            WinWithAKill();

            Assert.True(Game.GameOver);
            Assert.Equal("Red wins!", Find<UIGame>().GameOverText.text);
            // Six seconds let the game-over flow disconnect from Photon and open the game-over
            // dialog.
            Engine.Run(6f);

            Assert.True(Find<GameOverDialog>().gameObject.activeSelf);
            Assert.False(PhotonNetwork.connected);
            // victory 150 and one kill 20, then the experience (base, kill and victory bonus)
            // reaches level 2 and its 100 gold
            Assert.Equal(1270, Progress.GoldAmount);
            // GetPlayerLevel counts from zero, so 1 here is the level the comment calls 2. The
            // menu test shows the same offset, where index 2 is displayed as "3". The gold is the
            // starting 1000 plus 150, 20 and 100.
            Assert.Equal(1, Progress.GetPlayerLevel());
        }

        [Fact]
        public void WatchedBonusAdAddsGoldAfterTheMatch()
        {
            WinWithAKill();
            Engine.Run(6f);
            // The sharing dialog also opens within the same six seconds after the match.
            Assert.True(Find<SharingDialog>().gameObject.activeSelf);

            // GetBonus adds 100 gold, taking 1270 to 1370, and hides the bonus button.
            Find<GameOverDialog>().GetBonus();
            Assert.Equal(1370, Progress.GoldAmount);
            Assert.Equal("270", Find<GameOverDialog>().TotalGoldReward.text);
            Assert.False(Find<GameOverDialog>().BonusButton.activeSelf);
        }

        [Fact]
        public void TimeRunningOutEndsTheMatch()
        {
            PlayWithoutBots();
            // Sets the room's MatchTime property directly. The null and false arguments are
            // Photon's expected-values and web-forward parameters.
            PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { RoomExtensions.MatchTime, 1 } }, null, false);
            // 17 s of engine time is enough for that match time to run out. With no kills the
            // score is level, so the match ends as a draw.
            Engine.Run(17f);

            Assert.True(Game.GameOver);
            Assert.Equal("Draw!", Find<UIGame>().GameOverText.text);
        }

        [Fact]
        public void RocketUsesABoosterAndHitsAroundItsImpact()
        {
            PlayWithoutBots();
            var enemy = Tank(1, new Vector3(0f, 0f, 20f));
            Engine.Run(1f);
            // Selects the rocket by invoking its UI button, as a tap would.
            Engine.Find("UI/Weapons/Rocket").GetComponent<Assets.Scripts.UI.UiWeapon>().SelectButton.onClick.Invoke();
            Fire(0.1f);

            // One rocket uses one booster, taking the count from 20 to 19, and takes 40 health
            // from the enemy 20 units ahead.
            Assert.Equal(19, Progress.GetAmountBooster(WeaponType.Rocket));
            Assert.Equal(60, Health(enemy));
            Fire(1f);
            // Holding fire for another second uses no further booster.
            Assert.Equal(19, Progress.GetAmountBooster(WeaponType.Rocket));

            // no first aid for a destroyed tank
            Local.TakeDamage(enemy.gameObject, 1000);
            // The first-aid count is taken before the tap and compared after it. It must not
            // change while the local tank is at 0 health.
            int firstAids = Progress.GetAmountBooster(WeaponType.FirstAid);
            Engine.Find("UI/Weapons/FirstAid").GetComponent<Assets.Scripts.UI.UiWeapon>().SelectButton.onClick.Invoke();
            Assert.Equal(firstAids, Progress.GetAmountBooster(WeaponType.FirstAid));
            Assert.Equal(0, Health(Local));
        }

        [Fact]
        public void ShieldPowerupIsTakenAndComesBack()
        {
            PlayWithoutBots();
            // Half a second lets the power-ups appear before Find looks for one.
            Engine.Run(0.5f);
            var shield = Find<ShieldPowerup>();
            Local.transform.position = shield.transform.position;
            // One frame standing on the power-up's spot is enough to pick it up.
            Engine.Step();

            Assert.True(Local.GetView().GetShield() > 0);
            Assert.False(shield.gameObject.activeSelf);
            // FindObjectsOfType skips inactive objects, so a count above zero means an active
            // shield power-up is back within 11 seconds.
            Engine.Run(11f);
            Assert.True(Object.FindObjectsOfType<ShieldPowerup>().Length > 0);
        }

        [Fact]
        public void ExplosiveBarrelHurtsTanksAroundIt()
        {
            PlayWithoutBots();
            var barrel = Engine.Find("Barrel");
            var enemy = Tank(1, barrel.transform.position + new Vector3(3f, 0f, 0f));
            // The enemy sits 3 units along x from the barrel, and the local tank 3 units behind it
            // on z. Firing along +z hits the barrel, and Run(1f) gives the explosion time to act
            // before the checks.
            Local.transform.position = barrel.transform.position + new Vector3(0f, 0f, -3f);
            Fire(0.6f);
            Engine.Run(1f);

            // the second hit sets it off: 60 at the centre, half at 3 of its 6 m
            Assert.Equal(70, Health(enemy));
            Assert.False(barrel.activeSelf);
        }
    }
}
