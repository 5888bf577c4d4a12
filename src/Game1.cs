/*
 * Runs the game as a state machine on the static GameState field. Update calls InputManager.Update
 * first, then handles the input for the current state. Draw switches on the same state. A Level is
 * created when the player clicks in the menu, or presses R while paused, and is released when the
 * player leaves the ending screen. Because state and ending are static, code outside this class
 * can move the game to the ending screen. DrawEnding reads level.Player.Loot, so the level must
 * still exist while that screen is shown.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace LudumDareGame21
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Level level;
        SpriteFont Font;
        SoundEffect SelectSound;
        float elapsed;

        Texture2D MenuTexture;
        Texture2D BlackBar;
        Texture2D BlackBar2;
        Texture2D GoodEnding;
        Texture2D CrapEnding;
        Texture2D LossEnding;

        /// <summary>
        /// Static, so it is reachable without a Game1 reference and is shared by every instance.
        /// </summary>
        public static GameState state = GameState.Menu;
        public static Ending ending;

        /// <summary>
        /// One shared generator, used by Particle to pick scatter targets.
        /// </summary>
        public static Random random = new Random();

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // 800x600 matches the hard-coded centre (400,300) used by Cursor and the text
            // positions in the draw methods.
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            Window.Title = "Cave Runner";
        }


        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            MenuTexture = Content.Load<Texture2D>("Sprites/menu");
            BlackBar = Content.Load<Texture2D>("Sprites/BlackBar");
            BlackBar2 = Content.Load<Texture2D>("Sprites/BlackBar2");
            GoodEnding = Content.Load<Texture2D>("Sprites/DecentEnding");
            CrapEnding = Content.Load<Texture2D>("Sprites/CrapEnding");
            LossEnding = Content.Load<Texture2D>("Sprites/LoseEnding");
            Font = Content.Load<SpriteFont>("Font/bitmapFont");
            SelectSound = Content.Load<SoundEffect>("Sounds/SelectSound");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            // level is still null if the player never left the menu.
            if (level != null)
            {
                level.Dispose();
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {

            // Seconds since the last update. It is stored so Draw can pass the same value to
            // level.Draw, which advances the animations.
            elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Refreshes input once per frame, before any triggered-key or click check.
                InputManager.Update();

                // The state blocks are separate ifs in the order Playing, Menu, EndingScreen,
                // Help. A switch to a state checked later, such as Menu to Help on F1, is handled
                // again in the same frame; a switch to a state checked earlier waits until the
                // next frame.
                if (state == GameState.Playing && level != null)
                {
                    if (level != null && level.Paused)
                    {
                        // While paused, R replaces the level with a new level 0, and the Update
                        // below then runs on that new level in the same frame.
                        if (InputManager.IsKeyTriggered(Keys.R))
                        {
                            level = null;
                            level = new Level(Services, 0);
                        }
                        if (InputManager.IsKeyTriggered(Keys.Enter)) this.Exit();
                    }
                    level.Update(gameTime, elapsed, IsActive);

                    // The system mouse is shown only while paused, because during play the virtual
                    // Cursor is drawn instead.
                    IsMouseVisible = level.Paused;
                }
                if(state == GameState.Menu)
                {
                    IsMouseVisible = true;
                    if (InputManager.IsKeyTriggered(Keys.Escape)) this.Exit();
                    if (InputManager.IsMouseButtonTriggered("Left"))
                    {
                        SelectSound.Play();
                        // Each start from the menu builds a new Level with argument 0.
                        level = new Level(Services, 0);
                        state = GameState.Playing;
                    }
                    if (InputManager.IsKeyTriggered(Keys.F1))
                    {
                        SelectSound.Play();
                        state = GameState.Help;
                    }
                
                }
                if (state == GameState.EndingScreen)
                {
                    if (InputManager.IsMouseButtonTriggered("Left"))
                    {
                        // Dropping the level is safe here because Menu drawing never touches it.
                        level = null;
                        state = GameState.Menu;
                    }
                    if (InputManager.IsKeyTriggered(Keys.Escape)) this.Exit();
                    IsMouseVisible = true;
                }
                if(state == GameState.Help)
                {
                    if (InputManager.IsKeyTriggered(Keys.Escape)) this.Exit();
                    if (InputManager.IsMouseButtonTriggered("Left"))
                    { SelectSound.Play(); state = GameState.Menu; }
                }



            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            switch(state)
            {
                case GameState.Menu:
                    DrawMenu();
                    break;
                case GameState.Help:
                    DrawHelp();
                    break;
                case GameState.Playing:
                    // Needs a non-null level. Update sets one whenever the state becomes Playing
                    // from the menu.
                    level.Draw(spriteBatch, Font, elapsed);
                    break;
                case GameState.EndingScreen:
                    DrawEnding();
                    break;
            }

            base.Draw(gameTime);
        }

        private void DrawEnding()
        {
            spriteBatch.Begin();
            string message = "";
            string message2 = "Click to return to the menu.";
            // The Good and Crap endings read level.Player.Loot. The level is cleared only in the
            // same frame that the state goes back to Menu.
            switch (ending)
            {
                case Ending.Good:
                    spriteBatch.Draw(GoodEnding, Vector2.Zero, Color.White);
                    message = "You finished with " + level.Player.Loot + " coins, you're awesome.\n";
                    break;
                case Ending.Crap:
                    spriteBatch.Draw(CrapEnding, Vector2.Zero, Color.White);
                    message = "You finished with " + level.Player.Loot + " coins. At least you got away, I guess.\n";
                    break;
                case Ending.Loss:
                    spriteBatch.Draw(LossEnding, Vector2.Zero, Color.White);
                    message = "You've lost all the loot!\n";
                    break;

            }
            spriteBatch.Draw(BlackBar2, new Vector2(0, 560), Color.White);
            // Half the measured size is the origin, so at scale 0.5 the text is centred on x 400.
            Vector2 size = Font.MeasureString(message) / 2;
            spriteBatch.DrawString(Font, message, new Vector2(400, 578), Color.White, 0f, size, 0.5f, SpriteEffects.None, 0f);
            Vector2 size2 = Font.MeasureString(message2) / 2;
            spriteBatch.DrawString(Font, message2, new Vector2(400, 588), Color.White, 0f, size2, 0.5f, SpriteEffects.None, 0f);
            spriteBatch.End();
        }

        private void DrawMenu()
        {
            spriteBatch.Begin();
            // Drawn 20 px above the top, with a black bar over the bottom.
            spriteBatch.Draw(MenuTexture, new Vector2(0, -20), Color.White);
            spriteBatch.Draw(BlackBar, new Vector2(0, 580), Color.White);
            String message = "Press F1 for Info/Help or click to start!";
            Vector2 size = Font.MeasureString(message) / 2;
            
            spriteBatch.DrawString(Font, message, new Vector2(400, 590), Color.White, 0f, size, 0.5f, SpriteEffects.None, 0f);
            spriteBatch.End();

        }

        private void DrawHelp()
        {
            spriteBatch.Begin();
            string title = "Help:";
            string title2 = "Controls:";
            // The line breaks are placed by hand to suit the half-scale drawing below.
            string message1 = "You are a dungeon raider and have decided to take on the task of capturing\nLudamdere's treasure. The aim of the game is to escape the dragon's cave with as\nmuch loot as possible. Getting hit or crashing into obstacles or bats will cause\nyou to drop your loot. Use your boomerang sword to better help you get away with\nthe treasure.";
            string message2 = "- Mouse Left: Throw sword.\n- W: Jump.\n- A and D: Move left and right.\n\n- Esc: Brings up the pause menu and unlocks the mouse from the window.\n\nThis is a game made in 48 hours for LudumDare by GalnoRex!\nIf you've played through Cave Runner please do rate and or leave a comment!";
            spriteBatch.DrawString(Font, title, new Vector2(0, 0), Color.White);
            spriteBatch.DrawString(Font, title2, new Vector2(0, 140), Color.White);
            spriteBatch.DrawString(Font, "Click to return to the menu.", new Vector2(125, 500), Color.White);
            spriteBatch.DrawString(Font, message1, new Vector2(0, 50), Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(Font, message2, new Vector2(0, 190), Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);
            spriteBatch.End();
        }

    }

    /// <summary>
    /// Picks which block in Update and which branch in Draw run.
    /// </summary>
    public enum GameState
    {
        Menu,
        Help,
        Playing,
        EndingScreen
    }

    /// <summary>
    /// Picks the background and message in DrawEnding.
    /// </summary>
    public enum Ending
    {
        Good,
        Crap,
        Loss
    }
}
