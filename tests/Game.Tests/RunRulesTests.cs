/*
 * Checks two run rules against objects built in the test, without the startup flow: kills by the
 * player counted toward a stat objective, and a walking enemy turning at the edge of its platform.
 * TwoKillsObjective reads the "Enemies_Killed" stat of the session score type with a goal of two,
 * fed through the global events by the enemies-killed tracker. AddWithBody adds a Rigidbody2D
 * before the component, so the body already exists when the component's Awake runs.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Sticky.Utils;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunRulesTests : EngineTest
    {
        private class TwoKillsObjective : ReachableStatLoggerObjective
        {
            public TwoKillsObjective() : base("SessionScoreType", new[] { "Enemies_Killed" }, false, null) { }

            public override int Goal { get { return 2; } }
        }

        private static T AddWithBody<T>(string name) where T : Component
        {
            var gameObject = new GameObject(name);
            gameObject.AddComponent<Rigidbody2D>();
            return gameObject.AddComponent<T>();
        }

        [Fact]
        public void EnemiesKilledByThePlayerCountOnceEachTowardAKillObjective()
        {
            StatLogger statLogger = GlobalServiceLocator.Instance.Get<StatLogger>();
            // Session stats are reset first, so the objective counts only the kills made here.
            statLogger.ResetAllStatsOfType("SessionScoreType");
            new EnemiesKilledGameTracker(GlobalServiceLocator.Instance.Get<GlobalEvents>(), statLogger).StartListening();
            // The objective's highscore is not asked for here, so its score service needs no server.
            GlobalServiceLocator.Instance.TrySet((ScoreService)RuntimeHelpers.GetUninitializedObject(typeof(ScoreService)));
            var objective = new TwoKillsObjective();
            Enemy first = AddWithBody<Enemy>("Guard"), second = AddWithBody<Enemy>("Guard"), drowned = AddWithBody<Enemy>("Guard");
            // A frame lets the three enemies start before they are hit or killed.
            PlayerLoop.RunFrame();
            int deaths = 0;
            first.EnemyDiedEvent += () => deaths++;

            // A hit and then a kill on the same enemy count once and fire its died event once;
            // Kill(false) on the third removes it without counting toward the goal.
            first.TakeHit();
            first.Kill();
            drowned.Kill(false);
            // One counted kill so far, below the goal of two.
            Assert.False(objective.GoalReached);
            second.TakeHit();
            // The second enemy dies of a single hit; the frame lets its kill reach the objective.
            PlayerLoop.RunFrame();

            Assert.True(objective.GoalReached);
            Assert.Equal(1, deaths);
            Assert.Equal(2f, statLogger.GetStat("GUARD", "SessionEnemyTypesKilled"));
            Assert.True(first == null && drowned == null);
        }

        [Fact]
        public void AWalkingEnemyTurnsAtTheEdgeOfThePlatformItLandedOn()
        {
            BoxCollider2D ground = new GameObject("Platform") { tag = "Ground" }.AddComponent<BoxCollider2D>();
            ground.size = new Vector2(4f, 1f);
            Enemy guard = AddWithBody<Enemy>("Guard");
            // The platform is 4 wide around the origin and ends at x = 2; the guard starts at x =
            // 1.8 above it, near the right edge.
            guard.transform.position = new Vector3(1.8f, 1f, 0f);
            BoxCollider2D foot = guard.gameObject.AddComponent<BoxCollider2D>();
            // footCollider is a non-public field, filled by reflection with the collider added
            // here.
            typeof(Enemy).GetField("footCollider", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(guard, foot);
            Rigidbody2D body = guard.GetComponent<Rigidbody2D>();

            PlayerLoop.RunFrames(2);
            // Before landing, the guard already walks right at 1.
            Assert.Equal(1f, body.velocity.x);
            Physics2D.Contact(foot, ground, "Enter");
            PlayerLoop.RunFrames(3);

            // After landing near the edge, it walks left at -1.
            Assert.Equal(-1f, body.velocity.x);
            Assert.Equal(1f, guard.transform.localScale.x);
        }
    }
}
