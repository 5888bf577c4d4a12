/*
 * Keeps a virtual cursor inside the play area. While the window is active, it adds the mouse's
 * offset from the screen centre (400,300) to Position and puts the system mouse back at the
 * centre. It then clamps the cursor to 25 px inside the play bounds. The mouse state comes from
 * InputManager.CurrentMouseState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LudumDareGame21
{
    public class Cursor
    {
        public Vector2 Position;

        Texture2D BasicCursor;

        public Cursor(Level level)
        {
            Position = new Vector2(400, 300);
            Mouse.SetPosition(400, 300);
            BasicCursor = level.Content.Load<Texture2D>("Sprites/BasicCursor");
        }

        public void Update(bool IsWindowActive, Rectangle playBounds)
        {
            if (IsWindowActive)
            {
                Mouse.SetPosition(400, 300);
                // The offset from the centre is the movement for this frame. A mouse at (410,295)
                // moves the cursor by (+10,-5).
                Position.X += InputManager.CurrentMouseState.X - 400;
                Position.Y += InputManager.CurrentMouseState.Y - 300;
            }

            // The clamp runs even when the window is inactive, so the cursor stays 25 px inside
            // every edge.
            Position.X = MathHelper.Clamp(Position.X, playBounds.Left + 25, playBounds.Right - 25);
            Position.Y = MathHelper.Clamp(Position.Y, playBounds.Top + 25, playBounds.Bottom - 25);

        }
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(BasicCursor, Position, Color.White);
        }
    }
}
