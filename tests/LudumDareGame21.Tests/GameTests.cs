/*
 * Tests drive one shared game through its menu, help, play and ending states, checking both game
 * state and pixels read back from the back buffer. ScreenGame copies each frame into Screen,
 * GameFixture builds and starts it once, and each test then builds a Level directly and advances
 * it with Step, one sixtieth of a second per call. Game1.state and Game1.ending are static and
 * outlive a test, so Dispose puts them back to Menu and Good after every test. Pixel checks index
 * the 800-wide screen as y * 800 + x.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace LudumDareGame21.Tests
{
    /// <summary>
    /// Game1 as the program runs it, keeping what each frame drew before it is presented.
    /// </summary>
    public class ScreenGame : Game1
    {
        /// <summary>
        /// GetBackBufferData fills this row by row and needs the buffer's full size, so pixel (400,
        /// 300) sits at 300 * 800 + 400 = 240400.
        /// </summary>
        public Color[] Screen = new Color[800 * 600];

        protected override void EndDraw()
        {
            // This runs before base.EndDraw presents the frame, so Screen holds exactly what that
            // frame drew.
            GraphicsDevice.GetBackBufferData(Screen);
            base.EndDraw();
        }
    }

    /// <summary>
    /// One Game1 for all tests (OpenAL can't start again in the same process once a game is disposed),
    /// initialised by RunOneFrame.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly ScreenGame Game = new ScreenGame();

        public GameFixture()
        {
            // RunOneFrame runs Initialize and LoadContent and then one update and draw, so Content
            // and GraphicsDevice are ready before any test uses them.
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    /// <summary>
    /// Each run is built as the menu builds it. Keys and clicks can't be fed in, so a test starts at
    /// the public member that the key or click leads to.
    /// </summary>
    public class GameTests : IClassFixture<GameFixture>, IDisposable
    {
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);
        readonly ScreenGame game;

        public GameTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        public void Dispose()
        {
            Game1.state = GameState.Menu;
            Game1.ending = Ending.Good;
        }

        Level NewLevel()
        {
            // A fresh level is started in the Playing state, as the menu would; the ending test
            // waits for Game1.state to leave Playing.
            Game1.state = GameState.Playing;
            return new Level(game.Services, 0);
        }

        static void Step(Level level, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                level.Update(new GameTime(TimeSpan.Zero, Frame), (float)Frame.TotalSeconds, false);
        }

        static void StepUntil(Level level, Func<bool> done, int mostFrames)
        {
            // done is checked before each step, so a condition that already holds takes no steps;
            // if it still fails after mostFrames steps, the assert below fails the test.
            for (int i = 0; i < mostFrames && !done(); i++)
                Step(level);
            Assert.True(done());
        }

        Color TexelOf(string asset, int x, int y)
        {
            Texture2D texture = game.Content.Load<Texture2D>(asset);
            Color[] texel = new Color[1];
            texture.GetData(0, new Rectangle(x, y, 1, 1), texel, 0, 1);
            return texel[0];
        }

        // True when white text was drawn somewhere in rows top to bottom.
        static bool HasText(Color[] screen, int top, int bottom)
        {
            // Rows run from top up to but not including bottom; for example, top 580 and bottom
            // 600 scan indices 464000 to 479999. Each channel must exceed 200 for the pixel to
            // count as white.
            for (int i = top * 800; i < bottom * 800; i++)
                if (screen[i].R > 200 && screen[i].G > 200 && screen[i].B > 200) return true;
            return false;
        }

        [Fact]
        public void StartsOnTheMenuAndDrawsIt()
        {
            Assert.Equal(GameState.Menu, Game1.state);
            game.RunOneFrame();
            // The screen's centre pixel must match the menu sprite's texel at (400, 320), and the
            // bottom 20 rows must hold text.
            Assert.Equal(TexelOf("Sprites/menu", 400, 320), game.Screen[300 * 800 + 400]);
            Assert.True(HasText(game.Screen, 580, 600));
        }

        [Fact]
        public void HelpScreenDrawsAllItsText()
        {
            Game1.state = GameState.Help;
            game.RunOneFrame();

            // Each entry checks a 30-row band starting at that y.
            foreach (int top in new[] { 0, 50, 140, 190, 500 })
                Assert.True(HasText(game.Screen, top, top + 30), "no text at y " + top);
        }

        [Fact]
        public void NewRunStartsOnTheFloorWithFullLootAndTwoMinutes()
        {
            Level level = NewLevel();
            Player player = level.Player;

            // The player's box is centred on x = 400 and its bottom rests on the bottom of the
            // play area.
            Assert.Equal(400, player.CollisionBox.Width / 2 + (int)player.Position.X);
            Assert.Equal(level.PlayBounds.Bottom, (int)player.Position.Y + player.CollisionBox.Height);
            Assert.Equal(100000, player.Loot);
            Assert.Equal(TimeSpan.FromMinutes(2), level.LevelTimer);

            // This draws outside a game frame, so EndDraw never fills Screen; the back buffer is
            // read directly instead.
            level.Draw(new SpriteBatch(game.GraphicsDevice), game.Content.Load<SpriteFont>("Font/bitmapFont"), 0f);
            Color[] screen = new Color[800 * 600];
            game.GraphicsDevice.GetBackBufferData(screen);
            // Screen pixel (372, 22) must equal coin texel (12, 12), which is where the coin lands
            // if it is drawn unscaled with its corner at (360, 10).
            Assert.Equal(TexelOf("Sprites/CoinLarge", 12, 12), screen[22 * 800 + 372]);
            Assert.True(HasText(screen, 0, 40));
        }

        [Fact]
        public void PlayerFallsToTheFloorAndStaysInsideThePlayArea()
        {
            Level level = NewLevel();
            Player player = level.Player;
            // The player starts at the top-right corner; after 180 frames, or three seconds, it
            // must be clamped against the right edge and resting on the floor.
            player.Position = new Vector2(level.PlayBounds.Right, level.PlayBounds.Top);

            for (int i = 0; i < 180; i++)
            {
                Step(level);
                Assert.True(level.PlayBounds.Contains(player.CollisionBox));
            }
            Assert.Equal(level.PlayBounds.Bottom, player.CollisionBox.Bottom);
            Assert.Equal(level.PlayBounds.Right, player.CollisionBox.Right);
        }

        [Fact]
        public void ThrownSwordReachesTheCursorKillsABatAndComesBack()
        {
            Level level = NewLevel();
            Player player = level.Player;
            level.Cursor.Position = new Vector2(200, 200);
            player.ThrowSword();
            Sword sword = player.Sword;
            // A second throw while the sword is out must leave the same sword in play.
            player.ThrowSword();
            Assert.Same(sword, player.Sword);

            // The bat is placed 25 pixels right of and below the player, in the sword's path just
            // after the throw.
            Enemy bat = new Enemy(level, (int)player.Position.X + 25, (int)player.Position.Y + 25);
            level.EnemyList.Add(bat);
            StepUntil(level, () => !bat.IsAlive, 10);
            Assert.Equal(sword.SwordSpeed.X, bat.Velocity.X);
            // The killed bat takes the sword's speed, plus 6 × 1/60 = 0.1 on Y from one further
            // frame, compared to 3 decimals.
            Assert.Equal(sword.SwordSpeed.Y + 6 * (float)Frame.TotalSeconds, bat.Velocity.Y, 3);

            // The sword turns back only once its point 25 pixels in lies within 2 pixels of the
            // cursor at (200, 200).
            StepUntil(level, () => sword.Returning, 600);
            Assert.InRange(sword.Position.X + 25, 198, 202);
            Assert.InRange(sword.Position.Y + 25, 198, 202);

            // The player clears Sword when the sword comes back within 20 pixels.
            StepUntil(level, () => player.Sword == null, 600);
            Assert.InRange(sword.Position.X - player.Position.X, -20, 20);
            Assert.InRange(sword.Position.Y - player.Position.Y, -20, 20);
        }

        [Fact]
        public void HitCostsLootOnceASecondAndABlockHitsOnlyOnce()
        {
            Level level = NewLevel();
            Player player = level.Player;

            player.TakeAHit();
            Step(level, 40);
            player.TakeAHit();
            // The second hit, 40 frames after the first, is ignored, so only 10000 is lost and one
            // burst of 6 particles exists.
            Assert.Equal(90000, player.Loot);
            Assert.Equal(6, level.ParticleList.Count);

            Step(level, 21);
            // After 61 frames in all, more than a second, a hit costs loot again.
            player.TakeAHit();
            Assert.Equal(80000, player.Loot);

            Obstacle block = new Obstacle((int)player.Position.X + 40, level.PlayBounds.Bottom, level);
            level.ObstacleList.Add(block);
            for (int i = 0; i < 20; i++)
            {
                // Invulnerability is cleared on every frame of the overlap, so the single extra
                // loss shows that a block hits only once.
                player.InvulnerabilityTime = 0;
                Step(level);
            }
            Assert.True(block.CollisionBox.Intersects(player.CollisionBox));
            Assert.Equal(70000, player.Loot);
        }

        [Fact]
        public void PauseFreezesTheTimerAndEverythingOnScreen()
        {
            Level level = NewLevel();
            // Ninety frames give enemies and obstacles time to appear.
            Step(level, 90);
            Assert.NotEmpty(level.EnemyList);
            Assert.NotEmpty(level.ObstacleList);
            // Raising the player into the air means a paused level must also stop its fall.
            level.Player.Position.Y = level.PlayBounds.Top;

            level.Paused = true;
            TimeSpan timer = level.LevelTimer;
            Vector2 player = level.Player.Position, bat = level.EnemyList[0].Position, block = level.ObstacleList[0].Position;
            Step(level, 60);

            Assert.Equal(timer, level.LevelTimer);
            Assert.Equal(player, level.Player.Position);
            Assert.Equal(bat, level.EnemyList[0].Position);
            Assert.Equal(block, level.ObstacleList[0].Position);
        }

        [Fact]
        public void EndingsFollowTheLootLeft()
        {
            Level level = NewLevel();
            level.Player.Loot = 0;
            Step(level);
            Assert.Equal(GameState.EndingScreen, Game1.state);
            Assert.Equal(Ending.Loss, Game1.ending);
            game.RunOneFrame();
            Assert.Equal(TexelOf("Sprites/LoseEnding", 400, 300), game.Screen[300 * 800 + 400]);
            Assert.True(HasText(game.Screen, 560, 600));

            level = NewLevel();
            Player player = level.Player;
            // With the timer at zero and loot held at 60000, the run goes on until the player has
            // walked off the left edge and the state leaves Playing, for at most 3000 frames.
            level.LevelTimer = TimeSpan.Zero;
            for (int i = 0; i < 3000 && Game1.state == GameState.Playing; i++)
            {
                player.Loot = 60000;
                Step(level);
            }
            Assert.Equal(Ending.Good, Game1.ending);
            Assert.True(player.CollisionBox.Right < level.PlayBounds.Left);

            Game1.state = GameState.Playing;
            // The same finished level with only 50000 loot gives the Crap ending on the next step.
            player.Loot = 50000;
            Step(level);
            Assert.Equal(GameState.EndingScreen, Game1.state);
            Assert.Equal(Ending.Crap, Game1.ending);
        }

        [Fact]
        public void FireballsBreakOnTheSwordOnBlocksAndAtTheFloorOnly()
        {
            Level level = NewLevel();
            level.Cursor.Position = new Vector2(300, 100);
            level.Player.ThrowSword();
            // After 60 frames the sword is still out, so its box can hold a fireball.
            Step(level, 60);
            Sword sword = level.Player.Sword;

            Obstacle block = new Obstacle(200, level.PlayBounds.Bottom, level);
            level.ObstacleList.Add(block);
            Step(level);
            Projectile onSword = Fireball(level, sword.CollisionBox.Center);
            Projectile onBlock = Fireball(level, block.CollisionBox.Center);
            Projectile atFloor = Fireball(level, new Point(60, level.PlayBounds.Bottom - 10));
            Projectile inAir = Fireball(level, new Point(500, 250));
            Step(level);

            Assert.True(onSword.HasBroken);
            Assert.True(onBlock.HasBroken && block.HasHit);
            Assert.True(atFloor.HasBroken);
            // A fireball in open air well above the floor must stay whole.
            Assert.False(inAir.HasBroken);
        }

        // A fireball that stays where it is: its target is its own spot.
        static Projectile Fireball(Level level, Point at)
        {
            Vector2 position = new Vector2(at.X, at.Y);
            // Passing the same point as position and target keeps the fireball still.
            Projectile fireball = new Projectile(level.Content, position, position);
            level.ProjectileList.Add(fireball);
            return fireball;
        }

        [Fact]
        public void LootStopsAtZeroAndDropsNoCoinsOnceGone()
        {
            Level level = NewLevel();
            Player player = level.Player;
            player.Loot = 5000;
            player.TakeAHit();
            // A hit larger than the remaining 5000 leaves the loot at zero, not below.
            Assert.Equal(0, player.Loot);
            Assert.Equal(6, level.ParticleList.Count);

            player.InvulnerabilityTime = 0;
            player.TakeAHit();
            Assert.Equal(0, player.Loot);
            // Once loot is zero, a further hit drops no coins, so the count stays at the first
            // hit's 6.
            Assert.Equal(6, level.ParticleList.Count);
        }
    }
}
