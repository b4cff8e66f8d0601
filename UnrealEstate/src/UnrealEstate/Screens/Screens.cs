/*
 * Five popup screens layered over the main game: the last rules page, the troll bridge steal
 * animation, the multiplayer lobby log, the end-of-game results and the AI takeover notice. Rule5
 * and TrollBridgeScreen set InputBlocked on every screen listed when they are built, and clear it
 * again as they close. TrollBridgeScreen and Lobby build their content across Update calls,
 * reading state that MainGame keeps. EndGame ranks the players and updates win and score totals in
 * Game.Configs. It then either sends the player back to the main menu or counts a rematch vote,
 * which in multiplayer is also sent to the other players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using JallaNo.JaldeBex;
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;

using UnrealEstate.Screens;

using JaldeBex.Rendering;
using TexturePackerLoader;
using UnrealEstate.StateHandling;
using UnrealEstate_Android.Networking.Messages;
using JallaNo.Spoke.MasterObjects;
using static JallaNo.JaldeBex.GUI.ScreenUpdate;

namespace UnrealEstate.Screens
{
    /// <summary>
    /// Last page of the rules. The back button is only offered when newPlayer is false, and the
    /// flag is passed back to Rule4 so that the whole chain of pages keeps the same setting.
    /// </summary>
    class Rule5 : Screen
    {
        UnrealEstateGame Game { get; set; }
        bool newPlayer { get; set; }

        /// <summary>
        /// Sets InputBlocked on every screen that Game.Screens lists at construction time, so the
        /// screens underneath ignore input until Ok_Interact clears it.
        /// </summary>
        public Rule5(string name, UnrealEstateGame game, bool newPlayer)
            : base(name)
        {
            base.OverrideFocus = true;
            this.Game = game;
            this.newPlayer = newPlayer;

            foreach (Screen screen in Game.Screens.GetScreenList())
            {
                screen.InputBlocked = true;
            }
        }

        public override void NavigationSetup()
        {
            // The rules art is drawn at the centre of the viewport at 1.5 times the resolution
            // multipliers.
            LayeredEntityList.Add(new JaldeBex.Rendering.Entity(Guid.NewGuid(), "RulesPage5", ImageType.SpriteFrame,
               new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f,
               new Vector2(1.5f * Game.WidthMultiplier, 1.5f * Game.HeightMultiplier), SpriteEffects.None, Color.White, true));

            if (!newPlayer)
            {
                // The back button sits 600 scaled units left of centre and uses the same sprite
                // for its normal and selected states.
                AddElement<Button>(new Button("RulesButton",
                  new Vector2(UnrealEstateGame.ViewportWidth / 2 - (600 * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight / 2),
                   Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton"),
                   Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton"),
                   this, new Vector2(1, 1), Game.WidthMultiplier, Game.HeightMultiplier)
                ).Interact += new EventHandler(Left_Interact);
            }

            AddElement<Button>(new Button("OK",
          new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2 + (300 * Game.HeightMultiplier)),
           Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK"),
           Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK_Selected"),
           this, new Vector2(1), Game.WidthMultiplier, Game.HeightMultiplier)
        ).Interact += new EventHandler(Ok_Interact);

        }

        /// <summary>
        /// The screen removes itself by the fixed name "RulesPage5", so it must have been added
        /// under that name. It then unblocks every screen that is still listed. The unblocking
        /// happens only here: leaving by the back button hands the blocked state on to Rule4.
        /// </summary>
        void Ok_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("RulesPage5");
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
            foreach (Screen screen in Game.Screens.GetScreenList())
            {
                screen.InputBlocked = false;
            }
        }

        /// <summary>
        /// Swaps this page for page 4 under the name "RulesPage4". Input is not unblocked here,
        /// because Rule4 replaces this page as the screen shown on top.
        /// </summary>
        void Left_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("RulesPage5");
            Game.Screens.AddScreen(new Rule4("RulesPage4", this.Game, newPlayer), false);
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }
    }

    /// <summary>
    /// Plays a short timed sequence showing points moving from the last player who scored to the
    /// player who interrupted. reverseIterator counts down from 5, and each value adds one visual.
    /// </summary>
    class TrollBridgeScreen : Screen
    {
        UnrealEstateGame Game { get; set; }
        /// <summary>
        /// Step counter: 5 to 1 are animation steps, 0 is the final sound step, and -1 means the
        /// screen should close on the next Update.
        /// </summary>
        int reverseIterator { get; set; }
        /// <summary>
        /// Time of the last step. A step fires only once more than 500 ms have passed since this
        /// value.
        /// </summary>
        DateTime timer { get; set; }
        int ScoreStolen { get; set; }
        string FromPlayerName { get; set; }

        /// <summary>
        /// The name for the "from" label is looked up by matching LastPlayerScored against the
        /// player IDs. If no ID matches, FromPlayerName stays null and the label shows only " - "
        /// followed by the amount.
        /// </summary>
        public TrollBridgeScreen(string name, UnrealEstateGame game, int scoreStolen)
            : base(name)
        {
            Game = game;
            reverseIterator = 5;
            timer = DateTime.Now;
            ScoreStolen = scoreStolen;
            foreach (var player in ((MainGame)Game.GameScreen).Players)
            {
                if (player.ID == ((MainGame)Game.GameScreen).GameStateProcessor.LastPlayerScored)
                {
                    FromPlayerName = player.Name;
                    break;
                }
            }
            foreach (Screen screen in Game.Screens.GetScreenList())
            {
                screen.InputBlocked = true;
            }
        }

        public override void NavigationSetup()
        {
        }

        /// <summary>
        /// Timeline from construction: the steps fire at about 0.5, 1.0, 1.5 and 2.0 s (image,
        /// background, from label, to label). At 2.5 s nothing is added and the counter goes from 1
        /// to 0. At 3.0 s the crowd sound may play and the counter becomes -1, and the next Update
        /// closes the screen.
        /// </summary>
        public override void Update(GameTime time, ScreenUpdate.InputStates inputs, List<GestureSample> gestures, bool doGestures)
        {
            // The close branch runs on the first Update after the counter reaches -1, without
            // waiting on the timer. It clears InterruptingPlayer, so that player must still be set
            // when step 2 builds its label.
            if (reverseIterator == -1)
            {
                Game.Screens.RemoveScreen("TrollBridgeScreen");
                ((MainGame)Game.GameScreen).GameStateProcessor.InterruptingPlayer = null;
                foreach (Screen screen in Game.Screens.GetScreenList())
                {
                    screen.InputBlocked = false;
                }
            }
            else if (timer.AddMilliseconds(500) < DateTime.Now)
            {
                // The timer is reset to now rather than advanced by 500 ms, so a late frame pushes
                // every later step back.
                timer = DateTime.Now;
                if (reverseIterator > 0)
                {
                    switch (reverseIterator)
                    {
                        // The steps run in descending order, so the labels (steps 3 and 2) are
                        // added after the image and background (steps 5 and 4). The "to" label
                        // sits 25 units below the centre and the "from" label 25 units above it.
                        case 2:
                            AddElement<TextLabel>(new TextLabel("ScoreTo", ((MainGame)Game.GameScreen).GameStateProcessor.InterruptingPlayer.Name + " + " + ScoreStolen, "Debug",
                                     new Microsoft.Xna.Framework.Point((int)((UnrealEstateGame.ViewportWidth / 2) - (110 * Game.WidthMultiplier)), (UnrealEstateGame.ViewportHeight / 2) + 25), Color.White, this, new Vector2(0.75f), Game.WidthMultiplier, Game.HeightMultiplier));
                            break;
                        case 3:
                            AddElement<TextLabel>(new TextLabel("ScoreFrom", FromPlayerName + " - " + ScoreStolen, "Debug",
                                     new Microsoft.Xna.Framework.Point((int)((UnrealEstateGame.ViewportWidth / 2) - (110 * Game.WidthMultiplier)), (UnrealEstateGame.ViewportHeight / 2) - 25), Color.White, this, new Vector2(0.75f), Game.WidthMultiplier, Game.HeightMultiplier));
                            break;
                        case 4:
                            LayeredEntityList.Add(new JaldeBex.Rendering.Entity(System.Guid.NewGuid(), "PopupBackground3", ImageType.Texture2D, new Vector2((UnrealEstateGame.ViewportWidth / 2) - (150 * Game.WidthMultiplier),
                                (UnrealEstateGame.ViewportHeight / 2) - (35 * Game.HeightMultiplier)), 0f, -1.0f,
                               new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, Color.White, true));
                            break;
                        case 5:
                            LayeredEntityList.Add(new JaldeBex.Rendering.Entity(System.Guid.NewGuid(), "TrollBridgeLarge", ImageType.SpriteFrame, 
                                new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2),0f,
                                0f, new Vector2(.75f * Game.WidthMultiplier,.75f * Game.HeightMultiplier), SpriteEffects.None, Color.White, true));
                            break;
                    }
                    // The boom sound plays on steps 5, 4, 3 and 2 only. Step 1 is a silent pause.
                    if (Game.PlaySounds && reverseIterator > 1)
                    {
                        Game.Renderer.ReturnCache().Sound("BuildBoom").Play(1f, 0f, 0f);
                    }
                    reverseIterator--;
                }
                else
                {
                    // The crowd sound needs more than 10 points stolen; for example, 10 gives no
                    // cheer and 11 does.
                    if (Game.PlaySounds && ScoreStolen > 10)
                    {
                        Game.Renderer.ReturnCache().Sound("Crowd").Play();
                    }
                    reverseIterator = -1;
                }
            }
            // Whether gestures are handled depends on the Android or iOS build flags, not on the
            // doGestures argument. Every screen in this file does the same.
            base.Update(time, inputs, gestures, Game.AndroidBuild || Game.IosBuild);
        }
    }

    /// <summary>
    /// Shows the lines of MultiplayerLobbyText as a growing list of labels on a popup background.
    /// </summary>
    class Lobby : Screen
    {
        UnrealEstateGame Game { get; set; }
        /// <summary>
        /// The number of lobby lines that already have a label. It only increases, so entries
        /// removed from the source list leave their labels in place.
        /// </summary>
        int totalStringsRendered { get; set; }

        public Lobby(string name, UnrealEstateGame game)
            : base(name)
        {
            Game = game;

            LayeredEntityList.Add(new JaldeBex.Rendering.Entity(System.Guid.NewGuid(), "PopupBackground1", ImageType.Texture2D, new Vector2(500 * game.WidthMultiplier, 150 * game.HeightMultiplier), 0f, 100f,
              new Vector2(1f * game.WidthMultiplier, 1f * game.HeightMultiplier), SpriteEffects.None, Color.White, true));

        }

        public override void Update(GameTime time, ScreenUpdate.InputStates inputs, List<GestureSample> currentGestures, bool doGestures)
        {
            if (totalStringsRendered < ((MainGame)Game.GameScreen).MultiplayerLobbyText.Count)
            {
                for (int i = totalStringsRendered; i < ((MainGame)Game.GameScreen).MultiplayerLobbyText.Count; i++)
                {
                    AddElement<TextLabel>(new TextLabel("Line" + totalStringsRendered, ((MainGame)Game.GameScreen).MultiplayerLobbyText[totalStringsRendered], "Debug",
                        new Microsoft.Xna.Framework.Point((int)(525 * Game.WidthMultiplier), (int)((175 + 15 * totalStringsRendered) * Game.HeightMultiplier)),
                        Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                    totalStringsRendered++;

                }
            }
            base.Update(time, inputs, currentGestures, Game.AndroidBuild || Game.IosBuild);
        }

        public override void NavigationSetup()
        {
        }
    }

    /// <summary>
    /// Results screen. Built once the game is over, it ranks the players, records local statistics
    /// and offers main menu and rematch buttons.
    /// </summary>
    class EndGame : Screen
    {
        UnrealEstateGame Game { get; set; }
        List<string> Names { get; set; }
        List<int> Scores { get; set; }
        TextLabel Rematch { get; set; }
        /// <summary>
        /// Set once the local player has voted for a rematch. Within NavigationSetup the name
        /// playagain refers to a local Button instead.
        /// </summary>
        bool playagain { get; set; }
        bool PlayAgainAvailable { get; set; }

        /// <summary>
        /// Runs every statistics update at construction, so building the screen a second time would
        /// count the game twice. Counters are kept as strings in Game.Configs, and a missing or
        /// empty value counts as 0 before Int32.Parse.
        /// </summary>
        public EndGame(string name, UnrealEstateGame game, bool playAgainAvailable)
            : base(name)
        {
            Game = game;
            this.Game.Save = true;

            OrderScores(Game);

            PlayAgainAvailable = playAgainAvailable;

            // The winner is found by comparing names, so a different player with the same name as
            // the local player also counts as a local win.
            if (Names[0] == ((MainGame)game.GameScreen).LocalPlayer.Name)
            {
                if (((MainGame)Game.GameScreen).Multiplayer)
                {
                    string winMp = Game.Configs.GetValue("WinsMp");
                    int winsMp = 0;
                    if (!String.IsNullOrEmpty(winMp))
                    {
                        winsMp = Int32.Parse(winMp);
                    }
                    winsMp++;
                    Game.Configs.Add("WinsMp", winsMp.ToString());
                }
                else
                {
                    // Easy and Hard have their own win counters. Every other AILevel value falls
                    // to the default case and increments "WinsSp". The position of default in the
                    // switch does not affect this.
                    switch (((MainGame)Game.GameScreen).AiLevel)
                    {
                        case AILevel.Easy:
                            string winSpEasy = Game.Configs.GetValue("WinsSpEasy");
                            int winsSpEasy = 0;
                            if (!String.IsNullOrEmpty(winSpEasy))
                            {
                                winsSpEasy = Int32.Parse(winSpEasy);
                            }
                            winsSpEasy++;
                            Game.Configs.Add("WinsSpEasy", winsSpEasy.ToString());
                            break;
                        default:
                            string winSp = Game.Configs.GetValue("WinsSp");
                            int winsSp = 0;
                            if (!String.IsNullOrEmpty(winSp))
                            {
                                winsSp = Int32.Parse(winSp);
                            }
                            winsSp++;
                            Game.Configs.Add("WinsSp", winsSp.ToString());
                            break;
                        case AILevel.Hard:
                            string winSpHard = Game.Configs.GetValue("WinsSpHard");
                            int winsSpHard = 0;
                            if (!String.IsNullOrEmpty(winSpHard))
                            {
                                winsSpHard = Int32.Parse(winSpHard);
                            }
                            winsSpHard++;
                            Game.Configs.Add("WinsSpHard", winsSpHard.ToString());
                            break;
                    }
                }
                if (Game.PlaySounds)
                {
                    Game.Renderer.ReturnCache().Sound("Winner").Play(.5f, 0f, 0f);
                }
            }
            else if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("Loser").Play();
            }
            // The high score is replaced only when strictly beaten. The accumulated total always
            // grows; for example, a stored "120" plus a score of 45 is saved as "165".
            var score = ((MainGame)game.GameScreen).LocalPlayer.Score;
            if (((MainGame)Game.GameScreen).Multiplayer)
            {
                string highScore = Game.Configs.GetValue("HighScoreMP");
                int highscore = 0;
                if (!String.IsNullOrEmpty(highScore))
                {
                    highscore = Int32.Parse(highScore);
                }
                if (score > highscore)
                {
                    Game.Configs.Add("HighScoreMP", score.ToString());
                }

                string scoreQuantity = Game.Configs.GetValue("AccumulatedScoreMP");
                int scoreQ = 0;
                if (!String.IsNullOrEmpty(scoreQuantity))
                {
                    scoreQ = Int32.Parse(scoreQuantity);
                }
                scoreQ = scoreQ + score;
                Game.Configs.Add("AccumulatedScoreMP", scoreQ.ToString());
            }
            else
            {
                string highScore = Game.Configs.GetValue("HighScoreSP");
                int highscore = 0;
                if (!String.IsNullOrEmpty(highScore))
                {
                    highscore = Int32.Parse(highScore);
                }
                if (score > highscore)
                {
                    Game.Configs.Add("HighScoreSP", score.ToString());
                }

                string scoreQuantity = Game.Configs.GetValue("AccumulatedScoreSP");
                int scoreQ = 0;
                if (!String.IsNullOrEmpty(scoreQuantity))
                {
                    scoreQ = Int32.Parse(scoreQuantity);
                }
                scoreQ = scoreQ + score;
                Game.Configs.Add("AccumulatedScoreSP", scoreQ.ToString());
            }

            playagain = false;
        }

        /// <summary>
        /// Insertion sort into parallel Names and Scores lists, highest score first. Because the
        /// comparison is strict, a tie places the later player after the earlier one. For example,
        /// scores 30, 50, 50 give [30], then [50, 30], then [50, 50, 30], so the first player with
        /// 50 is ranked as the winner.
        /// </summary>
        private void OrderScores(UnrealEstateGame game)
        {
            Names = new List<string>();
            Scores = new List<int>();
            foreach (var player in ((MainGame)game.GameScreen).Players)
            {
                if (Scores.Count == 0)
                {
                    Names.Add(player.Name);
                    Scores.Add(player.Score);
                }
                else
                {
                    Boolean added = false;
                    for (int i = 0; i < Scores.Count; i++)
                    {
                        if (player.Score > Scores[i])
                        {
                            Names.Insert(i, player.Name);
                            Scores.Insert(i, player.Score);
                            added = true;
                            break;
                        }
                    }
                    if (!added)
                    {
                        Names.Add(player.Name);
                        Scores.Add(player.Score);
                    }

                }
            }
        }

        /// <summary>
        /// MainMenu starts selected. Up and down links to PlayAgain exist only when a rematch is
        /// offered. The second-place label always reads Names[1], so at least two players are
        /// needed, and the third and fourth places depend on the player count.
        /// </summary>
        public override void NavigationSetup()
        {
            Button mainMenu = AddElement<Button>(new Button("MainMenu",
          new Vector2(1030 * Game.WidthMultiplier, 350 * Game.HeightMultiplier),
           Game.Renderer.ReturnCache().Texture<SpriteFrame>("MainMenu"),
           Game.Renderer.ReturnCache().Texture<SpriteFrame>("MainMenu_Selected"),
           this, new Vector2(1), Game.WidthMultiplier, Game.HeightMultiplier));
            mainMenu.State = ElementState.Selected;
            Button playagain = null;
            if (PlayAgainAvailable)
            {
                playagain = AddElement<Button>(new Button("PlayAgain",
            new Vector2(1030 * Game.WidthMultiplier, 450 * Game.HeightMultiplier),
             Game.Renderer.ReturnCache().Texture<SpriteFrame>("PlayAgain"),
             Game.Renderer.ReturnCache().Texture<SpriteFrame>("PlayAgain_Selected"),
             this, new Vector2(1), Game.WidthMultiplier, Game.HeightMultiplier));
            }

            mainMenu.Interact += new EventHandler(MainMenu_Interact);

            if (PlayAgainAvailable)
            {
                playagain.Interact += new EventHandler(Rematch_Interact);

                mainMenu.AddSibling("PlayAgain", Direction.Down);
                playagain.AddSibling("MainMenu", Direction.Up);
            }

            LayeredEntityList.Add(new JaldeBex.Rendering.Entity(System.Guid.NewGuid(), "PopupBackground1", ImageType.Texture2D, new Vector2(500 * Game.WidthMultiplier, 150 * Game.HeightMultiplier), 0f, 100f,
              new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, Color.White, true));

            AddElement<TextLabel>(new TextLabel("FirstPlace", "WINNER: " + Names[0] + " "
                + Scores[0], "Debug", new Microsoft.Xna.Framework.Point((int)(525 * Game.WidthMultiplier), (int)(175 * Game.HeightMultiplier)),
               Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));

            AddElement<TextLabel>(new TextLabel("SecondPlace", "Second: " + Names[1] + " "
                + Scores[1], "Debug", new Microsoft.Xna.Framework.Point((int)(525 * Game.WidthMultiplier), (int)(225 * Game.HeightMultiplier)),
               Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));

            if (((MainGame)Game.GameScreen).Players.Count > 2)
            {
                AddElement<TextLabel>(new TextLabel("ThirdPlace", "Third: " + Names[2] + " " + Scores[2], "Debug", new Microsoft.Xna.Framework.Point((int)(525 * Game.WidthMultiplier),
                    (int)(275 * Game.HeightMultiplier)), Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                if (((MainGame)Game.GameScreen).Players.Count > 3)
                {
                    AddElement<TextLabel>(new TextLabel("FouthPlace", "Fourth: " + Names[3] + " " + Scores[3], "Debug", new Microsoft.Xna.Framework.Point((int)(525 * Game.WidthMultiplier), (int)(325 * Game.HeightMultiplier)),
                Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                }
            }

            // Rematch is created under the same condition that Update checks, so NavigationSetup
            // must run before Update touches its text.
            if (PlayAgainAvailable && ((MainGame)Game.GameScreen).Multiplayer)
            {
                Rematch = AddElement<TextLabel>(new TextLabel("PlayAgain", ((MainGame)Game.GameScreen).PlayAgainCounter + " Players want to play again: ", "Debug", new Microsoft.Xna.Framework.Point((int)(525 * Game.WidthMultiplier), (int)(400 * Game.HeightMultiplier)),
                   Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));
            }
        }

        /// <summary>
        /// Guarded by the playagain flag, so each local player counts and sends one vote. In
        /// multiplayer the vote is sent to the others and the game state moves to waiting for
        /// acknowledgements. The counter is incremented in every mode.
        /// </summary>
        void Rematch_Interact(object sender, EventArgs e)
        {
            if (!playagain)
            {
                if (((MainGame)Game.GameScreen).Multiplayer)
                {
                    PlayAgain message = new PlayAgain(((MainGame)Game.GameScreen).LocalPlayer.ID, true);
                    ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)MessageTypes.PlayAgain, message.ToMessage(), true);
                    ((MainGame)Game.GameScreen).GamesState = GameStates.WaitingForAcks;
                }

                ((MainGame)Game.GameScreen).PlayAgainCounter++;
                if (Game.PlaySounds)
                {
                    Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
                }
                playagain = true;              
            }
        }

        /// <summary>
        /// In multiplayer this sends a "no" vote to the others before leaving the room. It then
        /// removes this screen and the game screen and adds a fresh main menu in their place.
        /// </summary>
        void MainMenu_Interact(object sender, EventArgs e)
        {
            if (((MainGame)Game.GameScreen).Multiplayer)
            {
                PlayAgain message = new PlayAgain(((MainGame)Game.GameScreen).LocalPlayer.ID, false);
                ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)MessageTypes.PlayAgain, message.ToMessage(), true);
                ((MainGame)Game.GameScreen).PhotonHandler.LeaveRoom();
            }

            Game.Screens.RemoveScreen("EndGame");
            Game.Screens.RemoveScreen("MainGame");
            Game.Screens.AddScreen(new MainMenu("MainMenu", Game), true);
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        /// <summary>
        /// Refreshes the rematch text each frame. Any positive LeftGame count replaces the vote
        /// tally with a message telling the player to return to the main menu.
        /// </summary>
        public override void Update(GameTime time, ScreenUpdate.InputStates inputs, List<GestureSample> gestures, bool doGestures)
        {
            if (PlayAgainAvailable && ((MainGame)Game.GameScreen).Multiplayer)
            {
                if (((MainGame)Game.GameScreen).LeftGame > 0)
                {
                    Rematch.Text = "Players dropped out, return to MAIN MENU";
                }
                else
                {
                    Rematch.Text = ((MainGame)Game.GameScreen).PlayAgainCounter + " Players want to play again: ";
                }
            }

            base.Update(time, inputs, gestures, Game.AndroidBuild || Game.IosBuild);
        }
    }

    /// <summary>
    /// Tells the player that another player was disconnected and that the AI now plays for them. It
    /// closes when OK is pressed, and it does not set InputBlocked on any screen.
    /// </summary>
    class AiTakeOver : Screen
    {
        UnrealEstateGame Game { get; set; }

        string PlayerName { get; set; }

        public AiTakeOver(string name, UnrealEstateGame game, string playerName)
            : base(name)
        {
            Game = game;
            PlayerName = playerName;
        }

        public override void NavigationSetup()
        {
            LayeredEntityList.Add(new JaldeBex.Rendering.Entity(System.Guid.NewGuid(), "PopupBackground3", ImageType.Texture2D, new Vector2((UnrealEstateGame.ViewportWidth / 2) - (150 * Game.WidthMultiplier),
                 (UnrealEstateGame.ViewportHeight - 350 * Game.HeightMultiplier)), 0f, 100f,
               new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, Color.White, true));

            // The three labels share the element name "AiTakeOver" and sit 20 scaled units apart,
            // from 345 to 305 units above the bottom of the viewport.
            AddElement<TextLabel>(new TextLabel("AiTakeOver", PlayerName,
                "Debug", new Microsoft.Xna.Framework.Point((int)((UnrealEstateGame.ViewportWidth / 2) - (80 * Game.WidthMultiplier)),
                    (int)(UnrealEstateGame.ViewportHeight - (345 * Game.HeightMultiplier))), Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));
            AddElement<TextLabel>(new TextLabel("AiTakeOver", " Has been disconnected",
                "Debug", new Microsoft.Xna.Framework.Point((int)((UnrealEstateGame.ViewportWidth / 2) - (80 * Game.WidthMultiplier)),
                    (int)(UnrealEstateGame.ViewportHeight - (325 * Game.HeightMultiplier))), Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));
            AddElement<TextLabel>(new TextLabel("AiTakeOver", " AI has taken over",
                "Debug", new Microsoft.Xna.Framework.Point((int)((UnrealEstateGame.ViewportWidth / 2) - (80 * Game.WidthMultiplier)),
                    (int)(UnrealEstateGame.ViewportHeight - (305 * Game.HeightMultiplier))), Color.White, this, new Vector2(.5f), Game.WidthMultiplier, Game.HeightMultiplier));

            AddElement<Button>(new Button("OK",
        new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight - (250 * Game.HeightMultiplier)),
         Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK"),
         Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK_Selected"),
         this, new Vector2(1), Game.WidthMultiplier, Game.HeightMultiplier)
      ).Interact += new EventHandler(Ok_Interact);
        }

        /// <summary>
        /// The screen removes itself under the fixed name "AiTakeOver", so it must be added under
        /// that name.
        /// </summary>
        void Ok_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("AiTakeOver");
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }
    }
}
