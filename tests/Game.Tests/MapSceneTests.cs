/*
 * Checks the map scene end to end. Each test first commits a profile into its player's save folder
 * with Prepare, which reads it through Load and writes it back. The test then either runs the
 * player program in a child process with PlayerRun.Run and reads the printed screens through
 * Screens, or runs the same commands in this process through InProcess to look at engine objects.
 * Commands are semicolon-separated strings built on MAP or READY. Load and Prepare work on the
 * UserProfilePersistence and PlayerItemContainer singletons, so a second Prepare in a test builds
 * on whatever the save folder holds by then, including what an earlier child run saved.
 */
using System;
using System.Linq;
using com.branevia.platform;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.player.city;
using com.branevia.retroracers.model.item.player.race;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The map scene from the player's start (title, start button, map): what it does, and the progress, popup and navigation rules it rests on.</summary>
    public class MapSceneTests
    {
        // Title, then the start button; the map is up.
        internal const string MAP = "seconds 2;call TitleScreenFunctions.LoadMapDelayed 0;frames 3";

        // A fresh profile's map once its cup reveal and tutorial popup are acknowledged with Return.
        internal const string READY = MAP + ";seconds 4;press enter;seconds 1;press enter;seconds 1";

        /// <summary>
        /// Commits a profile as the game would leave it: the given races won first with every coin and
        /// half the fuel, validated; the cup reveal and first tutorial popup seen, the others too unless p_newPopups.
        /// </summary>
        internal static void Prepare(PlayerRun p_player, bool p_newPopups, params string[] p_wins)
        {
            // The wins are laid over the profile already in the folder: an empty folder gives a
            // fresh profile, and a later Prepare in the same test starts from the previous commit.
            UserProfilePersistence persistence = Load(p_player);
            foreach (string id in p_wins)
            {
                // Validation runs before each win is written, so every race is read from a profile
                // already validated with the wins before it.
                PlayerItemValidator.Validate(false);
                Race race = GameItemContainer.Instance.GetGameItem<Race>(id);
                // The game race and the player's race are both looked up by the same id string.
                PlayerRace won = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(id);
                won.BestPosition = 1;
                // 80.5 seconds, which the race card test expects to see as 01'20''50.
                won.BestTime = 80.5;
                // The first-place token count comes from the validator, not a literal. The finish
                // test in RaceTests checks the same rule as 10 - (position - 1) * 2, which gives
                // 10 for first.
                won.TokensCollected = PlayerItemValidator.GetTokensCollected(id, 1);
                // Every coin of the race, so the coin part of the score is full.
                won.CoinsCollected = race.NumberOfCoins;
                // The race tests derive remaining fuel as the tank level times 10 rounded up, so 5
                // is half. With 10 tokens and 5 fuel, the map shows Tokens: 25 for
                // san_francisco_01 alone (the options reset test), so the race's coins count 10;
                // the card shows that 25 as Score: 25/20.
                won.FuelRemaining = 5;
                // Given the same token and coin counts just set on the race.
                PlayerItemValidator.ValidateProScore(race, won.TokensCollected, won.CoinsCollected);
            }
            // The loop validates only before each write, so this last pass takes in the final win.
            PlayerItemValidator.Validate(false);
            // Without this, a fresh-looking profile plays the cup reveal first (ANewCupIsRevealed…
            // runs with no Prepare and sees it).
            persistence.UserProfile.HasSeenUnlockAnimation = true;
            // With p_newPopups the stored step stops at FinishedTutorialRace, so later tutorial
            // popups, such as "Finish a bonus race first to win a new car.", still queue on the
            // map.
            persistence.SetSeenTutorialStep(p_newPopups ? TutorialSteps.FinishedTutorialRace : (TutorialSteps)31);
            // Each city gets the inverse of p_newPopups, so with new popups wanted the bonus-city
            // popups show again.
            PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerCity>().ForEach(c => c.IsBonusAndSeenPopup = !p_newPopups);
            // Writes to the folder Load pointed persistentDataPath at, the same SaveDir the child
            // process gets as GAME_SAVE_DIR.
            persistence.CommitProfile();
        }

        /// <summary>The profile stored in the player's save folder, as a fresh start loads it.</summary>
        private static UserProfilePersistence Load(PlayerRun p_player)
        {
            // Nobody signed in to Google Play here: the stored local profile is read at once.
            Social.Active = null;
            // Cleared right after Social.Active is emptied, so the load below starts with no
            // sign-in in progress.
            SocialManager.Cleanup();
            // The path must be set before the prefs reload and the profile load; set after, both
            // would read whichever folder the previous test used.
            Application.persistentDataPath = p_player.SaveDir;
            // Prefs are reread from the new folder so values from another run's folder do not
            // carry over.
            PlayerPrefs.Reload();
            UserProfilePersistence.Instance.Load();
            // Rebuilds the player items from the profile just loaded; Prepare's
            // GetPlayerItemByTypeId lookups depend on it.
            PlayerItemContainer.Instance.UpdateContainer();
            // The shared singleton, not a copy: changes by the caller go into what the next
            // CommitProfile writes.
            return UserProfilePersistence.Instance;
        }

        /// <summary>Runs the player's commands in this process (the profile as stored), then checks the scene; the engine is reset after.</summary>
        internal static void InProcess(PlayerRun p_player, string p_commands, Action p_check)
        {
            // The stored profile is loaded before the engine is reset and the title opens, so the
            // scene starts on the profile exactly as saved.
            Load(p_player);
            // Drops whatever scene and objects an earlier in-process run left behind.
            Runtime.Reset();
            // A reset engine loads its assets anew: the weather mapping another scene cached goes with them.
            RaceConditionsMapping.CleanUp();
            // Scenes are registered after the reset so LoadScene("title") can find them; the
            // carousel part of ARefreshedCup… likewise registers its scene only after a reset.
            SceneTable.Register();
            try
            {
                // Without this the title would start its own sign-in and profile load, which could
                // finish frames later and replace the profile loaded above.
                PlayerRun.SkipStartup();
                Runtime.LoadScene("title");
                // Split on ';' just as PlayerRun.Run turns each ';' into a typed line, so one
                // command string means the same in both modes.
                foreach (string command in p_commands.Split(';'))
                {
                    Program.Execute(command);
                }
                // The check runs while the last scene is still loaded, inside the try.
                p_check();
            }
            finally
            {
                // Runs even when a command or the check throws, so the next test never finds this
                // run's scene loaded.
                Runtime.Reset();
            }
        }

        private static string[] Screens(string p_output)
        {
            // Each print starts with "[scene ". The first piece is the output before any print and
            // is skipped, so each element begins with the scene name and "]"; for example
            // "title]…" in the reset test.
            return p_output.Split("[scene ").Skip(1).ToArray();
        }

        [Fact]
        public void TheMapOpensOnTheLastPlayedCupWithItsTitleCompletionAndValidatedTokenTotal()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player, false, "tutorial_01", "san_francisco_01");
                // Set after Prepare's commit, so it needs a commit of its own before the child
                // process reads the folder.
                UserProfilePersistence.Instance.SetLastPlayedCup("02_greece");
                UserProfilePersistence.Instance.CommitProfile();

                string screen = Screens(player.Run(MAP + ";seconds 1;screen"))[0];
                // The cup title and completion follow the last played cup, while the token total
                // counts both wins whatever cup is shown. Carriage returns are removed so the
                // expected text can use "\n" alone.
                Assert.Contains("CupTitle: Greece Cup\nCupCompletion: 0% complete\nTokens: 40", screen.Replace("\r", ""));
            }
        }

        [Fact]
        public void ANewCupIsRevealedByItsPopupOnceTheTransitionClipFiresItsEvent()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // No Prepare: a fresh profile, so the reveal has not been seen.
                string output = player.Run(MAP + ";seconds 1;screen;seconds 1.5;screen");
                string[] screens = Screens(output);
                // The clip's sound must be printed before the first map screen.
                Assert.True(output.IndexOf("sfx_ui_newcupinmap") < output.IndexOf("[scene map]"), output);
                // At one second the popup is not up yet; it appears only in the print 1.5 seconds
                // later.
                Assert.DoesNotContain("New cup unlocked!", screens[0]);
                Assert.DoesNotContain("Completion: 0/2", screens[0]);
                Assert.Contains("Title: New cup unlocked!", screens[1]);
                Assert.Contains("Description: California is open!", screens[1]);
                Assert.Contains("Completion: 0/2", screens[1]);
            }
        }

        [Fact]
        public void BonusAndTutorialPopupsShowInPriorityOrderAndTheirFlagsAreKept()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Popups left unseen: the bonus flags are false and the tutorial step stops at
                // FinishedTutorialRace, so three popups queue after the win.
                Prepare(player, true, "san_francisco_01");
                // Each Return answers one popup. The closing o, Escape, o opens the options,
                // closes them and opens them again, the same steps the options tests use to get
                // the profile written, so the seen flags reach the save.
                string[] screens = Screens(player.Run(MAP + ";seconds 3;screen;press enter;seconds 1;screen;press enter;seconds 1;screen;press enter;seconds 1;screen;press o;frames 3;press esc;frames 3;press o"));
                Assert.Contains("Description: Death Valley bonus race unlocked!", screens[0]);
                Assert.Contains("Description: You unlocked a bonus city!", screens[1]);
                Assert.Contains("Description: Finish a bonus race first to win a new car.", screens[2]);
                Assert.DoesNotContain("Description:", screens[3]);

                // A new process on the same folder shows no popup, so the flags were kept.
                Assert.DoesNotContain("Description", Screens(player.Run(MAP + ";seconds 3;screen"))[0]);
            }
        }

        [Fact]
        public void BrowsingReachesALockedCupsPopupWithItsTokenCostAndComesBack()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // READY has acknowledged both startup popups, so the first right moves the map
                // instead of answering a popup.
                string[] screens = Screens(player.Run(READY + ";press right;seconds 1.5;screen;press left;seconds 1.5;screen;press right;seconds 1.5;screen"));
                Assert.Contains("TokenCost: 40", screens[0]);
                // On the locked cup the popup takes the place of the cup title.
                Assert.DoesNotContain("CupTitle", screens[0]);
                Assert.Contains("CupTitle: California Cup", screens[1]);
                Assert.DoesNotContain("TokenCost: 40", screens[1]);
                Assert.Contains("TokenCost: 40", screens[2]);
            }
        }

        [Fact]
        public void OpeningACityShowsItsRaceAndCupNames()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Return on the map opens the city the map starts on, which for a fresh profile is
                // San Francisco in the California cup.
                string screen = Screens(player.Run(READY + ";press enter;frames 3;screen"))[0];
                Assert.Contains("RaceName: San Francisco 1", screen);
                Assert.Contains("CupName: California", screen);
            }
        }

        [Fact]
        public void RaceCardsShowTheirDetailsBestResultsLockAndContract()
        {
            using (PlayerRun player = new PlayerRun())
            {
                string fresh = Screens(player.Run(READY + ";press enter;frames 3;screen"))[0];
                // A race never run shows a zero score, a dash for position and a placeholder time.
                Assert.Contains("Laps: 2\nDistance: 5.6\nScore: 0/20\nPosition: -\nTime: --'--''--", fresh.Replace("\r", ""));
                // The fresh card row includes a locked race with its unlock rule.
                Assert.Contains("UnlockCondition: Finish the previous race in the top 5 to unlock", fresh);

                // Reads what the child run just saved and adds the win on top.
                Prepare(player, false, "san_francisco_01");
                // After the first city, Escape returns to the map and down then right reach
                // another city, whose first card is the contract race.
                string[] screens = Screens(player.Run(MAP + ";seconds 1;press enter;frames 3;screen;press esc;frames 4;press down;frames 4;press right;frames 4;press enter;frames 3;screen"));
                // Score 25 over a maximum of 20 (10 tokens, 10 coins, 5 fuel), first place with
                // its suffix, and Prepare's 80.5 s as 01'20''50.
                Assert.Contains("Score: 25/20\nPosition: 1\nPositionSuffix: ST\nTime: 01'20''50", screens[0].Replace("\r", ""));
                // The next race's card: not yet run, zero score.
                Assert.Contains("Distance: 6.2\nScore: 0/20", screens[0].Replace("\r", ""));
                // With the first race won, no card in this city shows an unlock rule.
                Assert.DoesNotContain("UnlockCondition", screens[0]);
                Assert.Contains("Title: Contract Race\nDescription: Finish first to win a new car.\nLaps: 1\nDistance: 4.8", screens[1].Replace("\r", ""));
            }
        }

        [Fact]
        public void ChoosingACarShowsItsStatsPlaysItsStingAndIsKeptAsTheLastChosen()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Two wins, so a second car can be chosen with the right arrow.
                Prepare(player, false, "san_francisco_01", "san_francisco_02");
                string output = player.Run(MAP + ";seconds 1;press enter;frames 4;press enter;frames 3;screen;press right;frames 4;screen;press esc;frames 4;press enter;frames 3;screen");
                string[] screens = Screens(output);
                Assert.Contains("CarName: cruiser\nTopSpeed: 164 mph\nAcceleration: 2.2\nHandling: 12.0\nTank: 100.0", screens[0].Replace("\r", ""));
                Assert.Contains("CarName: fury\nTopSpeed: 171 mph", screens[1].Replace("\r", ""));
                Assert.Contains("Playing sfx_ui_race_totalscoreshine_fury", screens[0]);
                // After moving to the next car, one audio source prints as blank.
                Assert.Matches("AudioSource_\\d+: \\(blank\\)", screens[1]);
                // Backing out and reopening the car screen starts on fury, the car chosen last.
                Assert.Contains("CarName: fury", screens[2]);
            }
        }

        [Fact]
        public void TheRaceButtonLoadsTheGameSceneWithTheChosenRaceAndCar()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // No wins, popups seen: the three Returns open the city, the first race and the
                // first car.
                Prepare(player, false);
                InProcess(player, MAP + ";seconds 1;press enter;frames 4;press enter;frames 4;press enter;frames 4", () =>
                {
                    // The loaded scene is named after the race id.
                    Assert.Equal("san_francisco_01", Runtime.LoadedScene);
                    Assert.Equal("san_francisco_01", StaticData.Race.ItemId);
                    Assert.Equal("cruiser", StaticData.CarId);
                    Assert.Equal("cruiser", UserProfilePersistence.Instance.GetLastChosenCar());
                });
            }
        }

        [Fact]
        public void TheOptionsResetRowCommitsAFreshProfileAndReturnsToTheTitleThenTheMap()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player, false, "san_francisco_01");
                // The reset row is the options' last: the first down selects the first row, then the shown rows below it.
                string[] screens = Screens(player.Run(MAP + ";seconds 1;screen;press o;frames 4" + string.Concat(Enumerable.Repeat(";press down;frames 4", 8))
                    + ";press enter;seconds 2;screen;press enter;seconds 3;screen"));
                // Before the reset: 25 tokens from the san_francisco_01 win.
                Assert.Contains("Tokens: 25", screens[0]);
                // After the reset row, the next print is the title scene.
                Assert.StartsWith("title]", screens[1]);
                // Return on the title opens the map on a profile with no tokens.
                Assert.Contains("Tokens: 0", screens[2]);
                // Read back from the folder: no race keeps a best position, so the fresh profile
                // was committed, not only shown.
                Assert.Equal(0, Load(player).UserProfile.Races.Count(r => r.BestPosition > 0));
            }
        }

        [Fact]
        public void OptionsChangesLandInTheProfileWhenTheOptionsOpenAgainAndTheNextStartShowsThem()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Closing and reopening the options is what gets the changes into the saved
                // profile; without it the asserts below would read the old values.
                const string REOPEN = ";press esc;frames 4;press o;frames 4";
                // Down to the music row and left turns it off. Two more downs reach speech, left
                // turns that off, and effects, left untouched, stays on.
                player.Run(READY + ";press o;frames 4;press down;frames 4;press left;frames 4;press down;frames 4;press down;frames 4;press left;frames 4" + REOPEN);
                UserProfile profile = Load(player).UserProfile;
                Assert.False(profile.MusicOn);
                Assert.True(profile.SFXOn);
                Assert.False(profile.SpeechOn);

                // After a restart the first visit shows music off, so right turns it on.
                player.Run(MAP + ";seconds 1;press o;frames 4;press down;frames 4;press right;frames 4" + REOPEN);
                // The child process started with music off, read from the save, so right turned it
                // back on.
                Assert.True(Load(player).UserProfile.MusicOn);
            }
        }

        [Fact]
        public void ALanguagePickedInTheListIsKeptAndBackReloadsTheTitleInIt()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Six downs reach the language row, Return opens the list, two rights pick the
                // language, and Escape reloads the title in it.
                string output = player.Run(READY + ";press o;frames 4" + string.Concat(Enumerable.Repeat(";press down;frames 4", 6)) + ";press enter;frames 4;press right;frames 4;press right;frames 4;press esc;seconds 2;screen");
                Assert.Contains("Scene loaded: title", output);
                Assert.Contains("Label: Touchez pour commencer", output);
                // A new process with no language argument still shows the picked language, so the
                // choice was saved.
                Assert.Contains("Label: Touchez pour commencer", player.Run("seconds 2;screen"));
            }
        }

        [Fact]
        public void AControlSchemePickedInTheListIsSaved()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Four downs reach the controls row and one right picks Classic2. Two Escapes and
                // an o leave and reopen the options so the choice is written.
                player.Run(READY + ";press o;frames 4" + string.Concat(Enumerable.Repeat(";press down;frames 4", 4)) + ";press enter;frames 4;press right;frames 4;press esc;frames 4;press esc;frames 4;press o;frames 4");
                Assert.Equal(EInputType.Classic2, Load(player).UserProfile.InputType);
            }
        }

        [Fact]
        public void TheSpeedUnitChangesTheCarStatsAndIsSaved()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // The km/h change is made by calling the view's handler directly. Escape and o
                // reopen the options to save it, then Escape and two Returns open the city and the
                // car screen.
                string output = player.Run(READY + ";press o;frames 4;call UnitSelectionView.OnKilometersPerHourChange true;press esc;frames 4;press o;frames 4;press esc;frames 4;press enter;frames 4;press enter;frames 3;screen");
                // The cruiser's 164 mph (see the car test) times about 1.609 is about 263.9, shown
                // as 264.
                Assert.Contains("TopSpeed: 264 km/h", Screens(output)[0]);
                Assert.Equal(SpeedConverterUtils.SpeedUnity.KilometersPerHour, Load(player).UserProfile.FavoriteSpeedUnity);
            }
        }

        [Fact]
        public void AConnectedGamepadsPromptAsksThenShowsItsConnectedPopupAndYesPicksTheController()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // "gamepad" connects a gamepad. Return answers yes to the prompt, the connected
                // popup follows, and a second Return closes it; the final o gets the profile
                // written.
                string[] screens = Screens(player.Run(READY + ";gamepad;seconds 1;screen;press enter;seconds 3;screen;press enter;seconds 1;screen;press o;frames 4"));
                Assert.Contains("Title: Gamepad detected\nDescription: Use the gamepad to play?", screens[0].Replace("\r", ""));
                Assert.Contains("Description: Gamepad connected.", screens[1]);
                Assert.DoesNotContain("Description:", screens[2]);
                // Yes on the prompt switched the input scheme to the controller.
                Assert.Equal(EInputType.Controller, Load(player).UserProfile.InputType);
            }
        }

        [Fact]
        public void CupAndCityCompletionWeighGoldProScoresAndCars()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player, false, "san_francisco_01");
                // One gold win with every coin: the cup is 30% complete and the city shows 1 of
                // its 2 races.
                string one = Screens(player.Run(MAP + ";seconds 1;screen"))[0];
                Assert.Contains("CupCompletion: 30% complete", one);
                Assert.Contains("Completion: 1/2", one);

                // Builds on the saved first win and adds the second: 65% and 2/2.
                Prepare(player, false, "san_francisco_01", "san_francisco_02");
                string two = Screens(player.Run(MAP + ";seconds 1;screen"))[0];
                Assert.Contains("CupCompletion: 65% complete", two);
                Assert.Contains("Completion: 2/2", two);
            }
        }

        [Fact]
        public void TheTokenTotalFollowsValidationAndCardsShowTheirRaceConditions()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player, false, "san_francisco_01");
                InProcess(player, MAP + ";seconds 1;press enter;frames 4", () =>
                {
                    // Changed in memory only: the city's second race, not won by Prepare, gets 3
                    // fuel.
                    PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>("san_francisco_02").FuelRemaining = 3;
                    // Recomputes the total from every race: 25 from the win plus the 3 fuel gives
                    // 28.
                    PlayerItemValidator.Validate(true);
                    // Program.Screen prints the current scene in this process, as the screen
                    // command does in the child.
                    Assert.Contains("Tokens: 28", Program.Screen());
                    Transform cards = GameObject.Find("RaceSelection/Tracks2").transform;
                    // The first card shows day and cloudy, the second night and rain; each card's
                    // Day, Night, Cloudy and Rain children are looked up by path.
                    Assert.Equal(new[] { true, false, true, false }, new[] { "Day", "Night", "Cloudy", "Rain" }.Select(n => cards.Find("Card1/" + n).gameObject.activeSelf));
                    Assert.Equal(new[] { false, true, false, true }, new[] { "Day", "Night", "Cloudy", "Rain" }.Select(n => cards.Find("Card2/" + n).gameObject.activeSelf));
                });
            }
        }

        [Fact]
        public void ARefreshedCupShowsOneHighlightACityAndTheCarouselSnapsBackFromADragWithNoFirstSnap()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player, false, "san_francisco_01");
                InProcess(player, MAP + ";seconds 1", () =>
                {
                    // Marks the second race as won in memory only; RefreshCup redraws the cup from
                    // the changed items.
                    PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>("san_francisco_02").BestPosition = 1;
                    UnityEngine.Object.FindObjectOfType<WorldMapView>().RefreshCup();
                    foreach (CityHighlightsHelper city in UnityEngine.Object.FindObjectsOfType<CityHighlightsHelper>())
                    {
                        // A city may show no highlight, but never two at once; the city name is
                        // the failure message.
                        Assert.True(new[] { city.NeutralGO, city.BonusGO, city.PassedGO, city.GoldGO }.Count(h => h.activeSelf) <= 1, city.name);
                    }
                });
            }
            // Outside the player's run: a bare scene is registered after a reset so no map objects
            // take part.
            Runtime.Reset();
            // One content RectTransform, a ScrollRect over it, and a snap component with the first
            // snap turned off and two targets at x 0 and x -500.
            Runtime.RegisterScene("carousel", () => SceneTable.Build(new[] { "Carousel/Content: RectTransform", "Carousel: ScrollRect{\"m_Content\":\"Carousel/Content\"} ScrollRectSnap{\"m_forceFirstSnap\":false,"
                + "\"m_snapTargets\":[{\"Name\":\"a\",\"Position\":{\"x\":0,\"y\":0}},{\"Name\":\"b\",\"Position\":{\"x\":-500,\"y\":0}}]}" }));
            Runtime.LoadScene("carousel");
            ScrollRectSnap snap = UnityEngine.Object.FindObjectOfType<ScrollRectSnap>();
            // Stays null unless a snap fires, so the final assert also fails when no snap happens.
            string entered = null;
            snap.OnSnapEnter.AddListener(t => entered = t.Name);
            // A drag is begun and ended around a direct move of the content, with no pointer data.
            snap.OnBeginDrag(null);
            ((RectTransform)GameObject.Find("Carousel/Content").transform).anchoredPosition = new Vector2(-40, 0);
            snap.OnEndDrag(null);
            Program.Execute("seconds 1");
            // The reset comes before the assert so the carousel scene is gone even when it fails.
            Runtime.Reset();
            Assert.Equal("a", entered);
        }

        [Fact]
        public void PopupsQueueByPriorityAndReturnAndEscapeAnswerOnlyTheButtonsShown()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Fresh profile with a gamepad: the cup reveal comes first, then the gamepad
                // question, and Escape answers it with no.
                string[] screens = Screens(player.Run(MAP + ";gamepad;seconds 3;screen;press enter;seconds 1;screen;press esc;seconds 1;screen;press enter;seconds 3;screen"));
                Assert.Contains("Title: New cup unlocked!", screens[0]);
                Assert.Contains("Description: Use the gamepad to play?", screens[1]);
                // With the gamepad question answered, the tutorial-complete popup is next in the
                // queue.
                Assert.Contains("Title: Tutorial complete", screens[2]);
                // Return closes that last popup; nothing is left queued.
                Assert.DoesNotContain("Description", screens[3]);
            }
        }

        [Fact]
        public void MovingAlongTheRaceCardsSelectsTheOpenRacesOnly()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Fresh profile: two rights stay on the first race, since the others are locked.
                Assert.Contains("RaceName: San Francisco 1", Screens(player.Run(READY + ";press enter;frames 4;press right;frames 4;press right;frames 4;screen"))[0]);

                Prepare(player, false, "san_francisco_01");
                // Once the first race is won, the same presses reach the second.
                Assert.Contains("RaceName: San Francisco 2", Screens(player.Run(MAP + ";seconds 1;press enter;frames 4;press right;frames 4;press right;frames 4;screen"))[0]);
            }
        }
    }
}
