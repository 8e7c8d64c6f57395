/*
 * Checks two helpers the other tests rely on: PoolManager's limits and reuse, and
 * GameHelper.ChooseRandom's weighting.
 */
using System.Linq;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Pool;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    /// <summary>The rules of the game's own classes that the jobs rest on.</summary>
    public class OwnClassesTests
    {
        [Fact]
        public void ScenePoolsStopAtTheirMaximumWhilePoolsMadeInCodeGrow()
        {
            // The preview scene's PoolManager holds the battle's pools.
            Game.Start("Preview");
            // The scene's head-shot pool is capped at 5, so the first five requests return five
            // different objects and the sixth gets null.
            var heads = Enumerable.Range(0, 6).Select(_ => PoolManager.Get("effect_head_shot")).ToList();
            Assert.Equal(5, heads.Take(5).Distinct().Count(o => o != null));
            Assert.Null(heads[5]);

            heads[0].GetComponent<PoolItems>().DeSpwan();
            // Despawning an object returns it to the pool, and the next request hands back that
            // same object.
            Assert.Same(heads[0], PoolManager.Get("effect_head_shot"));

            PoolManager.InitPool("item_boom_character", "Item");
            // A pool made by InitPool has no cap: seven requests give seven different objects.
            Assert.Equal(7, Enumerable.Range(0, 7).Select(_ => PoolManager.Get("item_boom_character")).Distinct().Count(o => o != null));
        }

        [Fact]
        public void WeightedChoiceFollowsTheWeights()
        {
            // A fixed seed keeps the random draws the same on every run.
            Random.InitState(7);
            // Zero weights are never chosen, so only index 1 can come out.
            Assert.All(Enumerable.Range(0, 50), _ => Assert.Equal(1, GameHelper.ChooseRandom(new float[] { 0, 2, 0 })));
            int firsts = Enumerable.Range(0, 1000).Count(_ => GameHelper.ChooseRandom(new float[] { 70, 30 }) == 0);
            // Weights 70 and 30 make index 0 come out about 700 times in 1000; the range allows 50
            // either way.
            Assert.InRange(firsts, 650, 750);
        }
    }
}
