/*
 * Shows a popup that asks the player for a name and then stores that name in the game's
 * configuration. The constructor blocks input on every screen the game lists at that moment.
 * NavigationSetup then lays out a prompt, a TextBox and an OK button, and on Android or iOS builds
 * it also adds an on-screen keyboard in which each key is a Button with a separate TextLabel drawn
 * over it. Key handlers append to TextBox.Text under one length guard, and a shared Upper flag
 * works as a one-shot shift that relabels every letter key. OK or the advance input commits a
 * non-empty name through RunSaveAndCloseRoutine, which removes the screen, unblocks input, fills
 * in missing config entries, may queue a follow-up screen and raises Game.Save. NavigationSetup
 * must run before any handler or Update, because both read the TextBox it assigns.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using JallaNo.JaldeBex.GUI;
using TexturePackerLoader;
using JaldeBex.Rendering;
using JallaNo.JaldeBex.GUI.Controls;
using JallaNo.JaldeBex;
using static JallaNo.JaldeBex.GUI.ScreenUpdate;


namespace UnrealEstate.Screens
{
    /// <summary>
    /// Popup screen whose only editable state is the TextBox contents and the Upper flag; every
    /// other member is layout built once in NavigationSetup or a handler that changes those two
    /// values.
    /// </summary>
    class EnterName : Screen
    {
        /// <summary>
        /// Owning game, set once in the constructor and read by nearly every member for the screen
        /// list, viewport scale multipliers, platform flags, the asset cache, sound settings and
        /// config storage.
        /// </summary>
        UnrealEstateGame Game { get; set; }
        /// <summary>
        /// The name being typed. It is null until NavigationSetup assigns it, so Update or any key
        /// handler that ran before that would throw when reading TextBox.Text.
        /// </summary>
        TextBox TextBox { get; set; }
        /// <summary>
        /// One-shot shift state. It becomes true when Shift is pressed and is cleared by the next
        /// accepted letter or by a second Shift press; digits, space and backspace leave it as it
        /// is.
        /// </summary>
        bool Upper { get; set; }
        /// <summary>
        /// Caption labels for the three special keys. They are assigned only on mobile builds and
        /// no handler changes their text afterwards.
        /// </summary>
        TextLabel Space_Text { get; set; }
        TextLabel ShiftRight_Text { get; set; }
        TextLabel ShiftLeft_Text { get; set; }
        TextLabel Backspace_Text { get; set; }
        /// <summary>
        /// Letter-key captions. Shift_Interact and the uppercase branch of every letter handler
        /// rewrite all 26 together, so the captions show the case the next letter press will type.
        /// They stay null on desktop builds, where no handler that touches them is subscribed.
        /// </summary>
        TextLabel A_Text { get; set; }
        TextLabel B_Text { get; set; }
        TextLabel C_Text { get; set; }
        TextLabel D_Text { get; set; }
        TextLabel E_Text { get; set; }
        TextLabel F_Text { get; set; }
        TextLabel G_Text { get; set; }
        TextLabel H_Text { get; set; }
        TextLabel I_Text { get; set; }
        TextLabel J_Text { get; set; }
        TextLabel K_Text { get; set; }
        TextLabel L_Text { get; set; }
        TextLabel M_Text { get; set; }
        TextLabel N_Text { get; set; }
        TextLabel O_Text { get; set; }
        TextLabel P_Text { get; set; }
        TextLabel Q_Text { get; set; }
        TextLabel R_Text { get; set; }
        TextLabel S_Text { get; set; }
        TextLabel T_Text { get; set; }
        TextLabel U_Text { get; set; }
        TextLabel V_Text { get; set; }
        TextLabel W_Text { get; set; }
        TextLabel X_Text { get; set; }
        TextLabel Y_Text { get; set; }
        TextLabel Z_Text { get; set; }
        /// <summary>
        /// Digit-key captions, assigned on mobile builds and never relabelled, since the shift
        /// state has no effect on digits.
        /// </summary>
        TextLabel One_Text { get; set; }
        TextLabel Two_Text { get; set; }
        TextLabel Three_Text { get; set; }
        TextLabel Four_Text { get; set; }
        TextLabel Five_Text { get; set; }
        TextLabel Six_Text { get; set; }
        TextLabel Seven_Text { get; set; }
        TextLabel Eight_Text { get; set; }
        TextLabel Nine_Text { get; set; }
        TextLabel Zero_Text { get; set; }
        /// <summary>
        /// Length guard shared by every character handler, always compared with &lt;=, so a key is
        /// accepted while the text holds 0 to 9 characters. Worked: at length 9 a press is accepted
        /// and the text becomes 10 long; at length 10 every character press is ignored, so names
        /// typed here reach at most 10 characters.
        /// </summary>
        int MaxChars = 9;      

        /// <summary>
        /// Stores the game and sets the initial state only; no visual element is created here,
        /// which is left to NavigationSetup.
        /// </summary>
        public EnterName(string name, UnrealEstateGame game)
            : base(name)
        {

            this.OverrideFocus = true;
            this.Game = game;

            // Blocks input on each screen the game lists at this moment so that only this popup
            // reacts to the player. Within this class only RunSaveAndCloseRoutine clears the flag
            // again, and it does so only after a non-empty name is committed.
            foreach (Screen Screen in Game.Screens.GetScreenList())
            {
                Screen.InputBlocked = true;
            }

            // Start in lowercase, matching the lowercase captions that NavigationSetup gives the
            // letter keys.
            this.Upper = false;

        }

        /// <summary>
        /// Builds every element of the popup. Horizontal positions are measured from ViewportWidth
        /// / 2, which is integer division because the result is used directly as a Point X, and
        /// vertical positions are measured up from the bottom edge. Both are scaled by
        /// WidthMultiplier and HeightMultiplier so the layout keeps its proportions at other
        /// resolutions. Example: with a 1280-wide viewport and WidthMultiplier 1, an offset of -105
        /// puts a key at x 535.
        /// </summary>
        public override void NavigationSetup()
        {

            // Popup panel behind the prompt, placed 150 scaled units left of centre and 700 scaled
            // units above the bottom; the prompt label below uses the same height so it sits on
            // this panel.
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), "PopupBackground3", ImageType.Texture2D, new
        Vector2(((UnrealEstateGame.ViewportWidth / 2) - (150f * Game.WidthMultiplier)), ((UnrealEstateGame.ViewportHeight - (700f * Game.HeightMultiplier)))), 0f, 100f, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, Color.White, true));

            // Prompt text starting 120 scaled units left of centre. It is not stored in a field
            // because nothing changes it later.
            AddElement<TextLabel>(new TextLabel("HaveYouPlayed", "What can we call you?", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (120f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (700f * Game.HeightMultiplier)))), Color.White, this, new Vector2(0.75f), Game.WidthMultiplier, Game.HeightMultiplier));


            // Starts empty and sits 650 scaled units above the bottom, between the prompt at 700
            // and the OK button at 600. Its X is the unscaled centre; the text drawn inside is
            // moved by TextOffSet on the next line.
            TextBox = AddElement<TextBox>(new TextBox("", "", "Debug", new Point(((UnrealEstateGame.ViewportWidth / 2)), ((int)(UnrealEstateGame.ViewportHeight - (650f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(.75f), Game.Renderer.ReturnCache().Texture<SpriteFrame>("TextBox"), Game.WidthMultiplier, Game.HeightMultiplier));
            // Moves the drawn text to half the TextBox frame size, scaled, minus 45 units across
            // and 2 units down. Example: a 200 by 60 frame at multipliers of 1 gives (100 - 45, 30
            // - 2) = (55, 28).
            TextBox.TextOffSet = new Vector2(((Game.Renderer.ReturnCache().Texture<SpriteFrame>("TextBox").Size.X / 2) * Game.WidthMultiplier) - (45f * Game.WidthMultiplier), ((Game.Renderer.ReturnCache().Texture<SpriteFrame>("TextBox").Size.Y / 2) * Game.HeightMultiplier - (2f * Game.HeightMultiplier)));
            // OK button with a normal frame and a selected frame, centred 600 scaled units above
            // the bottom. Besides the advance input it is the only way to commit the name.
            Button Ok = AddElement<Button>(new Button("OK", new Vector2((UnrealEstateGame.ViewportWidth / 2), UnrealEstateGame.ViewportHeight - (600f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK_Selected"), this, new Vector2(1f), Game.WidthMultiplier, Game.HeightMultiplier));
            // Subscribed on every platform, unlike the keyboard keys, so desktop builds can still
            // confirm a name.
            Ok.Interact += new EventHandler(Ok_Interact);

            // The on-screen keyboard exists only on Android or iOS builds. On other builds the
            // label fields stay null and none of the key handlers is subscribed, so none of them
            // can run.
            if (Game.AndroidBuild || Game.IosBuild)
            {

                // Large panel behind the keyboard, placed 10 unscaled units left of the screen
                // edge and 570 scaled units above the bottom, and stretched 4.35 by 5.75 times the
                // multipliers so it covers all five key rows.
                LayeredEntityList.Add(new Entity(Guid.NewGuid(), "PopupBackground3", ImageType.Texture2D, new Vector2(-10f, UnrealEstateGame.ViewportHeight- (570f * Game.HeightMultiplier)), 0f, 100f, new Vector2(4.35f * Game.WidthMultiplier, 5.75f * Game.HeightMultiplier), SpriteEffects.None, Color.White, true));



                // Space bar, the only key with the large frame, centred on the bottom row 75
                // scaled units up. Key rows sit 75, 180, 285, 390 and 495 scaled units above the
                // bottom, and neighbouring keys are 105 scaled units apart.
                Button Button_Space = AddElement<Button>(new Button("B", new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight - (75f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonLarge"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                // The caption is a separate label placed 70 units left of and 27 units above the
                // key position so the text lands on the wide key face; the letter captions use
                // smaller offsets of about 17 to 25 units left and 20 to 27 up.
                this.Space_Text = this.AddElement<TextLabel>(new TextLabel("Space", "SPACE", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (70f * Game.WidthMultiplier)), (int)(UnrealEstateGame.ViewportHeight - (102f * Game.HeightMultiplier))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                // Each key's Interact event is the only link between its button and its handler;
                // the label on top is never wired to anything.
                Button_Space.Interact += new EventHandler(Space_Interact);


                // Shift sits at the right end of the Z row, 365 units right of centre and 180 up,
                // with the medium key frame.
                Button Button_ShiftR = AddElement<Button>(new Button("ShiftRight", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (365f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (180f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonMedium"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                // The caption is the fixed word SHIFT; unlike the letter captions it does not
                // change with the Upper state.
                this.ShiftRight_Text = this.AddElement<TextLabel>(new TextLabel("ShiftRight", "SHIFT", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (305f * Game.WidthMultiplier)), (int)(UnrealEstateGame.ViewportHeight - (207f * Game.HeightMultiplier))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_ShiftR.Interact += new EventHandler(Shift_Interact);


                // Backspace uses the medium frame at the right end of the digit row, 525 units
                // right of centre and 495 up, beyond Zero at 370.
                Button Button_Backspace = AddElement<Button>(new Button("Backspace", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (525f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonMedium"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                // Caption is the two-character arrow <- placed 50 units left of the key position.
                this.Backspace_Text = this.AddElement<TextLabel>(new TextLabel("Backspace", "<-", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (475f * Game.WidthMultiplier)), (int)(UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_Backspace.Interact += new EventHandler(Backspace_Interact);



                // Bottom letter row, 180 scaled units up, in QWERTY order Z X C V B N M at offsets
                // -420 to +210 in steps of 105, with B on the centre line. Each letter caption
                // starts lowercase to match Upper being false.
                Button Button_B = AddElement<Button>(new Button("B", new Vector2(UnrealEstateGame.ViewportWidth / 2 , UnrealEstateGame.ViewportHeight - (180f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                // Letter captions sit 17 to 20 units left of and 27 units above their key, so the
                // text appears on the key face.
                this.B_Text = this.AddElement<TextLabel>(new TextLabel("B", "b", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2 )-(17f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (207f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_B.Interact += new EventHandler(B_Interact);



                // V sits one step (105 units) left of B, and its caption 20 units further left, at
                // -125.
                Button Button_V = AddElement<Button>(new Button("V", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (105f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (180f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.V_Text = this.AddElement<TextLabel>(new TextLabel("V", "v", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (125f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (207f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_V.Interact += new EventHandler(V_Interact);



                // C is two steps left of centre at -210, with its caption at -230.
                Button Button_C = AddElement<Button>(new Button("C", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (210f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (180f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.C_Text = this.AddElement<TextLabel>(new TextLabel("C", "c", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (230f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (207f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_C.Interact += new EventHandler(C_Interact);

                // X at -315, three steps left of B.
                Button Button_X = AddElement<Button>(new Button("X", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (315f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (180f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.X_Text = this.AddElement<TextLabel>(new TextLabel("X", "x", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (335f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (207f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));

                Button_X.Interact += new EventHandler(X_Interact);
                // Z is the leftmost key of the bottom row at -420.
                Button Button_Z = AddElement<Button>(new Button("Z", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (420f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (180f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Z_Text = this.AddElement<TextLabel>(new TextLabel("Z", "z", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (440f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (207f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));

                Button_Z.Interact += new EventHandler(Z_Interact);
                // N and M continue the row to the right of B at +105 and +210, leaving the next
                // slot for Shift at +365.
                Button Button_N = AddElement<Button>(new Button("N", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (105f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (180f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.N_Text = this.AddElement<TextLabel>(new TextLabel("N", "n", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (85f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (207f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));

                Button_N.Interact += new EventHandler(N_Interact);
                Button Button_M = AddElement<Button>(new Button("M", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (210f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (180f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.M_Text = this.AddElement<TextLabel>(new TextLabel("M", "m", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (190f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (207f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_M.Interact += new EventHandler(M_Interact);
                // Home row, 285 scaled units up: A S D F G H J K L at -470 to +370, shifted 50
                // units against the bottom row so that G at -50 and H at +55 sit on either side of
                // the centre.
                Button Button_G = AddElement<Button>(new Button("G", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (50f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.G_Text = this.AddElement<TextLabel>(new TextLabel("G", "g", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (70f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (312f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_G.Interact += new EventHandler(G_Interact);
                // F one step left of G at -155.
                Button Button_F = AddElement<Button>(new Button("F", new Vector2(((UnrealEstateGame.ViewportWidth / 2) - (155f * Game.WidthMultiplier)), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.F_Text = this.AddElement<TextLabel>(new TextLabel("F", "f", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (175f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (312f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_F.Interact += new EventHandler(F_Interact);


                // D at -260, three slots left of H.
                Button Button_D = AddElement<Button>(new Button("D", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (260f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.D_Text = this.AddElement<TextLabel>(new TextLabel("D", "d", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (280f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (312f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_D.Interact += new EventHandler(D_Interact);
                // S at -365.
                Button Button_S = AddElement<Button>(new Button("S", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (365f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.S_Text = this.AddElement<TextLabel>(new TextLabel("S", "s", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (385f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (312f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_S.Interact += new EventHandler(S_Interact);
                                // A is the leftmost home-row key at -470, in the same column as
                                // Two on the digit row.
                                Button Button_A = AddElement<Button>(new Button("A", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (470f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.A_Text = this.AddElement<TextLabel>(new TextLabel("A", "a", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (490f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (312f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_A.Interact += new EventHandler(A_Interact);
                // H is the first home-row key right of centre at +55, in the same column as Seven
                // above it.
                Button Button_H = AddElement<Button>(new Button("H", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (55f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.H_Text = this.AddElement<TextLabel>(new TextLabel("H", "h", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (35f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (312f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_H.Interact += new EventHandler(H_Interact);
                // J at +160, one step right of H.
                Button Button_J = AddElement<Button>(new Button("J", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (160f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.J_Text = this.AddElement<TextLabel>(new TextLabel("J", "j", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (140f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (312f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_J.Interact += new EventHandler(J_Interact);
                // K at +265.
                Button Button_K = AddElement<Button>(new Button("K", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (265f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.K_Text = this.AddElement<TextLabel>(new TextLabel("K", "k", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (245f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (312f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_K.Interact += new EventHandler(K_Interact);
                // L is the rightmost home-row key at +370, in the same column as Zero.
                Button Button_L = AddElement<Button>(new Button("L", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (370f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (285f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.L_Text = this.AddElement<TextLabel>(new TextLabel("L", "l", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (350f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (315f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_L.Interact += new EventHandler(L_Interact);

                // Top letter row, 390 scaled units up: Q W E R T Y U I O P at -525 to +420, with Y
                // on the centre line like B on the bottom row.
                Button Button_Y = AddElement<Button>(new Button("Y", new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Y_Text = this.AddElement<TextLabel>(new TextLabel("Y", "y", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (17f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_Y.Interact += new EventHandler(Y_Interact);
                // T one step left of Y at -105.
                Button Button_T = AddElement<Button>(new Button("T", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (105f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.T_Text = this.AddElement<TextLabel>(new TextLabel("T", "t", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (125f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_T.Interact += new EventHandler(T_Interact);
                // R at -210, with its caption slightly further left at -235.
                Button Button_R = AddElement<Button>(new Button("R", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (210f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.R_Text = this.AddElement<TextLabel>(new TextLabel("R", "r", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (235f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_R.Interact += new EventHandler(R_Interact);
                // E at -315.
                Button Button_E = AddElement<Button>(new Button("E", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (315f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.E_Text = this.AddElement<TextLabel>(new TextLabel("E", "e", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (335f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_E.Interact += new EventHandler(E_Interact);
                // W at -420.
                Button Button_W = AddElement<Button>(new Button("W", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (420f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.W_Text = this.AddElement<TextLabel>(new TextLabel("W", "w", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (440f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_W.Interact += new EventHandler(W_Interact);
                // Q is the leftmost top-row key at -525.
                Button Button_Q = AddElement<Button>(new Button("Q", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (525f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Q_Text = this.AddElement<TextLabel>(new TextLabel("Q", "q", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (545f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_Q.Interact += new EventHandler(Q_Interact);
                // U, I, O and P continue right of Y at +105, +210, +315 and +420.
                Button Button_U = AddElement<Button>(new Button("U", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (105f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.U_Text = this.AddElement<TextLabel>(new TextLabel("U", "u", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (85f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_U.Interact += new EventHandler(U_Interact);
                Button Button_I = AddElement<Button>(new Button("I", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (210f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.I_Text = this.AddElement<TextLabel>(new TextLabel("I", "i", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (190f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_I.Interact += new EventHandler(I_Interact);
                Button Button_O = AddElement<Button>(new Button("O", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (315f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.O_Text = this.AddElement<TextLabel>(new TextLabel("O", "o", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (295f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_O.Interact += new EventHandler(O_Interact);
                Button Button_P = AddElement<Button>(new Button("P", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (420f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (390f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.P_Text = this.AddElement<TextLabel>(new TextLabel("P", "p", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (400f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (410f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_P.Interact += new EventHandler(P_Interact);
                // Digit row, 495 scaled units up, holding 1 to 0 at -575 to +370. Its columns line
                // up with the home row, so Two sits above A and Zero above L.
                Button Button_6 = AddElement<Button>(new Button("Six", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (50f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Six_Text = this.AddElement<TextLabel>(new TextLabel("Six", "6", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (70f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_6.Interact += new EventHandler(Six_Interact);
                // Five at -155, above F.
                Button Button_5 = AddElement<Button>(new Button("Five", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (155f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Five_Text = this.AddElement<TextLabel>(new TextLabel("Five", "5", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (175f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_5.Interact += new EventHandler(Five_Interact);
                // Four at -260, above D.
                Button Button_4 = AddElement<Button>(new Button("Four", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (260f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Four_Text = this.AddElement<TextLabel>(new TextLabel("Four", "4", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (280f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_4.Interact += new EventHandler(Four_Interact);
                // Three at -365, above S.
                Button Button_3 = AddElement<Button>(new Button("Three", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (365f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Three_Text = this.AddElement<TextLabel>(new TextLabel("Three", "3", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (385f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_3.Interact += new EventHandler(Three_Interact);
                                // Two at -470, above A.
                                Button Button_2 = AddElement<Button>(new Button("Two", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (470f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Two_Text = this.AddElement<TextLabel>(new TextLabel("Two", "2", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (490f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_2.Interact += new EventHandler(Two_Interact);
                // One is the leftmost key on the whole keyboard at -575, one step left of Two,
                // with no home-row key below it.
                Button Button_1 = AddElement<Button>(new Button("One", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (575f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.One_Text = this.AddElement<TextLabel>(new TextLabel("One", "1", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) - (595f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_1.Interact += new EventHandler(One_Interact);
                // Seven at +55, above H; its caption is offset 15 units left instead of the usual
                // 20.
                Button Button_7 = AddElement<Button>(new Button("Seven", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (55f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Seven_Text = this.AddElement<TextLabel>(new TextLabel("Seven", "7", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (40f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_7.Interact += new EventHandler(Seven_Interact);
                // Eight at +160, above J.
                Button Button_8 = AddElement<Button>(new Button("Eight", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (160f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Eight_Text = this.AddElement<TextLabel>(new TextLabel("Eight", "8", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (140f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_8.Interact += new EventHandler(Eight_Interact);
                // Nine at +265, above K.
                Button Button_9 = AddElement<Button>(new Button("Nine", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (265f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Nine_Text = this.AddElement<TextLabel>(new TextLabel("Nine", "9", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (245f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_9.Interact += new EventHandler(Nine_Interact);
                // Zero at +370, above L and one slot left of Backspace.
                Button Button_0 = AddElement<Button>(new Button("Zero", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (370f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (495f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("KeyboardButtonSmall"), this, new Vector2(2), Game.WidthMultiplier, Game.HeightMultiplier));
                this.Zero_Text = this.AddElement<TextLabel>(new TextLabel("Zero", "0", "Debug", new Point((int)((UnrealEstateGame.ViewportWidth / 2) + (350f * Game.WidthMultiplier)), (int)((UnrealEstateGame.ViewportHeight - (515f * Game.HeightMultiplier)))), Color.Black, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button_0.Interact += new EventHandler(Zero_Interact);
            }
        }

        /// <summary>
        /// Appends A or a depending on Upper, but only while the text has at most MaxChars
        /// characters. In the uppercase branch it also clears Upper and sets all 26 captions back
        /// to lowercase, so shift applies to a single letter. Example: with Upper true, "Bo"
        /// becomes "BoA" and the captions turn lowercase; pressing A again gives "BoAa". When the
        /// text is already 10 long nothing happens, not even the shift reset, so after a backspace
        /// the next accepted letter is still uppercase.
        /// </summary>
        private void A_Interact(object sender, EventArgs e)
        {
            // The length check comes before the case branch, so a full text ignores the press
            // whatever Upper is.
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "A";
                    // Upper is cleared here, after the letter is appended, which is what makes
                    // shift one-shot.
                    this.Upper = false;
                    // These are the same 26 assignments as the lowercase branch of Shift_Interact;
                    // changing a caption means changing it there and in every letter handler.
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                }
                else
                {
                    // In the lowercase path Upper is already false, so the captions are already
                    // lowercase and need no update.
                    TextBox.Text += "a";
                }
            }

        }
        /// <summary>
        /// Adds a space under the same length guard. Upper is left alone, so a pending shift still
        /// applies to the next letter. Spaces count towards the limit, and a name made only of
        /// spaces still passes the non-empty check in Ok_Interact.
        /// </summary>
        private void Space_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += " ";
            }
        }

        /// <summary>
        /// Toggles Upper and relabels all 26 letter keys to match. Pressing it twice restores
        /// lowercase without typing anything. It never touches TextBox, so it still works when the
        /// text is full.
        /// </summary>
        private void Shift_Interact(object sender, EventArgs e)
        {
            // Switching to uppercase: every letter caption is set to its capital so the keyboard
            // shows what the next press will type.
            if (!this.Upper)
            {
                this.Upper = true;
                this.A_Text.Text = "A";
                this.B_Text.Text = "B";
                this.C_Text.Text = "C";
                this.D_Text.Text = "D";
                this.E_Text.Text = "E";
                this.F_Text.Text = "F";
                this.G_Text.Text = "G";
                this.H_Text.Text = "H";
                this.I_Text.Text = "I";
                this.J_Text.Text = "J";
                this.K_Text.Text = "K";
                this.L_Text.Text = "L";
                this.M_Text.Text = "M";
                this.N_Text.Text = "N";
                this.O_Text.Text = "O";
                this.P_Text.Text = "P";
                this.Q_Text.Text = "Q";
                this.R_Text.Text = "R";
                this.S_Text.Text = "S";
                this.T_Text.Text = "T";
                this.U_Text.Text = "U";
                this.V_Text.Text = "V";
                this.W_Text.Text = "W";
                this.X_Text.Text = "X";
                this.Y_Text.Text = "Y";
                this.Z_Text.Text = "Z";
            }
            else
            {
                // Switching back: the captions return to the lowercase form they were created with
                // in NavigationSetup.
                this.Upper = false;
                this.A_Text.Text = "a";
                this.B_Text.Text = "b";
                this.C_Text.Text = "c";
                this.D_Text.Text = "d";
                this.E_Text.Text = "e";
                this.F_Text.Text = "f";
                this.G_Text.Text = "g";
                this.H_Text.Text = "h";
                this.I_Text.Text = "i";
                this.J_Text.Text = "j";
                this.K_Text.Text = "k";
                this.L_Text.Text = "l";
                this.M_Text.Text = "m";
                this.N_Text.Text = "n";
                this.O_Text.Text = "o";
                this.P_Text.Text = "p";
                this.Q_Text.Text = "q";
                this.R_Text.Text = "r";
                this.S_Text.Text = "s";
                this.T_Text.Text = "t";
                this.U_Text.Text = "u";
                this.V_Text.Text = "v";
                this.W_Text.Text = "w";
                this.X_Text.Text = "x";
                this.Y_Text.Text = "y";
                this.Z_Text.Text = "z";
            }
        }

        /// <summary>
        /// Removes the last character; Upper is not touched. The length check matters because
        /// String.Remove(-1) on an empty text would throw ArgumentOutOfRangeException. Example:
        /// "Anna" becomes "Ann", and pressing it on "" does nothing.
        /// </summary>
        private void Backspace_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length > 0)
            {
                // Remove with a single index keeps characters 0 to Length - 2, so exactly one
                // trailing character goes.
                TextBox.Text = TextBox.Text.Remove(TextBox.Text.Length - 1);
            }
        }

        /// <summary>
        /// B key, following the same guard-then-case pattern as A_Interact. Example: text "Ro" with
        /// Upper false becomes "Rob"; with Upper true it becomes "RoB" and the captions revert to
        /// lowercase.
        /// </summary>
        private void B_Interact(object sender, EventArgs e)
        {
            // At length 10 this check fails and both branches are skipped.
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "B";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u"; 
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";
                    

                }
                else
                {
                    TextBox.Text += "b";
                }
            }

        }
        /// <summary>
        /// V key. Example at the limit: a 9-character text plus a press gives 10 characters; a
        /// further V press is dropped.
        /// </summary>
        private void V_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                // Only in this branch is Upper reset; a lowercase v leaves all state except the
                // text unchanged.
                if (this.Upper)
                {
                    TextBox.Text += "V";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "v";
                }
            }

        }
        /// <summary>
        /// C key. Example: Shift then C on an empty text gives "C", and the next C gives "Cc",
        /// because the first press cleared Upper.
        /// </summary>
        private void C_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "C";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    

                }
                else
                {
                    TextBox.Text += "c";
                }
            }

        }
        /// <summary>
        /// X key, same guard and one-shot shift as the other letter handlers. Example: "Ma" plus x
        /// gives "Max".
        /// </summary>
        private void X_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "X";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "x";
                }
            }

        }
        /// <summary>
        /// Z key. Example: Upper true with text "Li" gives "LiZ", and Z_Text then shows "z" again
        /// along with every other caption.
        /// </summary>
        private void Z_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "Z";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "z";
                }
            }

        }
        /// <summary>
        /// N key. Example: "A" plus n gives "An"; Upper stays false because it was false before the
        /// press.
        /// </summary>
        private void N_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                // When Upper is true but the length check above has already failed, this line is
                // never reached and shift stays pending.
                if (this.Upper)
                {
                    TextBox.Text += "N";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "n";
                }
            }

        }
        /// <summary>
        /// M key. Example: Shift, then M, then m on an empty text gives "Mm".
        /// </summary>
        private void M_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "M";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "m";
                }
            }

        }
        /// <summary>
        /// G key on the home row. Example: "Gre" with Upper false becomes "Greg".
        /// </summary>
        private void G_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "G";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "g";
                }
            }
        }
        /// <summary>
        /// F key. Example: text of length 10 plus F leaves the text at 10 characters and Upper
        /// unchanged.
        /// </summary>
        private void F_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "F";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "f";
                }
            }
        }
        /// <summary>
        /// D key. Example: Shift, then Shift again, then D gives "d", since the second Shift
        /// cleared Upper before the letter.
        /// </summary>
        private void D_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "D";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "d";
                }
            }
        }
        /// <summary>
        /// S key. Example: "Ros" plus s gives "Ross".
        /// </summary>
        private void S_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "S";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "s";
                }
            }
        }
        /// <summary>
        /// H key. Example: Shift then h on "John" gives "JohnH" with lowercase captions afterwards.
        /// </summary>
        private void H_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "H";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "h";
                }
            }
        }
        /// <summary>
        /// J key. Example: Shift then J on an empty text gives "J", the usual way to start a
        /// capitalised name.
        /// </summary>
        private void J_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "J";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "j";
                }
            }

        }
        /// <summary>
        /// K key. Example: "Ni" plus k gives "Nik".
        /// </summary>
        private void K_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "K";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "k";
                }
            }
        }
        /// <summary>
        /// L key. Example: "Pau" plus l gives "Paul"; a shift pressed before typing a digit would
        /// still make this L uppercase, since digits do not clear Upper.
        /// </summary>
        private void L_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "L";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "l";
                }
            }
        }
        /// <summary>
        /// Y key on the top row. Example: "Am" plus y gives "Amy".
        /// </summary>
        private void Y_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "Y";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "y";
                }
            }
        }
        /// <summary>
        /// T key. Example: Shift, then 7, then T on "Agen" gives "Agen7T", because the digit left
        /// the shift pending.
        /// </summary>
        private void T_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "T";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "t";
                }
            }
        }
        /// <summary>
        /// R key. Example: "Pete" plus r gives "Peter".
        /// </summary>
        private void R_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "R";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "r";
                }
            }
        }
        /// <summary>
        /// E key. Example: space pressed while shift is pending does not consume it, so "Sue "
        /// followed by E gives "Sue E".
        /// </summary>
        private void E_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "E";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "e";
                }
                
            }

        }
        /// <summary>
        /// W key. Example: Upper true with "" gives "W" and clears Upper; W pressed again gives
        /// "Ww".
        /// </summary>
        private void W_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "W";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "w";
                }
            }

        }
        /// <summary>
        /// Q key. Example: with a 10-character text a Q press is ignored and a pending shift
        /// survives.
        /// </summary>
        private void Q_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "Q";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "q";
                }
            }

        }
        /// <summary>
        /// U key. Example: "Lo" plus u gives "Lou".
        /// </summary>
        private void U_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "U";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "u";
                }
            }

        }
        private void I_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "I";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";


                }
                else
                {
                    TextBox.Text += "i";
                }
            }

        }
        /// <summary>
        /// O key. Example: "Le" plus o gives "Leo".
        /// </summary>
        private void O_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "O";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "o";
                }
            }

        }
        /// <summary>
        /// P key, the last letter handler. Example: Shift then P on "" gives "P", then p gives
        /// "Pp".
        /// </summary>
        private void P_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                if (this.Upper)
                {
                    TextBox.Text += "P";
                    this.Upper = false;
                    this.A_Text.Text = "a";
                    this.B_Text.Text = "b";
                    this.C_Text.Text = "c";
                    this.D_Text.Text = "d";
                    this.E_Text.Text = "e";
                    this.F_Text.Text = "f";
                    this.G_Text.Text = "g";
                    this.H_Text.Text = "h";
                    this.I_Text.Text = "i";
                    this.J_Text.Text = "j";
                    this.K_Text.Text = "k";
                    this.L_Text.Text = "l";
                    this.M_Text.Text = "m";
                    this.N_Text.Text = "n";
                    this.O_Text.Text = "o";
                    this.P_Text.Text = "p";
                    this.Q_Text.Text = "q";
                    this.R_Text.Text = "r";
                    this.S_Text.Text = "s";
                    this.T_Text.Text = "t";
                    this.U_Text.Text = "u";
                    this.V_Text.Text = "v";
                    this.W_Text.Text = "w";
                    this.X_Text.Text = "x";
                    this.Y_Text.Text = "y";
                    this.Z_Text.Text = "z";

                    
                }
                else
                {
                    TextBox.Text += "p";
                }
            }

        }








        /// <summary>
        /// Digit handlers append their digit under the same length guard and never read or change
        /// Upper, so a shift pressed before a digit still applies to the next letter. Example: "Ab"
        /// plus 1 gives "Ab1".
        /// </summary>
        private void One_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "1";
            }
        }
        /// <summary>
        /// Two key. Example: "R" plus 2 gives "R2".
        /// </summary>
        private void Two_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "2";
            }
        }
        /// <summary>
        /// Three key. Example: at length 10 the press is ignored.
        /// </summary>
        private void Three_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "3";
            }
        }
        /// <summary>
        /// Four key. Example: "Ace" plus 4 gives "Ace4".
        /// </summary>
        private void Four_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "4";
            }
        }
        /// <summary>
        /// Five key. Example: a 9-character text plus 5 reaches the 10-character maximum.
        /// </summary>
        private void Five_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "5";
            }
        }
        /// <summary>
        /// Six key. Example: "" plus 6 gives "6", which is enough for the non-empty check on
        /// commit.
        /// </summary>
        private void Six_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "6";
            }
        }
        /// <summary>
        /// Seven key. Example: "Bond00" plus 7 gives "Bond007".
        /// </summary>
        private void Seven_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "7";
            }
        }
        /// <summary>
        /// Eight key. Example: "K" plus 8 gives "K8".
        /// </summary>
        private void Eight_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "8";
            }
        }
        /// <summary>
        /// Nine key. Example: "Cloud" plus 9 gives "Cloud9".
        /// </summary>
        private void Nine_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "9";
            }
        }
        /// <summary>
        /// Zero key. Example: "Player" plus 0 gives "Player0".
        /// </summary>
        private void Zero_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length <= MaxChars)
            {
                TextBox.Text += "0";
            }
        }


        /// <summary>
        /// Commits the name only when the text is non-empty. With an empty text the press does
        /// nothing: the popup stays open and the other screens stay blocked.
        /// </summary>
        private void Ok_Interact(object sender, EventArgs e)
        {

            if (TextBox.Text.Length > 0)
            {
                RunSaveAndCloseRoutine();
            }
        }

        /// <summary>
        /// Overrides the base screen's advance handler with the same non-empty check as
        /// Ok_Interact, so both routes end in RunSaveAndCloseRoutine.
        /// </summary>
        public override void Advance_Interact(object sender, EventArgs e)
        {
            if (TextBox.Text.Length > 0)
            {
                RunSaveAndCloseRoutine();
            }
        }

        /// <summary>
        /// Commits the name and closes the popup. The screen is removed by the fixed name
        /// EnterName, so it must be registered under that name for the removal to take effect.
        /// Game.Save is set last, after every config entry for this commit has been written.
        /// </summary>
        private void RunSaveAndCloseRoutine()
        {

            // Removal happens before the unblock loop below, so that loop walks only the screens
            // that remain once this one is gone.
            Game.Screens.RemoveScreen("EnterName");
            // The same text is kept in memory on Game and in the config under PlayerName.
            Game.PlayerName = TextBox.Text;
            Game.Configs.Add("PlayerName", TextBox.Text);
            // The click sound plays only when sounds are enabled; it is looked up by name in the
            // renderer's asset cache.
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }

            // Undoes the constructor's blocking for every screen now in the list, including
            // screens added after the popup opened.
            foreach (Screen Screen in Game.Screens.GetScreenList())
            {
                Screen.InputBlocked = false;
            }

            // A player ID is created only when none is stored yet, so committing another name
            // later keeps the same ID.
            if (Game.Configs.GetValue("PlayerID") == null)
            {
                Game.Configs.Add("PlayerID", Guid.NewGuid().ToString());
            }

            // InstructionsRead is stored as a string, and a null result means the key has never
            // been written.
            string temp = Game.Configs.GetValue("InstructionsRead");

            // A missing value or "false" both store "false" and queue the HaveYouPlayed screen;
            // any other stored value skips it, so the follow-up screen is not added again once the
            // flag has been set to something else.
            if (temp == null || temp == "false")
            {
                Game.Configs.Add("InstructionsRead", "false");
                // This screen is added after the unblock loop, so that loop does not touch it.
                Screens.AddScreen(new HaveYouPlayed("HaveYouPlayed", Game), false);
            }

            // Raised only after every config entry for this commit is in place.
            Game.Save = true;
        }


        /// <summary>
        /// Per-frame update. The TextBox is updated with the frame time, and then the base screen
        /// update runs. The caller's doGestures value is replaced by the build check, so the base
        /// update is told to process gestures only on Android or iOS builds.
        /// </summary>
        public override void Update(GameTime time, JallaNo.JaldeBex.GUI.ScreenUpdate.InputStates inputs, List<GestureSample> gestures, bool doGestures)
        {
            // Reads TextBox, so NavigationSetup must have run before the first Update.
            this.TextBox.Update(time);
            doGestures = (Game.AndroidBuild || Game.IosBuild);
            base.Update(time, inputs, gestures, doGestures); // update the screen
        }


    }
}
