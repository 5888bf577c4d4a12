/*
 * Moves a thrown sword toward a target point, then back to the player, who releases it through
 * NullifySword on arrival. Each frame both phases move a fraction of the remaining gap, and that
 * fraction grows by elapsed/12, so the sword speeds up as it goes. Position is clamped to the play
 * area, and CollisionBox follows it for Level's projectile checks.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace LudumDareGame21
{
    public class Sword
    {
        /// <summary>
        /// SwordSpeed records this frame's step limited to 7 per axis; Position itself moves by the
        /// unlimited step.
        /// </summary>
        public Vector2 Position, Target, SwordSpeed;

        float MoveSpeed;
        float ReturnSpeed;

        /// <summary>
        /// A fixed 50 by 50 box; Position is its top-left corner, so the center is Position + (25,
        /// 25).
        /// </summary>
        public Rectangle CollisionBox = new Rectangle(0, 0, 50, 50);
        public bool Returning = false;

        //Constructor
        public Sword(Vector2 position, Vector2 target)
        {
            Position = position;
            Target = target;

            MoveSpeed = 0.03f;
            ReturnSpeed = 0.0f;
        }

        //Handle movement and collision
        public void Update(Player player, Rectangle playBounds, float elapsed)
        {
            //Check for end
            if(Target.X - (Position.X + CollisionBox.Width / 2) < 2 && Target.Y - (Position.Y + CollisionBox.Height / 2) < 2 && Target.X - (Position.X + CollisionBox.Width / 2) > -2 && Target.Y - (Position.Y + CollisionBox.Height / 2) > -2)
                Returning = true;

            //If not been used, move towards target
            if (!Returning)
            {
                // Arrival means the center is within 2 pixels of Target on both axes. The step is
                // MoveSpeed times the center-to-target gap; for example, 100 pixels at 0.03 moves
                // 3.
                SwordSpeed = (Target - (Position + new Vector2(25, 25))) * MoveSpeed;
                Position += (Target - (Position + new Vector2(25, 25))) * MoveSpeed;
                MoveSpeed += elapsed / 12;
            }
            else //Return towards player
            {
                // The return aims at the player's Position, not its center, and ReturnSpeed starts
                // at 0, so the first return frame does not move.
                SwordSpeed = (player.Position - Position) * ReturnSpeed;
                Position += (player.Position - Position) * ReturnSpeed;
                // Once within 20 pixels of the player on both axes, the sword is handed back.
                ReturnSpeed += elapsed / 12;

                //Hit player and nullify
                if (Returning &&
                    player.Position.X - Position.X < 20 &&
                    player.Position.Y - Position.Y < 20 &&
                    player.Position.X - Position.X > -20 &&
                    player.Position.Y - Position.Y > -20)
                    player.NullifySword();

            }

            // This limit affects only the reported speed, not the movement already applied.
            SwordSpeed.X = MathHelper.Clamp(SwordSpeed.X, -7, 7);
            SwordSpeed.Y = MathHelper.Clamp(SwordSpeed.Y, -7, 7);
            
            //Clamping
            Position.X = MathHelper.Clamp(Position.X, playBounds.Left, playBounds.Right - CollisionBox.Width);
            // Keeps the whole box inside the play area.
            Position.Y = MathHelper.Clamp(Position.Y, playBounds.Top, playBounds.Bottom - CollisionBox.Height);
            
            CollisionBox.Location = new Point((int)Position.X, (int)Position.Y);



        }
    }
}
