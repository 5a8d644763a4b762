/*
 * Checks the rules the gameplay builds on by calling game classes directly with small hand-built
 * inputs, reading private fields through Play.Field where no public member exposes the result.
 * Most tests reset with Play.Fresh and load the Game scene only when the rule needs its objects.
 * The ad and blinking tests instead play through scene loads, a fall, a reward and a second fall.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths that the gameplay rests on.</summary>
public class RuleTests
{
    /// <summary>
    /// Builds one weighted entry for a LevelDefinition draw.
    /// </summary>
    static ObjectAndProbability Entry(GameObject gameObject, int probability)
        => new ObjectAndProbability { gameObject = gameObject, probability = probability };

    [Fact]
    public void TheWeightedDrawSortsItsEntriesAndHandlesOneOrNone()
    {
        Play.Fresh();
        GameObject likely = new GameObject("likely"), never = new GameObject("never");
        var level = new LevelDefinition { objectAndProbability = new[] { Entry(likely, 100), Entry(never, 0) } };
        // With weights 100 and 0, all twenty draws must return the weighted object.
        for (int i = 0; i < 20; i++)
        {
            Assert.Same(likely, level.GetNextRandomGameObject());
        }
        // Drawing reorders the array by weight, so the zero-weight entry comes first.
        Assert.Equal(new[] { never, likely }, level.objectAndProbability.Select(o => o.gameObject));
        // A lone zero-weight entry is still returned, and an empty array gives null.
        Assert.Same(never, new LevelDefinition { objectAndProbability = new[] { Entry(never, 0) } }.GetNextRandomGameObject());
        Assert.Null(new LevelDefinition { objectAndProbability = new ObjectAndProbability[0] }.GetNextRandomGameObject());
    }

    [Fact]
    public void AComboMultiplierOfZeroCountsAsOne()
    {
        Play.Fresh();
        Play.Load("Game");
        // Before any combo, 5 points stay 5; with a multiplier of 3 they become 15.
        Assert.Equal(5, Play.ScoreManager.PointsAfterCombo(5));
        Play.ScoreManager.ComboMultiplier = 3;
        Assert.Equal(15, Play.ScoreManager.PointsAfterCombo(5));
    }

    [Fact]
    public void OxygenIsCappedAndTheSurplusReturned()
    {
        Play.Fresh();
        Play.Load("Game");
        // Removing oxygen returns no surplus; adding 25.5 fills the diver to the 100 cap and
        // returns 15 for the part that did not fit.
        Assert.Equal(0, Play.Diver.AddOxygene(-10));
        Assert.Equal(15, Play.Diver.AddOxygene(25.5f));
        Assert.Equal(100f, Play.Field<float>(Play.Diver, "oxygen"));
    }

    [Fact]
    public void AStationStopsWhenTheDiverIsFullOrItIsEmpty()
    {
        Play.Start();
        Play.Touch(Play.Spawn("Oxygen", 5, 0));
        // One second at a station leaves oxygen within 0.1 of 99 and never above the cap.
        Host.Run(1f);
        Assert.InRange(Play.Field<float>(Play.Diver, "oxygen"), 98.9f, 99.1f);

        // This station holds only 10 units; half a second drains it to 0, and the diver gains
        // between 9.4 and 9.6.
        Oxygen small = Scenes.Set(Play.Spawn("Oxygen", 5, 5).GetComponent<Oxygen>(), "amount", 10f);
        Play.Diver.AddOxygene(-50);
        float before = Play.Field<float>(Play.Diver, "oxygen");
        Play.Touch(small.gameObject);
        Host.Run(0.5f);
        Assert.Equal(0f, Play.Field<float>(small, "amount"));
        Assert.InRange(Play.Field<float>(Play.Diver, "oxygen") - before, 9.4f, 9.6f);
    }

    [Fact]
    public void ThePoolGrowsByTenAndReusesReturnedObjectsByName()
    {
        Play.Fresh();
        Play.Load("Game");
        GameObject grass = Scenes.prefabs["Grass"];
        // The first request for an unpooled prefab makes ten copies named Grass under the pool and
        // hands one out active.
        GameObject first = ObjectPool.Instance.GetFromPool(grass);
        Assert.True(first.activeSelf);
        Assert.Equal("Grass", first.name);
        Assert.Equal(10, Pooled());
        ObjectPool.Instance.ReturnToPool(first);
        // Eleven requests take the nine untouched copies, then the returned one tenth, and then
        // force a second batch of ten.
        GameObject[] taken = Enumerable.Range(0, 11).Select(i => ObjectPool.Instance.GetFromPool(grass)).ToArray();
        Assert.Same(first, taken[9]);
        Assert.Equal(20, Pooled());
    }

    static int Pooled() => ObjectPool.Instance.GetComponentsInChildren<Transform>().Count(t => t.gameObject.name == "Grass");

    [Fact]
    public async Task APlatformPointNeverRepeatsTheLastOneUnlessItIsTheOnlyOne()
    {
        Play.Fresh();
        // With points at x = 0 and x = 1, each draw must differ from the previous one, so the
        // draws alternate.
        Transform[] points = { new GameObject().transform, new GameObject().transform };
        points[1].position = new Vector3(1, 0);
        Vector2 last = PlatformsPositions.NextPosition(points);
        for (int i = 0; i < 20; i++)
        {
            Vector2 next = PlatformsPositions.NextPosition(points);
            Assert.NotEqual(last, next);
            last = next;
        }
        Transform[] one = { points[0] };
        // With one point, the same position must be allowed twice; the calls run on a worker task
        // that must finish within a second.
        Task<Vector2> twice = Task.Run(() => PlatformsPositions.NextPosition(one) + PlatformsPositions.NextPosition(one));
        Assert.Same(twice, await Task.WhenAny(twice, Task.Delay(1000)));
    }

    [Fact]
    public void TheTopScoreOnlyRises()
    {
        Play.Fresh();
        // TopScore keeps the highest value written: 10 and then 5 leave a top of 10 and a last of
        // 5, and 12 raises the top to 12.
        Settings.LastScore = 10;
        Settings.LastScore = 5;
        Assert.Equal(5, Settings.LastScore);
        Assert.Equal(10, Settings.TopScore);
        Settings.LastScore = 12;
        Assert.Equal(12, Settings.TopScore);
    }

    [Fact]
    public void AnInterstitialFollowsEveryThirdPlayUnlessARewardWasRequested()
    {
        Play.Fresh();
        // With IsGameOver set, each Game load counts a play; from a count of 1, the first load
        // shows nothing and the second, reaching 3, shows an interstitial.
        PlayerStats.IsGameOver = true;
        int shown = Ads.interstitialsShown;
        Settings.GamePlayCount = 1;
        Play.Load("Game");
        Host.Run(1.1f);
        Assert.Equal(shown, Ads.interstitialsShown);
        Play.Load("Game");
        Host.Run(1.1f);
        Assert.Equal(shown + 1, Ads.interstitialsShown);
        Settings.GamePlayCount = 5;
        // Reaching 6 would also be a third play, but a requested reward means no interstitial is
        // shown.
        Settings.IsRewardRequested = true;
        Play.Load("Game");
        Host.Run(1.1f);
        Assert.Equal(6, Settings.GamePlayCount);
        Assert.Equal(shown + 1, Ads.interstitialsShown);
    }

    [Fact]
    public void WhileBlinkingNoEnemyKicksAndNoFallCostsALife()
    {
        Play.Start();
        Play.Drop();
        Host.Run(1.5f);
        Program.Tap("watch");
        Rigidbody2D body = Play.Diver.GetComponent<Rigidbody2D>();
        while (body.bodyType == RigidbodyType2D.Static)
        {
            Host.Run(0.02f);
        }
        // While the diver blinks after its return, a piranha contact does not shake the camera.
        GameObject piranha = Play.Spawn("Piranha", -5, 0);
        body.velocity = new Vector2(0, 0);
        Play.Diver.gameObject.SendMessage("OnTriggerEnter2D", piranha.GetComponent<BoxCollider2D>());
        Assert.False(Camera.main.GetComponent<Animator>().GetBool("Shake"));
        // A fall during the blink keeps the last life, and a fall 2.5 seconds later ends the game.
        Play.Drop();
        Host.Run(1.5f);
        Assert.Equal("1", Scenes.livesText.text);
        Host.Run(2.5f);
        Assert.True(PlayerStats.IsGameOver);
        Assert.True(Scenes.gameOverPanel.activeSelf);
    }
}
