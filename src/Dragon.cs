/*
 * Drives an enemy that bounces up and down inside the play area, fires projectiles at the player
 * on a random timer and hurts the player on contact. Once the level reaches its end, it flies off
 * to the right. Level owns it, calls Update and then Draw each frame, and supplies the content
 * manager, the shared projectile list and the player.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace LudumDareGame21
{
    public class Dragon
    {
        protected Level level;

        private Vector2
            Position,
            Movement;

        private Texture2D
            DragonTexture;

        public Rectangle
            CollisionBox;

        public Level Level
        {
            get
            {
                return level;
            }
        }

        /// <summary>
        /// Seconds left before the next fireball; Update counts it down by elapsed and draws a new
        /// wait after each shot.
        /// </summary>
        float FireballInterval = Game1.random.Next(4, 10);

        //Constructors
        public Dragon(Level level, Vector2 position)
        {
            this.level = level;
            
            DragonTexture = level.Content.Load<Texture2D>(@"Sprites/Dragon");
            CollisionBox = new Rectangle(0, 0, DragonTexture.Width, DragonTexture.Height);

            // Shifts left by the texture width so the right edge sits at the given X; with Level's
            // (800, 25) the dragon spans from 800 minus its width to 800.
            Position = new Vector2(position.X - CollisionBox.Width, position.Y);

        }

        //General methods
        public void Update(float elapsed, Rectangle playBounds, bool atEnd)
        {
            // The start Y of 25 is above Level's top of 40, so downward motion of 2 pixels per
            // frame begins on the first frame.
            if (Position.Y <= playBounds.Top)
                Movement.Y = 2;
            // At the bottom 2 is subtracted rather than assigned, so the speed goes from +2 to 0,
            // then to -2 if the dragon is still at or past the bottom.
            if (Position.Y + CollisionBox.Height >= playBounds.Bottom)
                Movement.Y += -2;

            if (atEnd)
            {
                Movement.X = 2;
                Movement.Y = 0;
            }

            // The box takes the position from before this frame's move, so collision trails
            // drawing by one frame.
            CollisionBox.Location = new Point((int)Position.X, (int)Position.Y);
            Position += Movement;

            // If the countdown has expired but the dragon is below Y 300, the else branch keeps
            // counting down, so the shot fires as soon as the dragon rises back.
            if (!atEnd && level.LevelTimer.TotalSeconds != 0 && FireballInterval <= 0 && Position.Y + CollisionBox.Height <= 300)
            {
                // Aims from the dragon's left-middle at the player's center, jittered on each
                // axis.
                level.ProjectileList.Add(new Projectile(level.Content,
                    new Vector2(CollisionBox.Left, CollisionBox.Center.Y),
                    new Vector2(level.Player.CollisionBox.Center.X + Game1.random.Next(-25, 25), level.Player.CollisionBox.Center.Y + Game1.random.Next(-25, 25))));
                FireballInterval = Game1.random.Next(3, 9);
            }
            else
            {
                FireballInterval -= elapsed;
            }

            // Checked every frame, so an overlap lasting several frames calls TakeAHit each time.
            if (CollisionBox.Intersects(level.Player.CollisionBox))
            {
                level.Player.TakeAHit();
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(DragonTexture, Position, Color.White);
        }
    }
}
