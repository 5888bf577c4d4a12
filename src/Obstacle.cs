/*
 * A 50x50 block that moves by scrollSpeed on each Update and keeps its collision box on its
 * position. Once HasHit is set, it draws a two-frame break animation instead of its still texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDareGame21
{
    public class Obstacle
    {
        public Vector2 Position;
        public Rectangle CollisionBox;

        Texture2D Texture;

        public AnimatedTexture BreakTexture;

        public bool HasHit = false;

        public Obstacle(int x, int y, Level level)
        {
            CollisionBox = new Rectangle(0, 0, 50, 50);
            // The given x,y is the block's bottom-right corner: (400,550) gives a top-left corner
            // of (350,500).
            Position = new Vector2(x - CollisionBox.Width, y - CollisionBox.Height);
            Texture = level.Content.Load<Texture2D>("Sprites/BlockSheet");
            BreakTexture = new AnimatedTexture(Vector2.Zero, 0f, 1f, 0f);
            BreakTexture.Load(level.Content, "Sprites/BlockBreak", 2, 10);
            
        }

        public void Update(int scrollSpeed)
        {
            Position.X += scrollSpeed;
            // The box follows Position, truncated to whole pixels.
            CollisionBox.Location = new Point((int)Position.X, (int)Position.Y);
        }
        public void Draw(SpriteBatch spriteBatch, float elapsed)
        {
            if (!HasHit)spriteBatch.Draw(Texture, Position, Color.White);
            else
                BreakTexture.DrawFrame(spriteBatch, Position, Color.White, elapsed, false);
        }


    }
}
