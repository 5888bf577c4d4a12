/*
 * Runs one play session. It owns a content manager, the player, the dragon, the cursor, and lists
 * of enemies, particles, obstacles and projectiles that other classes append to. Each frame Update
 * toggles pause on Escape, counts down a two-minute timer, updates the actors, spawns and culls
 * list items, and scrolls the background; Draw then renders everything plus the HUD in one sprite
 * batch. Once the timer runs out, spawning stops and the end background scrolls in. Reaching the
 * end halts scrolling, and Game1's ending is set when the player passes the left edge or loot
 * reaches zero.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace LudumDareGame21
{
    public class Level : IDisposable
    {
        //Content
        public ContentManager
            Content;

        //Sprites
        Texture2D
            ScrollingBackground1,
            ScrollingBackgroundEnd,
            PauseScreen,
            CoinLargeTexture,
            CoinSmallTexture,
            ObstacleTexture;

        public SoundEffect
            HitSound,
            JumpSound;

        public Player Player;
        public Dragon Dragon;
        public Cursor Cursor;

        /// <summary>
        /// Pixels per frame the background moves right; also passed to obstacles, enemies,
        /// particles and projectiles, and set to zero once AtEnd is true.
        /// </summary>
        int ScrollSpeed = 2;

        int LevelIndex;

        public bool
            Paused = false;
        /// <summary>
        /// Set only by UpdateScrollingBackground when the end background reaches X 0, and never set
        /// back to false here.
        /// </summary>
        bool
            AtEnd = false;
        /// <summary>
        /// Counts down from two minutes of game time while unpaused and keeps going negative; its
        /// sign decides spawning, the end background, the loop reset and the HUD distance.
        /// </summary>
        public TimeSpan
            LevelTimer = new TimeSpan(0, 2, 0);

        //Intervals
        float
            ObstacleInterval = 1f,
            EnemyInterval = 1f;

        /// <summary>
        /// Set in InitializeLevel to start at Y 40 with height 445, so its bottom is 485.
        /// </summary>
        public Rectangle
            PlayBounds;

        //Backgrounds
        Vector2
            BackgroundPos = new Vector2(-800, 0),
            BackgroundEndPos = new Vector2(-800, 0);

        //Lists
        public List<Enemy>
            EnemyList = new List<Enemy>();

        public List<Particle>
            ParticleList = new List<Particle>();

        public List<Obstacle>
            ObstacleList = new List<Obstacle>();

        public List<Projectile>
            ProjectileList = new List<Projectile>();

        //Constructors
        public Level(IServiceProvider serviceProvider, int levelIndex)
        {
            LevelIndex = levelIndex;

            // Each level has its own content manager, so Dispose unloads only what this level, its
            // dragon and its projectiles loaded through it.
            Content = new ContentManager(serviceProvider, "Content");
            
            // Initialize the level.
            InitializeLevel();
        }

        //Deconstructors
        public void Dispose()
        {
            Content.Unload();
        }

        //General methods
        private void InitializeLevel()
        {
            // Must be set before the actors are built, since the player is placed on its bottom
            // edge.
            PlayBounds = new Rectangle(0, 40, 800, 445);
            Player = new Player(this, 400, PlayBounds.Bottom);
            Cursor = new Cursor(this);
            Dragon = new Dragon(this, new Vector2(800, 25));

            
            // Runs after the actors are constructed, so the dragon has already loaded its sprite
            // through Content by this point.
            LoadContent();

        }
        void LoadContent()
        {
            #region Images
            ScrollingBackground1 = Content.Load<Texture2D>(@"Sprites/ScrollingBackground1");
            ScrollingBackgroundEnd = Content.Load<Texture2D>(@"Sprites/ScrollingBackgroundEnd");
            
            PauseScreen = Content.Load<Texture2D>(@"Sprites/PauseScreen");

            CoinLargeTexture = Content.Load<Texture2D>(@"Sprites/CoinLarge");
            CoinSmallTexture = Content.Load<Texture2D>(@"Sprites/CoinSmall");

            ObstacleTexture = Content.Load<Texture2D>(@"Sprites/BlockSheet");
            #endregion

            HitSound = Content.Load<SoundEffect>(@"Sounds/HitSound");
            JumpSound = Content.Load<SoundEffect>(@"Sounds/JumpSound");
        }
        public void Update(GameTime gameTime, float elapsed, bool IsWindowActive)
        {
            // Triggered rather than held, so one press flips pause once instead of on every frame
            // the key is down.
            if (InputManager.IsKeyTriggered(Keys.Escape))
            {
                if (!Paused)
                    Paused = true;
                else
                    Paused = false;
            }

            if (!Paused)
            {
                LevelTimer -= gameTime.ElapsedGameTime;

                // At the end, scrolling stops and the ending is decided once the player's right
                // edge has moved past the left edge of the play area.
                if (AtEnd)
                {
                    ScrollSpeed = 0;
                    if(Player.Position.X + Player.CollisionBox.Width < PlayBounds.Left)
                     DetermineEnding();
                }

                // Zero loot is a loss at any moment, but the rest of this frame's Update still
                // runs after the state changes.
                if (Player.Loot == 0)
                {
                    Game1.ending = Ending.Loss;
                    Game1.state = GameState.EndingScreen;
                }

                // The actors receive AtEnd so that they can switch to their end-of-level
                // behaviour.
                Player.Update(elapsed, PlayBounds, AtEnd);
                Dragon.Update(elapsed, PlayBounds, AtEnd);
                Cursor.Update(IsWindowActive, PlayBounds);


                #region Enemies
                UpdateEnemies(elapsed);
                #endregion

                #region Particles
                UpdateParticles(elapsed);
                #endregion

                #region Obstacles
                UpdateObstacles(elapsed);
                #endregion

                #region Projectiles
                UpdateProjectiles(elapsed);
                #endregion

                //Scroll background
                UpdateScrollingBackground();
            }
        }

        private void DetermineEnding()
        {
            // For example, 59999 loot gives the Crap ending and 60000 gives Good.
            if (Player.Loot >= 60000)
            {
                Game1.ending = Ending.Good;
            } else {
                Game1.ending = Ending.Crap;
            }
            Game1.state = GameState.EndingScreen;
        }

        private void UpdateObstacles(float elapsed)
        {
            //Add a wall, so that we have one
            if (!AtEnd && LevelTimer.TotalSeconds >= 0)
                PlaceObstacleRandomly(elapsed);

            // The index is decremented on removal so the item that shifts into slot i is not
            // skipped.
            for (int i = 0; i < ObstacleList.Count; i++)
            {
                ObstacleList[i].Update(ScrollSpeed);

                // HasHit makes each obstacle hurt the player at most once; a projectile can also
                // set it, after which touching that obstacle no longer hurts.
                if (ObstacleList[i].CollisionBox.Intersects(Player.CollisionBox) &&
                    !ObstacleList[i].HasHit)
                {
                    ObstacleList[i].HasHit = true;
                    Player.TakeAHit();


                }

                // Obstacles stay in the list, still scrolling, until their break animation reports
                // it is over.
                if (ObstacleList[i].BreakTexture.IsAnimationOver)
                {
                    ObstacleList.RemoveAt(i--);
                }
            }
        }
        private void PlaceObstacleRandomly(float elapsed)
        {
            // The first obstacle arrives after one second; each later one follows a whole-number
            // wait of 2 to 5 seconds.
            ObstacleInterval -= elapsed;
            if (ObstacleInterval <= 0)
            {
                // New obstacles start at X 0 on the bottom edge, Y 485.
                ObstacleList.Add(new Obstacle(0, PlayBounds.Bottom, this));
                ObstacleInterval = Game1.random.Next(2, 6);
            }
        }

        private void UpdateProjectiles(float elapsed)
        {
            for (int i = 0; i < ProjectileList.Count; i++)
            {
                // Projectiles move before any collision tests, so this frame's hits use updated
                // boxes.
                ProjectileList[i].Update(elapsed, ScrollSpeed);

                //Player collision
                if (ProjectileList[i].CollisionBox.Intersects(Player.CollisionBox) &&
                    !ProjectileList[i].HasBroken)
                {
                    // Breaking stops its flight and stops it hurting again on later frames.
                    ProjectileList[i].HasBroken = true;
                    Player.TakeAHit();
                }

                // && binds tighter than ||, so passing the top breaks a projectile outright, while
                // passing the bottom only counts if it is unbroken; either way the flag ends up
                // true.
                if (ProjectileList[i].Position.Y < PlayBounds.Top ||
                    ProjectileList[i].Position.Y + ProjectileList[i].CollisionBox.Height > PlayBounds.Bottom &&
                    !ProjectileList[i].HasBroken)
                {
                    ProjectileList[i].HasBroken = true;
                }

                //Projectile obstacle collision
                for(int j = 0; j < ObstacleList.Count; j++)
                    if (ProjectileList[i].CollisionBox.Intersects(ObstacleList[j].CollisionBox) &&
                    !ObstacleList[j].HasHit &&
                    !ProjectileList[i].HasBroken)
                    {
                        // After this, HasBroken fails the test for later j, so one projectile
                        // breaks at most one obstacle, the first overlapping one in list order.
                        ProjectileList[i].HasBroken = true;
                        ObstacleList[j].HasHit = true;
                    }
                
                //Sword collision
                if (Player.Sword != null)
                {
                    // Sword contact only breaks the projectile; it never calls TakeAHit.
                    if (ProjectileList[i].CollisionBox.Intersects(Player.Sword.CollisionBox) && !ProjectileList[i].HasBroken)
                    {
                        ProjectileList[i].HasBroken = true;
                    }
                    
                }

                //Remove when animation ends
                if (ProjectileList[i].BreakTexture.IsAnimationOver)
                {
                    // Broken projectiles stay in the list, drifting with the scroll, until their
                    // break animation finishes.
                    ProjectileList.RemoveAt(i--);
                }
            }
        }

        private void UpdateParticles(float elapsed)
        {
            for (int i = 0; i < ParticleList.Count; i++)
            {
                ParticleList[i].Update(elapsed, ScrollSpeed, PlayBounds);

                // Particles are dropped only once they pass the right edge of the play area.
                if (ParticleList[i].Position.X > PlayBounds.Right)
                {
                    ParticleList.RemoveAt(i--);
                }
            }
        }
        private void UpdateEnemies(float elapsed)
        {
            // Spawning stops once the end is reached or the timer goes negative.
            if (!AtEnd && LevelTimer.TotalSeconds >= 0)
            PlaceEnemyRandomly(elapsed);

            for(int i = 0; i < EnemyList.Count; i++)
            {
                EnemyList[i].Update(elapsed, ScrollSpeed, PlayBounds);              

                // Only live enemies hurt, but every overlapping frame calls TakeAHit.
                if (EnemyList[i].CollisionBox.Intersects(Player.CollisionBox) && EnemyList[i].IsAlive)
                {
                    Player.TakeAHit();
                }

                // Removed when fully faded out or past the right edge.
                if (EnemyList[i].color.A <= 0 ||
                    EnemyList[i].Position.X > PlayBounds.Right)
                {
                    EnemyList.RemoveAt(i--);
                }
            }
        }
        private void PlaceEnemyRandomly(float elapsed)
        {
            EnemyInterval -= elapsed;
            if (EnemyInterval <= 0)
            {
                // Spawns 50 pixels left of the screen, at a Y from 65 to 239 (the top of 40 plus
                // 25 to 199).
                EnemyList.Add(new Enemy(this, -50, Game1.random.Next(PlayBounds.Top + 25, PlayBounds.Top + 200)));
                // The next wait is 1 to 3 whole seconds plus a fraction below 2, so between 1 and
                // just under 5 seconds.
                EnemyInterval = Game1.random.Next(1, 4) + (float)Game1.random.NextDouble() * 2;
            }
        }

        private void UpdateScrollingBackground()
        {
            // The main background loops: at speed 2 it goes from -800 to exactly 0 in 400 frames
            // and jumps back, but only while time remains, so afterwards it keeps moving right.
            if (BackgroundPos.X == 0 && LevelTimer.TotalSeconds >= 0)
            {
                BackgroundPos.X = -800;
            }
            
            // While looping, the end position stays between -1600 and -800. Once the loop stops,
            // it rises with the main background; when the main background reaches X 800 the end
            // one reaches 0, and AtEnd is set.
            if (BackgroundEndPos.X < 0)
            {
                BackgroundPos.X += ScrollSpeed;
                BackgroundEndPos.X = BackgroundPos.X - 800;
            }
            else
            {
                AtEnd = true;
            }
        }
        

        public void Draw(SpriteBatch spriteBatch, SpriteFont Font, float elapsed)
        {
            spriteBatch.Begin();

            // The end background is drawn only after time is up, and always behind the main one.
            if(LevelTimer.TotalSeconds <= 0)
            {
                spriteBatch.Draw(ScrollingBackgroundEnd, BackgroundEndPos, Color.White);
            }

            spriteBatch.Draw(ScrollingBackground1, BackgroundPos, Color.White);

            DrawObstacles(spriteBatch, elapsed);
            DrawParticles(spriteBatch, elapsed);
            DrawProjectiles(spriteBatch, elapsed);
            DrawEnemies(spriteBatch, elapsed);

            Player.Draw(spriteBatch, elapsed);
            Dragon.Draw(spriteBatch);
            Cursor.Draw(spriteBatch);

            DrawHud(spriteBatch, Font);

            spriteBatch.End();
        }

        private void DrawHud(SpriteBatch spriteBatch, SpriteFont Font)
        {
            //Paused hud
            if (Paused)
            {
                // Origin (150, 100) puts that point of the image at screen position (400, 300).
                spriteBatch.Draw(PauseScreen, new Vector2(400.0f, 300.0f), null, Color.White, 0f,
                    new Vector2(150.0f, 100.0f), 1.0f, SpriteEffects.None, 0f);
                string strPaused = "Press escape again to resume." + "\n" +
                                       "Press 'R' to restart." + "\n" +
                                       "Or press Enter to quit.";
                spriteBatch.DrawString(Font, strPaused, new Vector2(260.0f, 275.0f), Color.White, 0f, Vector2.Zero, 0.50f, SpriteEffects.None, 0);
            } 
            //Regular hud

            //Loot
            spriteBatch.DrawString(Font, "Loot: ", new Vector2(260.0f, 0.0f), Color.White, 0f, Vector2.Zero, 1.00f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "x " + Player.Loot.ToString(), new Vector2(389.0f, 16.0f), Color.White, 0f, Vector2.Zero, .50f, SpriteEffects.None, 0);
            spriteBatch.Draw(CoinLargeTexture, new Vector2(360, 10), Color.White);
            
            //Distance
            int distance = (int)LevelTimer.TotalSeconds;
            // The distance shown is the seconds remaining, held at 0 once the countdown goes
            // negative.
            if(distance < 0)
                distance = 0;
            spriteBatch.DrawString(Font, "Distance: " + distance.ToString(), Vector2.Zero, Color.White, 0f, Vector2.Zero, 1.00f, SpriteEffects.None, 0);

        }

        private void DrawProjectiles(SpriteBatch spriteBatch, float elapsed)
        {

            for (int i = 0; i < ProjectileList.Count; i++)
            {
                ProjectileList[i].Draw(spriteBatch, elapsed);
                // Animations follow Paused from Draw, because Update skips every list while the
                // game is paused.
                ProjectileList[i].Texture.Pause(Paused);
                ProjectileList[i].BreakTexture.Pause(Paused);
            }
        }
        private void DrawObstacles(SpriteBatch spriteBatch, float elapsed)
        {

            for (int i = 0; i < ObstacleList.Count; i++)
            {
                ObstacleList[i].Draw(spriteBatch, elapsed);
                ObstacleList[i].BreakTexture.Pause(Paused);
            }
        }
        private void DrawParticles(SpriteBatch spriteBatch, float elapsed)
        {
            for (int i = 0; i < ParticleList.Count; i++)
            {
                if (ParticleList[i] != null)
                {
                    switch (ParticleList[i].ParticleType)
                    {
                        // Only coin particles have a sprite here; particles of other types are
                        // updated but never drawn.
                        case @"Coin":

                            spriteBatch.Draw(CoinSmallTexture, ParticleList[i].Position, Color.White);
                            break;
                    }
                }

            }
        }
        private void DrawEnemies(SpriteBatch spriteBatch, float elapsed)
        {
            for(int i = 0; i < EnemyList.Count; i++)
            {
                EnemyList[i].Draw(spriteBatch, elapsed);

                // The enemies' animation is paused here in Draw, for the same reason as the
                // projectiles and obstacles.
                EnemyList[i].MovingTexture.Pause(Paused);
            }
        }
    }
}
