/*
 * Sets up the game shell. The layout is scaled to the viewport, and every texture, sprite-sheet
 * frame, font, song and sound goes into the renderer's cache under a string key. Sound and window
 * settings are read from the configuration, and each frame touch gestures are collected and passed
 * to the screen updater. The constructor runs first; Configs must then be assigned before
 * LoadContent or AddEnterNameScreen, which both read it. Update and Draw run every frame, and Draw
 * does nothing until GameScreen is set.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using TexturePackerLoader;
using JaldeBex.TexturePackerLoader;
using JallaNo.JaldeBex.Content;
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;
using JallaNo.Spoke.Rendering;
using UnrealEstate.Configs;
using UnrealEstate.Networking;
using UnrealEstate.Screens;

namespace UnrealEstate
{
    public class UnrealEstateGame
    {
        public string stuff1 = "<secret-1>";
        public string stuff2 = "<secret-2>";

        /// <summary>
        /// The reference resolution that positions are written for; the multipliers are computed
        /// from it only once, in the constructor, so changing it later has no effect on them.
        /// </summary>
        public int BaseWidth = 1280;
        public int BaseHeight = 720;

        /// <summary>
        /// Static, so every screen reads the same size and constructing another instance overwrites
        /// it.
        /// </summary>
        public static int ViewportHeight { get; set; }
        public static int ViewportWidth { get; set; }

        /// <summary>
        /// Viewport size divided by the base size: 1920x1080 gives 1.5 and 1.5, while 800x480 gives
        /// 0.625 and about 0.667.
        /// </summary>
        public float WidthMultiplier { get; set; }
        public float HeightMultiplier { get; set; }

        public bool Save { get; set; }

        /// <summary>
        /// Of these flags, only AndroidBuild and IosBuild are read here, in Update, to tell the
        /// screen updater that input is touch.
        /// </summary>
        public bool WindowsBuild { get; set; }
        public bool AndroidBuild { get; set; }
        public bool LinuxBuild { get; set; }
        public bool IosBuild { get; set; }

        public IPhotonHandler PhotonHandler { get; set; }

        /// <summary>
        /// Rebuilt from scratch on every Update, so it holds only the gestures read in the current
        /// frame.
        /// </summary>
        public List<GestureSample> CurrentGestures { get; set; }

        public IRender Renderer { get; set; }

        public ScreenCollection Screens { get; set; }
        /// <summary>
        /// Receives Screens and the current gestures each Update and drives the screens from them.
        /// </summary>
        public ScreenUpdate ScreenHandler { get; set; }

        public bool PlaySounds { get; set; }

        /// <summary>
        /// Static and set in LoadContent from the "Windowed" configuration value.
        /// </summary>
        public static bool Windowed { get; set; }

        public Configurations Configs { get; set; }

        public Game GameRef { get; set; }
        /// <summary>
        /// Draw casts this to MainGame, so any other Screen type assigned here throws an
        /// InvalidCastException on the next Draw.
        /// </summary>
        public Screen GameScreen { get; set; }
        public string PlayerName { get; set; }

        /// <summary>
        /// The intro and mainMenu arguments are not read in this constructor.
        /// </summary>
        public UnrealEstateGame(Game gameRef, int width, int height, ContentManager content, GraphicsDevice gd, IFileIO file, bool intro = false, bool mainMenu = false)
        {
            // SheetLoader is static on ContentCache, so each new instance replaces the loader used
            // for every cache.
            ContentCache.SheetLoader = new SpriteSheetLoader(content, file);

            Screens = new ScreenCollection(gd);
            ScreenHandler = new ScreenUpdate();

            CurrentGestures = new List<GestureSample>();

            ViewportHeight = height;
            ViewportWidth = width;

            GameRef = gameRef;
            // The cast to float avoids integer division: 1920 / 1280 as ints would give 1 instead
            // of 1.5.
            WidthMultiplier = ViewportWidth/(float) BaseWidth;
            HeightMultiplier = ViewportHeight/(float) BaseHeight;
            Renderer = new Renderer(content, gd, file, true, this);
            // Caches the font under "Debug", the font key used by text labels such as the one on
            // the Disconnect screen, before the renderer is initialized.
            Renderer.CacheFont("Debug", JallaNo.Spoke.Rendering.Debug.DebugFontLocation);
            Renderer.Initialize();
        }

        /// <summary>
        /// Shorthand for Renderer.ReturnCache(), the same cache that the Cache* helpers below fill.
        /// </summary>
        public ContentCache Cache
        {
            get { return Renderer.ReturnCache(); }
        }

        /// <summary>
        /// Registers every asset key, adds the MainMenu and Options screens, and then applies the
        /// sound and window settings from Configs, writing defaults for missing keys.
        /// </summary>
        public void LoadContent()
        {
            //sprite sheets
            CacheSheet("Cards", "Cards1");
            // The sheet keys cached here are the ones named as the third argument of the
            // CacheFrame calls below, which all run after them.
            CacheSheet("Buttons", "Buttons");
            CacheSheet("Instructions", "Instructions");
            CacheSheet("HalflingHouseScore", "HalflingHouseScore");
            CacheSheet("MagicShopScore", "MagicShopScore");
            CacheSheet("WizardsTowerScore", "WizardsTowerScore");
            CacheSheet("ArmoryScore", "ArmoryScore");
            CacheSheet("DwarvenTavernScore", "DwarvenTavernScore");
            CacheSheet("ElvenTreehouseScore", "ElvenTreehouseScore");
            CacheSheet("EnchantedCastleScore", "EnchantedCastleScore");
            CacheSheet("LargeCards1", "LargeCards1");
            CacheSheet("LargeCards2", "LargeCards2");

            //cards
            CacheFrame("CardBack", "CardBack_Small", "Cards");
            // Each CacheFrame call takes a cache key, the cell name inside the sheet, and the key
            // of the sheet that holds the cell; the key and the cell name often differ, as with
            // "CardBack" and "CardBack_Small".
            CacheFrame("StartToken", "StartToken_Small", "Cards");

            //Audio
            CacheSong("Music1", "Sounds/pigs_My4ZJSV_");
            // Sound keys are looked up by name elsewhere, for example "ButtonClick" in the
            // Disconnect screen, so renaming a key here breaks those lookups.
            CacheSound("SelectCard", "Sounds/CardSelect");
            CacheSound("CardSlide", "Sounds/CardSlide");
            CacheSound("Trumpet", "Sounds/Trumpet");
            CacheSound("Coins", "Sounds/Coins");
            CacheSound("FlippingNoise", "Sounds/FlippingNoise");
            CacheSound("ButtonClick", "Sounds/ButtonClick");
            CacheSound("Dealing", "Sounds/Dealing");
            CacheSound("Winner", "Sounds/Winner");
            CacheSound("Loser", "Sounds/Loser");
            CacheSound("CardFlip", "Sounds/CardFlip");
            CacheSound("Score", "Sounds/Score");
            CacheSound("BuildBoom", "Sounds/BuildBoom");
            CacheSound("Airship", "Sounds/airship");
            CacheSound("OgreTent", "Sounds/Ogre");
            CacheSound("ThievesGuild", "Sounds/BreakingGlass");
            CacheSound("FairyHouse", "Sounds/fairy");
            CacheSound("GoblinBank", "Sounds/GoblinBank");
            CacheSound("GnomishSteamworks", "Sounds/steam");
            CacheSound("TrollBridge", "Sounds/Troll");
            CacheSound("WitchHut", "Sounds/witch");
            CacheSound("OrcOutpost", "Sounds/marching");
            CacheSound("Crowd", "Sounds/Crowd");
            CacheSound("CoinDrop", "Sounds/CoinDrop");

            //buttons

            CacheFrame("DocumentIcon", "DocumentIcon", "Buttons");
            CacheFrame("ExitGameIcon_Grey", "ExitIcon_Grey", "Buttons");
            CacheFrame("ExitGameIcon", "ExitIcon", "Buttons");
            CacheFrame("Gear", "Gear", "Buttons");
            CacheFrame("SoundIcon_Active", "SoundIcon_Active", "Buttons");
            CacheFrame("SoundIcon_Inactive", "SoundIcon_Inactive", "Buttons");
            CacheFrame("XButton", "XButton", "Buttons");
            CacheFrame("NameIcon", "NameIcon", "Buttons");
            CacheFrame("MuteButton", "MuteButton", "Buttons");
            CacheFrame("UnMuteButton", "UnMuteButton", "Buttons");
            CacheFrame("ChangeNameButton", "ChangeNameButton", "Buttons");
            CacheFrame("HowToPlayButton", "HowToPlayButton", "Buttons");
            CacheFrame("WindowedOnButton", "WindowedOnButton", "Buttons");
            CacheFrame("WindowedOffButton", "WindowedOffButton", "Buttons");
            CacheFrame("MainMenuButton", "MainMenuButton", "Buttons");
            CacheFrame("MuteButton_Selected", "MuteButton_Selected", "Buttons");
            CacheFrame("UnMuteButton_Selected", "UnMuteButton_Selected", "Buttons");
            CacheFrame("ChangeNameButton_Selected", "ChangeNameButton_Selected", "Buttons");
            CacheFrame("HowToPlayButton_Selected", "HowToPlayButton_Selected", "Buttons");
            CacheFrame("WindowedOnButton_Selected", "WindowedOnButton_Selected", "Buttons");
            CacheFrame("WindowedOffButton_Selected", "WindowedOffButton_Selected", "Buttons");
            CacheFrame("MainMenuButton_Selected", "MainMenuButton_Selected", "Buttons");
            CacheFrame("EasyButton", "EasyButton", "Buttons");
            CacheFrame("NormalButton", "NormalButton", "Buttons");
            CacheFrame("HardButton", "HardButton", "Buttons");

            // These are whole images loaded with CacheTexture, not cells of a sheet.
            CacheTexture("PopupBackground1", "PopUpBackground1");
            CacheTexture("Logo", "Logo_MainMenu");
            CacheTexture("Layer_1_MainMenu", "Layer_1_MainMenu");
            CacheTexture("Layer_2_MainMenu", "Layer_2_MainMenu");
            CacheTexture("Layer_3_MainMenu", "Layer_3_MainMenu");
            CacheTexture("Layer_4_MainMenu", "Layer_4_MainMenu");
            CacheTexture("Layer_5_MainMenu", "Layer_5_MainMenu");
            CacheTexture("Sky_MainMenu", "Sky_MainMenu");
            CacheTexture("Ship", "Ship");
            CacheFrame("ExitButton", "ExitButton", "Buttons");
            CacheFrame("ExitButton_Selected", "ExitButton_Selected", "Buttons");

            CacheFrame("SinglePlayer", "SinglePlayer", "Buttons");
            CacheFrame("SinglePlayer_Selected", "SinglePlayer_Selected", "Buttons");
            CacheFrame("MultiPlayer", "MultiPlayer", "Buttons");
            CacheFrame("MultiPlayer_Selected", "MultiPlayer_Selected", "Buttons");
            CacheFrame("Back", "Back", "Buttons");
            CacheFrame("Back_Selected", "Back_Selected", "Buttons");
            CacheFrame("2Player", "2Player", "Buttons");
            CacheFrame("2Player_Selected", "2Player_Selected", "Buttons");
            CacheFrame("3Player", "3Player", "Buttons");
            CacheFrame("3Player_Selected", "3Player_Selected", "Buttons");
            CacheFrame("4Player", "4Player", "Buttons");
            CacheFrame("4Player_Selected", "4Player_Selected", "Buttons");
            CacheFrame("MainMenu", "MainMenu", "Buttons");
            CacheFrame("MainMenu_Selected", "MainMenu_Selected", "Buttons");
            CacheFrame("PlayAgain", "PlayAgain", "Buttons");
            CacheFrame("PlayAgain_Selected", "PlayAgain_Selected", "Buttons");
            CacheFrame("TextBox", "TextBox", "Buttons");
            CacheFrame("KeyboardButtonSmall", "KeyboardButtonSmall", "Buttons");
            CacheFrame("KeyboardButtonMedium", "KeyboardButtonMedium", "Buttons");
            CacheFrame("KeyboardButtonLarge", "KeyboardButtonLarge", "Buttons");
            CacheFrame("Coin", "Coin_Small", "Buttons");
            CacheFrame("RulesPage1", "RulesPage1", "Instructions");
            CacheFrame("RulesPage2", "RulesPage2", "Instructions");
            CacheFrame("RulesPage3", "RulesPage3", "Instructions");
            CacheFrame("RulesPage4", "RulesPage4", "Instructions");
            CacheFrame("RulesPage5", "RulesPage5", "Instructions");
            CacheFrame("InputHelperMouse", "InputHelperMouse", "Instructions");
            CacheFrame("InputHelperPhones", "InputHelperPhones", "Instructions");
            CacheFrame("RulesButton", "RulesButton", "Buttons");
            CacheFrame("RulesButton_Right", "RulesButton_Right", "Buttons");
            CacheFrame("GreenArrow", "RightGreenArrowButton", "Buttons");

            // PopupBackground3, OK and OK_Selected are the background and button frames used by
            // the Disconnect popup.
            CacheTexture("PopupBackground3", "PopUpBackground3");
            CacheFrame("OK", "OK", "Buttons");
            CacheFrame("OK_Selected", "OK_Selected", "Buttons");

            CacheFrame("CheckButtonGreen", "CheckButtonGreen", "Buttons");
            CacheFrame("XButtonRed", "XButtonRed", "Buttons");
           
            CacheTexture("TableTopTexture1", "TableTopTexture");
            CacheTexture("TableTopTexture2", "TableTopTexture2");
            CacheTexture("Scoreboard", "Scoreboard");

            //cards
            CacheFrame("ElvenTreehouse", "ElvenTreehouse_Small", "Cards");
            CacheFrame("MagicShop", "MagicShop_Small", "Cards");
            CacheFrame("Armory", "Armory_Small", "Cards");
            CacheFrame("DwarvenTavern", "DwarvenTavern_Small", "Cards");
            CacheFrame("EnchantedCastle", "EnchantedCastle_Small", "Cards");
            CacheFrame("HalflingHouse", "HalflingHouse_Small", "Cards");
            CacheFrame("WizardsTower", "WizardsTower_Small", "Cards");
            CacheFrame("Airship", "Airship_Small", "Cards");
            CacheFrame("ThievesGuild", "ThievesGuild_Small", "Cards");
            CacheFrame("OrcOutpost", "OrcOutpost_Small", "Cards");
            CacheFrame("FairyHouse", "FairyHouse_Small", "Cards");
            CacheFrame("GnomishSteamworks", "GnomishSteamworks_Small", "Cards");
            CacheFrame("GoblinBank", "GoblinBank_Small", "Cards");
            CacheFrame("OgreTent", "OgreTent_Small", "Cards");
            CacheFrame("TrollBridge", "TrollBridge_Small", "Cards");
            CacheFrame("WitchHut", "WitchHut_Small", "Cards");

            // The large card frames are spread over two sheets, so the sheet argument has to name
            // the sheet that actually contains each cell; WizardsTower, ThievesGuild, TrollBridge
            // and WitchHut come from LargeCards2.
            CacheFrame("ElvenTreehouseLarge", "ElvenTreehouse_Large", "LargeCards1");
            CacheFrame("MagicShopLarge", "MagicShop_Large", "LargeCards1");
            CacheFrame("ArmoryLarge", "Armory_Large", "LargeCards1");
            CacheFrame("DwarvenTavernLarge", "DwarvenTavern_Large", "LargeCards1");
            CacheFrame("EnchantedCastleLarge", "EnchantedCastle_Large", "LargeCards1");
            CacheFrame("HalflingHouseLarge", "HalflingHouse_Large", "LargeCards1");

            CacheFrame("WizardsTowerLarge", "WizardsTower_Large", "LargeCards2");
            // BlankScreen is a frame from the Buttons sheet, even though it sits among the large
            // cards.
            CacheFrame("BlankScreen", "BlankScreen", "Buttons");
            CacheFrame("AirshipLarge", "Airship_Large", "LargeCards1");
            CacheFrame("ThievesGuildLarge", "ThievesGuild_Large", "LargeCards2");
            CacheFrame("OrcOutpostLarge", "OrcOutpost_Large", "LargeCards1");
            CacheFrame("FairyHouseLarge", "FairyHouse_Large", "LargeCards1");
            CacheFrame("GnomishSteamworksLarge", "GnomishSteamworks_Large", "LargeCards1");
            CacheFrame("GoblinBankLarge", "GoblinBank_Large", "LargeCards1");
            CacheFrame("OgreTentLarge", "OgreTent_Large", "LargeCards1");
            CacheFrame("TrollBridgeLarge", "TrollBridge_Large", "LargeCards2");
            CacheFrame("WitchHutLarge", "WitchHut_Large", "LargeCards2");

            //Tokens

            CacheFrame("HalflingHouse1_Small", "HalflingHouse1_Small", "HalflingHouseScore");
            // Each building has six numbered token frames, each drawn from that building's own
            // score sheet cached above.
            CacheFrame("HalflingHouse2_Small", "HalflingHouse2_Small", "HalflingHouseScore");
            CacheFrame("HalflingHouse3_Small", "HalflingHouse3_Small", "HalflingHouseScore");
            CacheFrame("HalflingHouse4_Small", "HalflingHouse4_Small", "HalflingHouseScore");
            CacheFrame("HalflingHouse5_Small", "HalflingHouse5_Small", "HalflingHouseScore");
            CacheFrame("HalflingHouse6_Small", "HalflingHouse6_Small", "HalflingHouseScore");
            CacheFrame("MagicShop1_Small", "MagicShop1_Small", "MagicShopScore");
            CacheFrame("MagicShop2_Small", "MagicShop2_Small", "MagicShopScore");
            CacheFrame("MagicShop3_Small", "MagicShop3_Small", "MagicShopScore");
            CacheFrame("MagicShop4_Small", "MagicShop4_Small", "MagicShopScore");
            CacheFrame("MagicShop5_Small", "MagicShop5_Small", "MagicShopScore");
            CacheFrame("MagicShop6_Small", "MagicShop6_Small", "MagicShopScore");
            CacheFrame("WizardsTower1_Small", "WizardsTower1_Small", "WizardsTowerScore");
            CacheFrame("WizardsTower2_Small", "WizardsTower2_Small", "WizardsTowerScore");
            CacheFrame("WizardsTower3_Small", "WizardsTower3_Small", "WizardsTowerScore");
            CacheFrame("WizardsTower4_Small", "WizardsTower4_Small", "WizardsTowerScore");
            CacheFrame("WizardsTower5_Small", "WizardsTower5_Small", "WizardsTowerScore");
            CacheFrame("WizardsTower6_Small", "WizardsTower6_Small", "WizardsTowerScore");
            CacheFrame("Armory1_Small", "Armory1_Small", "ArmoryScore");
            CacheFrame("Armory2_Small", "Armory2_Small", "ArmoryScore");
            CacheFrame("Armory3_Small", "Armory3_Small", "ArmoryScore");
            CacheFrame("Armory4_Small", "Armory4_Small", "ArmoryScore");
            CacheFrame("Armory5_Small", "Armory5_Small", "ArmoryScore");
            CacheFrame("Armory6_Small", "Armory6_Small", "ArmoryScore");
            // The DwarvenTavern keys map to cells named "Dwarven1_Small" to "Dwarven6_Small", so
            // the key and the cell name differ here.
            CacheFrame("DwarvenTavern1_Small", "Dwarven1_Small", "DwarvenTavernScore");
            CacheFrame("DwarvenTavern2_Small", "Dwarven2_Small", "DwarvenTavernScore");
            CacheFrame("DwarvenTavern3_Small", "Dwarven3_Small", "DwarvenTavernScore");
            CacheFrame("DwarvenTavern4_Small", "Dwarven4_Small", "DwarvenTavernScore");
            CacheFrame("DwarvenTavern5_Small", "Dwarven5_Small", "DwarvenTavernScore");
            CacheFrame("DwarvenTavern6_Small", "Dwarven6_Small", "DwarvenTavernScore");
            CacheFrame("ElvenTreehouse1_Small", "ElvenTreehouse1_Small", "ElvenTreehouseScore");
            CacheFrame("ElvenTreehouse2_Small", "ElvenTreehouse2_Small", "ElvenTreehouseScore");
            CacheFrame("ElvenTreehouse3_Small", "ElvenTreehouse3_Small", "ElvenTreehouseScore");
            CacheFrame("ElvenTreehouse4_Small", "ElvenTreehouse4_Small", "ElvenTreehouseScore");
            CacheFrame("ElvenTreehouse5_Small", "ElvenTreehouse5_Small", "ElvenTreehouseScore");
            CacheFrame("ElvenTreehouse6_Small", "ElvenTreehouse6_Small", "ElvenTreehouseScore");
            CacheFrame("EnchantedCastle1_Small", "EnchantedCastle1_Small", "EnchantedCastleScore");
            CacheFrame("EnchantedCastle2_Small", "EnchantedCastle2_Small", "EnchantedCastleScore");
            CacheFrame("EnchantedCastle3_Small", "EnchantedCastle3_Small", "EnchantedCastleScore");
            CacheFrame("EnchantedCastle4_Small", "EnchantedCastle4_Small", "EnchantedCastleScore");
            CacheFrame("EnchantedCastle5_Small", "EnchantedCastle5_Small", "EnchantedCastleScore");
            CacheFrame("EnchantedCastle6_Small", "EnchantedCastle6_Small", "EnchantedCastleScore");



            // The first screens are added only after all assets are cached; the constructor never
            // sets Configs, so it must be assigned before this method reaches the lines below.
            Screens.AddScreen(new MainMenu("MainMenu", this));
            Screens.AddScreen(new Options("Options", this));

            // A missing key is written as "true" and treated as on; any other stored value except
            // exactly "true", such as "True", turns sounds off.
            var check = Configs.GetValue("PlaySounds");
            var res = false;

            if (check == null)
            {
                Configs.Add("PlaySounds", "true");
                check = "true";
            }

            if (check == "true")
            {
                res = true;
            }

            PlaySounds = res;

            // Volume and looping are set every time, but Music1 starts only when sounds are on.
            MediaPlayer.Volume = 0.25f;
            MediaPlayer.IsRepeating = true;

            if (PlaySounds)
            {
                MediaPlayer.Play(Renderer.ReturnCache().Song("Music1"));
            }

            // Same pattern as PlaySounds, but a missing key defaults to "false", so the game
            // starts non-windowed unless the stored value is exactly "true".
            var check2 = Configs.GetValue("Windowed");
            var res2 = false;

            if (check2 == null)
            {
                Configs.Add("Windowed", "false");
                check2 = "false";
            }

            if (check2 == "true")
            {
                res2 = true;
            }

            Windowed = res2;
        }

        /// <summary>
        /// Adds at most one screen. With no stored player name it adds EnterName. Otherwise it adds
        /// HaveYouPlayed only when "InstructionsRead" is missing or "false", first writing "false"
        /// to the configuration. PlayerName is reloaded from the configuration on every call.
        /// </summary>
        public void AddEnterNameScreen()
        {
            // check if player name is set in configuration
            PlayerName = Configs.GetValue("PlayerName");
            // if not prompt for it
            if (string.IsNullOrEmpty(PlayerName))
            {
                Screens.AddScreen(new EnterName("EnterName", this));
            }
            else
            {
                // if has not read instructions set HaveYouPlayed
                string check = Configs.GetValue("InstructionsRead");
                if (check == null || check == "false")
                {
                    Configs.Add("InstructionsRead", "false");
                    Screens.AddScreen(new HaveYouPlayed("HaveYouPlayed", this));
                }
            }
        }
        #region Helper Functions

        public void ExitGame()
        {
            GameRef.Exit();
        }

        /// <summary>
        /// This helper and the others in this region forward directly to the renderer's cache
        /// methods under the given key.
        /// </summary>
        public void CacheTexture(string key, string texture)
        {
            Renderer.CacheTexture(key, texture);
        }

        public void CacheFont(string key, string font)
        {
            Renderer.CacheFont(key, font);
        }

        public void CacheSheet(string key, string image)
        {
            Renderer.CacheSheet(key, image);
        }

        public void CacheSong(string key, string song)
        {
            Renderer.CacheSong(key, song);
        }

        public void CacheSound(string key, string sound)
        {
            Renderer.CacheSound(key, sound);
        }

        /// <summary>
        /// The sheet argument must be a key already registered with CacheSheet, as the calls in
        /// LoadContent do.
        /// </summary>
        public void CacheFrame(string name, string cellName, string sheet)
        {
            Renderer.CacheFrame(name, cellName, sheet);
        }
        #endregion

        #region Update
        /// <summary>
        /// Clears the previous frame's gestures, resets the enabled gestures to Tap plus FreeDrag,
        /// and drains the touch panel's queue. The screen updater then receives the list together
        /// with a touch flag that is true for Android or iOS builds.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            CurrentGestures.Clear();
            
            //check if there is a new gesture
            //collect all gestures in current frame
            TouchPanel.EnabledGestures = GestureType.Tap;
            TouchPanel.EnabledGestures |= GestureType.FreeDrag;
            // Reads until the queue is empty, so several gestures in one frame all reach the
            // screens in the order they arrived.
            while (TouchPanel.IsGestureAvailable)
            {
                CurrentGestures.Add(TouchPanel.ReadGesture());
            }

            ScreenHandler.Update(gameTime, Screens, CurrentGestures, AndroidBuild || IosBuild);
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws only when a game screen is set; screens alone are not drawn through this method
        /// before that. clearScreen is passed through to the renderer unchanged.
        /// </summary>
        public virtual void Draw(GameTime gameTime, bool clearScreen = true)
        {
            if (GameScreen != null)
            {
                Renderer.Draw(gameTime, Screens, (MainGame)GameScreen, clearScreen);
            }
        }
        #endregion
    }
}
