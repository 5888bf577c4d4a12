/*
 * Flies a fireball in a straight line toward a target point. Once broken, it shows a break
 * animation while drifting with the scroll. Level sets HasBroken on hits and removes the
 * projectile when BreakTexture's animation ends; Update moves it and Draw picks the animation by
 * that flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LudumDareGame21
{
    public class Projectile
    {
        public Vector2 Position;
        Vector2 Target;

        public Rectangle CollisionBox;

        public AnimatedTexture Texture;
        public AnimatedTexture BreakTexture;

        float MoveSpeed = .5f;

        public bool HasBroken = false;

        public Projectile(ContentManager content, Vector2 position, Vector2 target)
        {
            Position = position;
            // Stored as the offset from the start to the target; at MoveSpeed 0.5 the fireball
            // covers that offset in two seconds of elapsed time and then keeps going past it.
            Target = target - Position;

            Texture = new AnimatedTexture(Vector2.Zero, 0f, 1f, 0f);
            Texture.Load(content, @"Sprites/Fireball", 2, 10);

            BreakTexture = new AnimatedTexture(Vector2.Zero, 0f, 1f, 0f);
            BreakTexture.Load(content, @"Sprites/FireballBreak", 2, 10);

            // The width is one frame of the sprite strip.
            CollisionBox = new Rectangle(0, 0, Texture.Texture.Width / Texture.framecount, Texture.Texture.Height);
        }

        public void Update(float elapsed, int scrollSpeed)
        {
            if (!HasBroken)
            {
                Position += Target * MoveSpeed * elapsed;
                // The box is not updated after breaking, so it stays where the hit happened while
                // Position drifts.
                CollisionBox.Location = new Point((int)Position.X, (int)Position.Y);
            }
            else
                Position.X += scrollSpeed;

            
        }
        public void Draw(SpriteBatch spriteBatch, float elapsed)
        {
            if (!HasBroken)
                Texture.DrawFrame(spriteBatch, Position, Color.White, elapsed, false);
            else if (HasBroken)
                BreakTexture.DrawFrame(spriteBatch, Position, Color.White, elapsed, false);

        }


    }
}
