/*
 * Plays whole sessions through the Splash, Game and GameOver scenes and checks what a player would
 * see: scene changes, panels, diver movement, score, lives, oxygen, ads, analytics and service
 * reports. Each test starts from Play.Fresh or Play.Start, so PlayerPrefs, achievements, the
 * random seed and the time scale begin from known values. It then advances the game with Host.Run
 * in fixed steps and reads scene objects and static state such as PlayerStats, Settings,
 * GameServices and Ads. Contacts are delivered by sending OnTriggerEnter2D or OnTriggerExit2D
 * directly, and the diver is placed by setting its transform and Rigidbody2D. Because this state
 * is shared, the assembly disables parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One short test for each thing the game does, played through the example's scenes.</summary>
public class GameplayTests
{
    /// <summary>
    /// Evaluated on every access, so it always follows whatever Play.Diver returns at that moment.
    /// </summary>
    static Rigidbody2D Body => Play.Diver.GetComponent<Rigidbody2D>();

    /// <summary>
    /// FindObjectOfType runs on every read, so this is the score of the manager in the current
    /// scene.
    /// </summary>
    static int Score => Play.ScoreManager.Score;

    [Fact]
    public void SplashOpensTheGameAfterOneAndAHalfSeconds()
    {
        Play.Fresh();
        Play.Load("Splash");
        // 1.4 seconds is just short of the 1.5 second switch, so the splash must still be active;
        // another 0.2 seconds crosses it.
        Host.Run(1.4f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayHidesTheMenuCountsDownAndGivesTheFirstJump()
    {
        Play.Fresh();
        Play.Load("Game");
        // The menu visit is recorded during the first frame of the Game scene, before anything is
        // tapped.
        Assert.Contains("ScreenVisit:Menu", AnalyticsEvent.sent);
        Program.Tap("play");
        Host.Run(0.6f);
        Assert.False(Scenes.menuPanel.activeSelf);
        Assert.True(Scenes.countDownPanel.activeSelf);
        // Three more seconds finish the countdown; the first jump must already carry the diver
        // upward at more than 5 units per second.
        Host.Run(3f);
        Assert.False(Scenes.countDownPanel.activeSelf);
        Assert.True(Scenes.gamePanel.activeSelf);
        Assert.True(GameManager.IsGameRunning);
        Assert.True(Play.Diver.VelocityY > 5);
    }

    [Fact]
    public void KeysAndTiltWalkTheDiverAndItFacesTheWay()
    {
        Play.Start();
        Animator animator = Play.Diver.GetComponent<Animator>();
        // A horizontal axis of -1 held for half a second must carry the diver past x = -0.5 and
        // turn it to face left.
        Host.horizontal = -1;
        Host.Run(0.5f);
        float x = Play.Diver.transform.position.x;
        Assert.True(x < -0.5f);
        Assert.False(animator.GetBool("FacingRight"));
        Host.horizontal = 0;
        // With the axis back at 0, a tilt of 0.3 on the x axis alone must move the diver more than
        // half a unit back to the right and turn it to face right.
        Host.acceleration = new Vector3(0.3f, 0);
        Host.Run(0.5f);
        Assert.True(Play.Diver.transform.position.x > x + 0.5f);
        Assert.True(animator.GetBool("FacingRight"));
    }

    [Fact]
    public void TheDiverJumpsFromPlatformToPlatformWithADustPuff()
    {
        Play.Start();
        // Three seconds of unattended play must lift the diver above y = 6, and a clone of the
        // landing dust particle must exist.
        Host.Run(3f);
        Assert.True(Play.Diver.transform.position.y > 6);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.gameObject.name == "Dust(Clone)");
    }

    [Fact]
    public void NewHeightScoresAndEveryHundredUnitsRaiseTheLevel()
    {
        Play.Start();
        Host.Run(2f);
        // PlayerStats must mirror the manager's score, and the distance passes 4 while the level
        // is still 1.
        Assert.True(Score > 40);
        Assert.Equal(Score, PlayerStats.Score);
        Assert.True(PlayerStats.Distance > 4);
        Assert.Equal(1, Scenes.levelManager.Level);
        // With the diver at 100.3, one 0.02 second frame reports a distance of 100, raises the
        // level to 2 and sends a LevelUp event.
        Play.Diver.transform.position = new Vector3(0, 100.3f);
        Host.Run(0.02f);
        Assert.Equal(100, PlayerStats.Distance);
        Assert.Equal(2, Scenes.levelManager.Level);
        Assert.Contains("LevelUp:2", AnalyticsEvent.sent);
        // A static body is not moved by gravity or velocity, so each position set in the loop is
        // exactly where the diver stands on that frame.
        Body.bodyType = RigidbodyType2D.Static;
        int score = Score;
        // 100 steps of 0.1 from 100.4 to 110.3 each set a new best height, and exactly 100 points
        // must be added, one for each step.
        for (int tenths = 1004; tenths <= 1103; tenths++)
        {
            Play.Diver.transform.position = new Vector3(0, tenths / 10f);
            Host.Run(0.02f);
        }
        Assert.Equal(score + 100, Score);
    }

    [Fact]
    public void TheLevelIsGeneratedAheadAndRemovedBelowTheView()
    {
        Play.Fresh();
        Play.Load("Game");
        // The start platform is found before play begins so that its removal can be checked once
        // the view has climbed past it.
        GameObject start = Object.FindObjectsOfType<BoxCollider2D>().First(b => b.gameObject.name == "StartPlatform").gameObject;
        Program.Tap("play");
        Host.Run(8f);
        float y = Play.Diver.transform.position.y;
        // After eight seconds, platforms must already exist more than 8 units above the diver,
        // along with at least one oxygen station and an enemy parented under the Enemies object.
        Assert.Contains(Object.FindObjectsOfType<BoxCollider2D>(), b => b.CompareTag("Platform") && b.transform.position.y > y + 8);
        Assert.NotEmpty(Object.FindObjectsOfType<Oxygen>());
        Assert.Contains(Object.FindObjectsOfType<MovingEnemie>(), e => e.transform.parent.gameObject.name == "Enemies");
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Wall(Clone)" && t.position.y > y + 8);
        Transform camera = Camera.main.transform;
        // GetComponentsInChildren returns the Background's own transform first, so indexes 1 to 3
        // are its descendants in hierarchy order.
        Transform[] layers = Object.FindObjectOfType<Background>().GetComponentsInChildren<Transform>();
        // Layer 1 must match the camera's height to three decimals, and layer 3 must be lower than
        // layer 2.
        Assert.Equal(camera.position.y, layers[1].position.y, 3);
        Assert.True(layers[3].position.y < layers[2].position.y);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the start
        // platform was destroyed.
        Assert.True(start == null);
    }

    [Fact]
    public void PlatformsAndEnemiesMoveAndABrokenPlatformFalls()
    {
        Play.Fresh();
        Play.Load("Game");
        // Index 3 picks a descendant of the moving platform prefab by hierarchy order, with the
        // root at index 0.
        Transform block = Play.Spawn("MovingPlatform", 0, 50).GetComponentsInChildren<Transform>()[3];
        Transform fish = Play.Spawn("Fish", 0, 60).GetComponentInChildren<Enemy>().transform;
        Animator piranha = Play.Spawn("Piranha", 0, 70).GetComponent<Animator>();
        GameObject broken = Play.Spawn("BrokenPlatform", 0, 80);
        Host.Run(0.02f);
        float fishX = fish.position.x;
        // The exit trigger, sent as if the diver had left the broken platform, must make its body
        // Dynamic at once so that it falls.
        broken.SendMessage("OnTriggerExit2D", Play.Diver.GetComponent<BoxCollider2D>());
        Assert.Equal(RigidbodyType2D.Dynamic, broken.GetComponent<Rigidbody2D>().bodyType);
        Host.Run(0.5f);
        // After half a second the block is at x = 0.52, and the fish is half a unit from its
        // position after the first frame, both to two decimals.
        Assert.Equal(0.52f, block.position.x, 2);
        Assert.Equal(0.5f, Math.Abs(fish.position.x - fishX), 2);
        bool opened = false;
        // Open is checked on each of 100 frames, two seconds in all, and a single true reading is
        // enough to pass.
        for (int i = 0; i < 100; i++)
        {
            Host.Run(0.02f);
            opened |= piranha.GetBool("Open");
        }
        Assert.True(opened);
        Assert.True(broken == null);
    }

    [Fact]
    public void StompsScoreAndTheLastDropsCoinsAndGoesBackToThePool()
    {
        Play.Start();
        Host.Run(1f);
        Enemy enemy = Object.FindObjectsOfType<Enemy>().First();
        BoxCollider2D box = enemy.GetComponent<BoxCollider2D>();
        int score = Score;
        // A downward velocity at contact makes it a stomp: the first adds 5 points and gives the
        // enemy a material named White.
        Body.velocity = new Vector2(0, -2);
        Play.Diver.gameObject.SendMessage("OnTriggerEnter2D", box);
        Assert.Equal(score + 5, Score);
        Assert.Equal("White", enemy.GetComponent<SpriteRenderer>().material.name);
        // The exit message closes the first contact, so the next enter counts as a new stomp.
        Play.Diver.gameObject.SendMessage("OnTriggerExit2D", box);
        Body.velocity = new Vector2(0, -2);
        Play.Diver.gameObject.SendMessage("OnTriggerEnter2D", box);
        // The second stomp halves the time scale, which is back to 1 within a second; coins
        // appear, fish-stomper is unlocked, and the enemy's parent is deactivated under the pool.
        Assert.Equal(0.5f, Time.timeScale);
        Host.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEmpty(Object.FindObjectsOfType<Coin>());
        Assert.Contains("fish-stomper", GameServices.achievements);
        Assert.False(enemy.transform.parent.gameObject.activeSelf);
        Assert.Equal(ObjectPool.Instance.transform, enemy.transform.parent.parent);

        GameObject piranha = Play.Spawn("Piranha", -5, 0);
        // A contact at zero vertical velocity is not a stomp: the camera shakes and the diver is
        // thrown left at more than 5 units per second.
        Body.velocity = new Vector2(0, 0);
        Play.Diver.gameObject.SendMessage("OnTriggerEnter2D", piranha.GetComponent<BoxCollider2D>());
        Assert.True(Camera.main.GetComponent<Animator>().GetBool("Shake"));
        Assert.True(Body.velocity.x < -5);
    }

    [Fact]
    public void CoinsFlyOutArePickedAndCountedOrExplode()
    {
        Play.Start();
        GameObject picked = Play.Spawn("Coin", -5, 0), left = Play.Spawn("Coin", 5, 0);
        Host.Run(0.12f);
        // After 0.12 seconds the untouched coin is moving upward as it flies out.
        Assert.True(left.GetComponent<Rigidbody2D>().velocity.y > 0);
        int score = Score;
        // Moving the coin onto the diver and running two frames collects it: the coin is
        // destroyed, counted once and scored.
        picked.transform.position = Play.Diver.transform.position;
        Host.Run(0.04f);
        Assert.True(picked == null);
        Assert.Equal(1, PlayerStats.CoinsCollected);
        Assert.True(Score > score);
        // Five seconds later the uncollected coin is gone too, and two explosion clones are
        // expected in the scene by then.
        Host.Run(5f);
        Assert.True(left == null);
        Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.gameObject.name == "CoinExplosion(Clone)"));
    }

    [Fact]
    public void AClamOpensAndItsPearlScoresOnce()
    {
        Play.Start();
        GameObject pearl = Play.Spawn("Pearl", 5, 0);
        Animator animator = pearl.GetComponent<Animator>();
        Host.Run(0.02f);
        int score = Score;
        // A touch before the clam has opened adds nothing.
        Play.Touch(pearl);
        Assert.Equal(score, Score);
        // After 1.1 seconds the pearl is available; two touches in a row add 10 only once, and the
        // clam is then marked empty.
        Host.Run(1.1f);
        Assert.True(animator.GetBool("IsAvailable"));
        score = Score;
        Play.Touch(pearl);
        Play.Touch(pearl);
        Assert.Equal(score + 10, Score);
        Assert.Equal(1, PlayerStats.PearlsCollected);
        Assert.True(animator.GetBool("IsEmpty"));
    }

    [Fact]
    public void VetexBouncesAndWowPaysOnceAndTurnsSolid()
    {
        Play.Start();
        GameObject vetex = Play.Spawn("Vetex", 5, 0), wow = Play.Spawn("WOW", 5, 5);
        int score = Score;
        Body.velocity = new Vector2(0, 1);
        // A slow upward velocity is raised above 5 by the bounce; two touches at the same instant
        // score only 1 point.
        Play.Touch(vetex);
        Assert.True(Body.velocity.y > 5);
        Play.Touch(vetex);
        Assert.Equal(score + 1, Score);
        // After 0.22 seconds the same object scores 1 point again.
        Host.Run(0.22f);
        score = Score;
        Play.Touch(vetex);
        Assert.Equal(score + 1, Score);

        Body.velocity = new Vector2(0, 1);
        // The WOW object adds 10 on top of the last vetex point, bounces the diver and spawns a
        // popup as its child.
        Play.Touch(wow);
        Assert.Equal(score + 11, Score);
        Assert.True(Body.velocity.y > 5);
        Assert.Contains(wow.GetComponentsInChildren<Transform>(), t => t.gameObject.name == "WOWPopup(Clone)");
        // After 0.22 seconds its collider is solid and on the Platform layer, so a further touch
        // earns nothing.
        Host.Run(0.22f);
        Assert.False(wow.GetComponent<BoxCollider2D>().isTrigger);
        Assert.Equal(LayerMask.NameToLayer("Platform"), wow.layer);
        score = Score;
        Body.velocity = new Vector2(0, 1);
        Play.Touch(wow);
        Assert.Equal(score, Score);
    }

    [Fact]
    public void OxygenRunsDownAndAStationRefillsIt()
    {
        Play.Start();
        Assert.Equal("99", Scenes.oxygenText.text);
        // After half the oxygen is removed, half a second at a station lifts the display past 70
        // and sets the indicator's IsFocus flag.
        Play.Diver.AddOxygene(-50);
        Play.Touch(Play.Spawn("Oxygen", 5, 0));
        Host.Run(0.5f);
        Assert.True(int.Parse(Scenes.oxygenText.text) > 70);
        Assert.True(Object.FindObjectOfType<OxygenIndicator>().GetComponent<Animator>().GetBool("IsFocus"));
    }

    [Fact]
    public void BubbleJumpsScoreAndSetTheComboMultiplier()
    {
        Play.Start();
        // The diver is dropped to y = -20 and the bubbles are placed 0.85 below it, so within
        // three frames the diver reaches them and scores 1.
        Play.Drop(-20);
        Object.Instantiate(Scenes.prefabs["BubblesHolder"], new Vector3(5, -20.85f), Quaternion.identity);
        int score = Score;
        Host.Run(0.06f);
        Assert.Equal(score + 1, Score);
        // 1.2 seconds later the multiplier is 2, so 5 points add 10 and the floating text reads
        // +5x2.
        Host.Run(1.2f);
        Assert.Equal(2, Play.ScoreManager.ComboMultiplier);
        score = Score;
        Play.Diver.AddPoints(5);
        Assert.Equal(score + 10, Score);
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "+5x2");
    }

    [Fact]
    public void RunningOutOfOxygenCostsALife()
    {
        Play.Start();
        // With almost no oxygen left, a life is lost within 0.1 seconds: lives read 0 and the
        // rewards panel is shown.
        Play.Diver.AddOxygene(-99.9f);
        Host.Run(0.1f);
        Assert.Equal("0", Scenes.livesText.text);
        Assert.True(Scenes.rewardsPanel.activeSelf);
    }

    [Fact]
    public void WatchingTheRewardAddsALifeAndBringsTheDiverBack()
    {
        Play.Start();
        Host.Run(2f);
        // The private best height is read by reflection; the diver must later be brought back to
        // it.
        float best = Play.Field<float>(Play.Diver, "maxReachedHeight");
        // Beside the platforms there is nothing to land on, so 1.5 seconds of falling ends the
        // life and stops time.
        Play.Drop();
        Host.Run(1.5f);
        Assert.True(Scenes.rewardsPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Watching the reward restores a life, hides the panel and resumes time at once.
        Program.Tap("watch");
        Assert.Equal("1", Scenes.livesText.text);
        Assert.False(Scenes.rewardsPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // The body stays Static while the diver is brought back; once it is released, it must be
        // within 0.1 of (0, best).
        while (Body.bodyType == RigidbodyType2D.Static)
        {
            Host.Run(0.02f);
        }
        Assert.True(Vector2.Distance(Play.Diver.transform.position, new Vector2(0, best)) < 0.1f);
        SpriteRenderer sprite = Play.Diver.GetComponent<SpriteRenderer>();
        // 0.12 seconds after the diver is released, its sprite is off.
        Host.Run(0.12f);
        Assert.False(sprite.enabled);
    }

    [Fact]
    public void NoThanksEndsTheGameWithTheGameOverPanel()
    {
        Play.Start();
        Host.Run(1f);
        Play.Drop();
        Host.Run(1.5f);
        int score = Score;
        // With no earlier top score, the game over panel shows the final score as both the last
        // and the top score, and one play is counted.
        Program.Tap("nothanks");
        Host.Run(0.5f);
        Assert.True(Scenes.gameOverPanel.activeSelf);
        Assert.Equal(score.ToString(), Play.Text("LastScore"));
        Assert.Equal(score.ToString(), Play.Text("TopScore"));
        Assert.Equal(1, Settings.GamePlayCount);
        // Play from the game over panel starts a new game through the countdown.
        Program.Tap("play");
        Host.Run(3.6f);
        Assert.False(Scenes.gameOverPanel.activeSelf);
        Assert.True(GameManager.IsGameRunning);
    }

    [Fact]
    public void TheGameOverScreenShowsScoresAndItsMenuReloadsTheGame()
    {
        Play.Fresh();
        // Writing 42 and then 40 leaves 40 as the last score and 42 as the top score.
        Settings.LastScore = 42;
        Settings.LastScore = 40;
        // An interstitial is requested first, so the GameOver scene has one to show; the shown
        // count must rise by one within 1.1 seconds.
        Ads.RequestInterstitial(Constants.GameOverId);
        int shown = Ads.interstitialsShown;
        Play.Load("GameOver");
        Host.Run(1.1f);
        Assert.Equal("40", Play.Text("LastScore"));
        Assert.Equal("42", Play.Text("TopScore"));
        // Loading GameOver counts one play.
        Assert.Equal(1, Settings.GamePlayCount);
        Assert.Equal(shown + 1, Ads.interstitialsShown);
        Program.Tap("menu");
        Host.Run(0.6f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseFreezesTimeAndMutesAudioUntilResumed()
    {
        Play.Start();
        // Pausing sets the time scale to 0 and mutes every AudioSource; a second of frames must
        // leave the diver's height unchanged.
        Program.Tap("pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Scenes.pausePanel.activeSelf);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.True(a.mute));
        float y = Play.Diver.transform.position.y;
        Host.Run(1f);
        Assert.Equal(y, Play.Diver.transform.position.y);
        // Resuming restores the time scale to 1 and unmutes every source.
        Program.Tap("resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Scenes.pausePanel.activeSelf);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.False(a.mute));
    }

    [Fact]
    public void TheSoundsButtonTogglesSoundsAndItsLabel()
    {
        Play.Fresh();
        Play.Load("Game");
        SoundsManager sounds = Object.FindObjectOfType<SoundsManager>().Instance;
        AudioSource source = sounds.GetComponent<AudioSource>();
        UnityEngine.UI.Text label = Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.gameObject.name == "SoundsDisabled");
        // Turning sounds off writes the setting and shows the SoundsDisabled label; with the
        // source stopped, Jump must not start it.
        Program.Tap("sounds");
        Assert.False(Settings.Sounds);
        Assert.True(label.enabled);
        source.Stop();
        sounds.Jump();
        Assert.False(source.isPlaying);
        // Turning sounds back on hides the label, and Jump plays again.
        Program.Tap("sounds");
        Assert.False(label.enabled);
        sounds.Jump();
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void ScoresAreReportedShownAndNamesAppearAtTheBestDistance()
    {
        Play.Start();
        Host.Run(2f);
        int score = PlayerStats.Score;
        Play.Drop();
        Host.Run(1.5f);
        Program.Tap("nothanks");
        Host.Run(0.5f);
        // After one ended game, each of the four boards holds an entry under the machine's user
        // name.
        foreach (string board in new[] { Constants.TopScoreLeaderBoardId, Constants.TopCoinsCollectorsId, Constants.TopPearlsCollectorsId, Constants.TopDistanceReachedId })
        {
            Assert.Contains(GameServices.GetScores(board), s => s.userName == Environment.UserName);
        }
        Assert.True(GameServices.GetScores(Constants.TopScoreLeaderBoardId).Last().value >= score);
        // The console is restored before asserting, so a failure cannot leave later output
        // redirected; the distance board's id must appear in what was captured.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        Program.Tap("leaderboard");
        Console.SetOut(console);
        Assert.Contains(Constants.TopDistanceReachedId, output.ToString());

        // The best distance on the board is where the player's name is drawn in the next game;
        // with the diver 5 units below it, a TextMesh with that name must sit exactly at that
        // height.
        float best = GameServices.GetScores(Constants.TopDistanceReachedId).Last().value;
        Program.Tap("play");
        Host.Run(3.6f);
        Play.Diver.transform.position = new Vector3(0, best - 5);
        Host.Run(0.1f);
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == Environment.UserName && t.transform.position.y == best);
    }

    [Fact]
    public void DistanceAndPearlsReportAchievementProgress()
    {
        Play.Start();
        Host.Run(2f);
        Assert.True(PlayerStats.Distance > 0);
        // Distance is reported as progress of the jumper achievement, and one collected pearl
        // reports 1 for pearls.
        Assert.Equal(PlayerStats.Distance, GameServices.scoreAchievements["jumper"]);
        GameObject pearl = Play.Spawn("Pearl", 5, 0);
        Host.Run(1.1f);
        Play.Touch(pearl);
        Assert.Equal(1, GameServices.scoreAchievements["pearls"]);
        // Reloading Game resets the distance to 0.
        Play.Load("Game");
        Assert.Equal(0, PlayerStats.Distance);
    }

    [Fact]
    public void ServicesStartOnce()
    {
        Play.Fresh();
        Play.Load("Game");
        // Loading Game keeps the screen from sleeping, loads a rewarded ad and signs in, so a
        // reported score is stored once.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.True(Ads.IsRewardsLoaded());
        GameServices.ReportScore("signed-in", 1);
        Assert.Single(GameServices.GetScores("signed-in"));
        // After the interstitial is destroyed, a second Game load must not load a new one.
        Ads.DestroyInterstitial();
        Play.Load("Game");
        Assert.False(Ads.IsInterstitialLoaded());
        Program.Tap("play");
        Host.Run(3.6f);
        // GameStart is sent once the countdown has finished and play begins.
        Assert.Contains("GameStart", AnalyticsEvent.sent);
    }
}
