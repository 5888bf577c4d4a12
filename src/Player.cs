/*
 * The player character. Each Update handles movement (keys, jump, gravity and clamping to the play
 * bounds), then the sword, then invulnerability. At most one Sword exists at a time. It is thrown
 * toward level.Cursor.Position, updated each frame, and kills any living enemy it touches. Each
 * hit costs loot, scatters coins and starts a one-second invulnerability window. Draw also
 * advances the animations and pauses them while the level is paused.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace LudumDareGame21
{
    public class Player
    {
        protected Level level;
        public Level Level
        {
            get{return level;} 
        }
        public Vector2 Position;
        Vector2 Movement;
        Vector2 Velocity; 
        public AnimatedTexture RunTexture;
        public Rectangle CollisionBox;
        public float InvulnerabilityTime;
        public Sword Sword;
        AnimatedTexture SwordTexture;
        public int Loot;

        bool OnGround = false;
        
        Color color = Color.White;
        
        
        public Player(Level level, int x, int y)
        {
            this.level = level;
            RunTexture = new AnimatedTexture(Vector2.Zero,0f,1f,0f);
            RunTexture.Load(level.Content, "Sprites/PlayerRun", 2, 5);
            SwordTexture = new AnimatedTexture(Vector2.Zero, 0f, 1f, 0f);
            SwordTexture.Load(level.Content, "Sprites/SwordTexture", 4, 5);
            // The box is one animation frame wide and the full texture high.
            CollisionBox = new Rectangle(0,0, RunTexture.Texture.Width / RunTexture.framecount, RunTexture.Texture.Height);

            // The spawn x,y is the bottom centre of the box.
            Position = new Vector2(x - CollisionBox.Width / 2, y - CollisionBox.Height);
            // Starting loot. Each hit removes 10000, so ten hits empty it.
            Loot = 100000;
            InvulnerabilityTime = 0f;
        }

        public void Update(float elapsed, Rectangle playBounds, bool atEnd)
        {
            HandleMovement(elapsed, playBounds, atEnd);
            HandleSword(elapsed);
            HandleInvulnerability(elapsed);
        }

        private void HandleInvulnerability(float elapsed)
        {
            InvulnerabilityTime -= elapsed;
            // At 0 the player is drawn opaque; while invulnerable, alpha is 200.
            if(InvulnerabilityTime < 0)
            {
                color.A = 255;
                InvulnerabilityTime = 0;
            }
            else color.A = 200;
        }
        public void TakeAHit()
        {
            if (InvulnerabilityTime <= 0)
            {
                // i runs from 0 to 5 inclusive, so each hit spawns six coins, but only while there
                // is loot left.
                if(Loot > 0)for (int i = 0; i <= 5; i++)level.ParticleList.Add(new Particle(this.CollisionBox.Center, "Coin"));
                Loot -= 10000;
                InvulnerabilityTime = 1f;
                level.HitSound.Play();
                // The subtraction is clamped so loot never shows below zero.
                if (Loot < 0) Loot = 0;
            }
        }

        private void HandleSword(float elapsed)
        {
            // While a sword is out, clicks are ignored, so only one throw is active at a time.
            if(this.Sword != null)
            {
                this.Sword.Update(this, level.PlayBounds, elapsed);
                SwordCollisionCheck();
            }
            else
            {
            if (InputManager.IsMouseButtonTriggered("Left")) ThrowSword();
            }
        }

        private void HandleMovement(float elapsed, Rectangle playBounds, bool atEnd)
        {
            Movement = Vector2.Zero;
            if (InputManager.IsKeyPressed(Keys.A)) {
                Movement.X = -2;
            }
            // D is read after A, so holding both moves right at 3. Leftward speed is 2.
            if (InputManager.IsKeyPressed(Keys.D)) {
                Movement.X = 3;
            }
            // A jump needs a fresh W press and the player on the ground, and it sets an upward
            // speed of 4.
            if(InputManager.IsKeyTriggered(Keys.W) && OnGround)
            {
                Velocity.Y = -4f;
                OnGround = false;
                level.JumpSound.Play();
            }
            // At the end, the player is forced left and the horizontal clamp is skipped, so the
            // player can leave the bounds.
            if (atEnd) Movement.X = -2;
            Velocity.Y += 6 * elapsed;

            // Vertical movement is rounded to whole pixels, with ties going to the even number. A
            // speed of 0.4 moves 0, and 1.5 moves 2.
            Movement.Y += (int)Math.Round(Velocity.Y, 0);

            Position += Movement;
            if(!atEnd) Position.X = MathHelper.Clamp(Position.X, playBounds.Left, playBounds.Right - CollisionBox.Width);
            Position.Y = MathHelper.Clamp(Position.Y, playBounds.Top, playBounds.Bottom - CollisionBox.Height);
            // Landing sets the speed to 1 rather than 0, so the next frame rounds to 1 px down.
            // That step is clamped back to the floor, which keeps OnGround true.
            if ((Position.Y >= playBounds.Bottom - CollisionBox.Height))
            {
                Velocity.Y = 1f;
                OnGround = true;
            }


            CollisionBox.Location = new Point((int)Position.X, (int)Position.Y);
        }

        public void ThrowSword()
        {
            if (this.Sword == null)
            this.Sword = new Sword(this.Position, level.Cursor.Position);
        }

        public void NullifySword()
        {
            this.Sword = null;
        }

        private void SwordCollisionCheck()
        {
            // Every living enemy whose box meets the sword dies. It takes the sword's speed and
            // spins away from the sword's side.
            for (int E = 0; E < level.EnemyList.Count; E++)
            {
                if(level.EnemyList[E] != null)
                if (this.Sword != null && level.EnemyList[E].IsAlive && this.Sword.CollisionBox.Intersects(level.EnemyList[E].CollisionBox))
                {
                    Vector2 direction = GetIntersectionDepth(this.Sword.CollisionBox, level.EnemyList[E].CollisionBox);
                    // A positive depthX means the sword's centre is right of the enemy's, which
                    // sets DeathSpinLeft and makes the spin negative.
                    if (direction.X > 0) level.EnemyList[E].DeathSpinLeft = true;
                    else level.EnemyList[E].DeathSpinLeft = false;
                    level.EnemyList[E].Velocity.Y = this.Sword.SwordSpeed.Y;
                    level.EnemyList[E].Velocity.X = this.Sword.SwordSpeed.X;
                    level.EnemyList[E].IsAlive = false;
                    
                }


            }
        }


        /// <summary>
        /// Returns how far A must move to separate from B on each axis, or zero when they do not
        /// overlap. For A(0,0,20,20) and B(10,0,20,20): distanceX = -10, so depthX = -20 + 10 =
        /// -10. distanceY = 0 takes the negative branch, so depthY = -20.
        /// </summary>
        public Vector2 GetIntersectionDepth(Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
            return new Vector2(depthX, depthY);
        }

        public void Draw(SpriteBatch spriteBatch, float elapsed)
        {
            if (this.Sword != null)
            {
                SwordTexture.DrawFrame(spriteBatch, this.Sword.Position, Color.White, elapsed, false);
            }
            RunTexture.DrawFrame(spriteBatch, Position, color, elapsed, false);
            // Pausing is set after drawing, and DrawFrame already advanced the frame, so a pause
            // takes effect from the next frame.
            RunTexture.Pause(level.Paused);
            SwordTexture.Pause(level.Paused);
            
            

        }

    }
}
