/*
 * A bat that flies right at 2 px per frame and eases toward its starting height. When the player's
 * X comes within 10 px, it makes one straight dive. Once IsAlive is false, it falls under gravity
 * while spinning. When it reaches the floor line, it lies there, scrolls with the level and fades
 * out. The collision box is recomputed at the end of every Update so it stays centred on Position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDareGame21
{
    public class Enemy
    {
        protected Level level;
        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position;
        Vector2 OriginalPosition;

        Vector2 OriginOffset;
        public Vector2 Velocity;
        public Rectangle CollisionBox = new Rectangle(0, 0, 50, 40);

        public AnimatedTexture MovingTexture;
        public Color color = Color.White;
        public bool IsAlive = true;
        public bool DeathSpinLeft;

        bool Attacking = false;
        bool HasAttacked = false;

      
        public Enemy(Level Level, int x, int y)
        {
            level = Level;
            Position = new Vector2(x, y);
            OriginalPosition = Position;
            // Half the 50x40 box, (25,20). It is the draw origin and the offset that centres the
            // box on Position.
            OriginOffset = new Vector2(CollisionBox.Width / 2, CollisionBox.Height / 2);
            Load();
        }

        public void Load()
        {
            MovingTexture = new AnimatedTexture(OriginOffset, 0f, 1f, 0f);
            // One frame at 2 fps, so the bat is drawn as a single still image.
            MovingTexture.Load(level.Content, "Sprites/Bat", 1, 2);
        }

        public void Update(float elapsed, int scrollSpeed, Rectangle playBounds)
        {
            if (!IsAlive)
            {
                
                // A dead bat that reaches the ceiling is pinned at y 25, pushed down at speed 1,
                // and has its sideways speed halved.
                if(Position.Y <= 25)
                {
                    Position.Y = 25;
                    Velocity.Y = 1;
                    Velocity.X = Velocity.X / 2;
                }

                // The floor line is Bottom - 10 (a quarter of 40). Alpha starts at 255 and drops
                // by 5 per frame, so it reaches exactly 0 after 51 frames, and the guard stops the
                // byte from wrapping.
                if(Position.Y >= playBounds.Bottom - CollisionBox.Height/4)
                {
                    if (color.A > 0)color.A -= 5;
                    Position.Y = playBounds.Bottom - CollisionBox.Height/4;
                    Position.X += scrollSpeed;
                
                }
                else
                {
                    Position.Y += Velocity.Y;
                    // Gravity adds 6 units per second to the fall speed every frame.
                    Velocity.Y += 6 * elapsed;
                    if (!DeathSpinLeft)
                    {
                        Position.X += Velocity.X;
                        MovingTexture.Rotation += 3 * elapsed;
                    }
                    else
                    {
                        Position.X += Velocity.X;
                        MovingTexture.Rotation += -3 * elapsed;
                    }
                    
                    

                }
                    
            }
            else
            {
                // A dive ends when the bat reaches the same floor line used for dead bats.
                if (Attacking && Position.Y >= playBounds.Bottom - CollisionBox.Height/4)
                {
                    Attacking = false;
                }
                if (!Attacking)
                    Position.Y += (OriginalPosition.Y - Position.Y) * elapsed;

                if (Attacking)
                {
                    Position.Y += 8;
                    Position.X += 2;
                }
                else
                {
                    // HasAttacked allows only one dive per bat. The trigger needs the player's X
                    // to be strictly within 10 px of the bat's X.
                    if (!HasAttacked && level.Player.Position.X - Position.X < 10 && level.Player.Position.X - Position.X > -10)
                    {
                        Attacking = true;
                        HasAttacked = true;
                    }
                    else
                        Position.X += 2;
                }
            }
            // Truncates to int and offsets by half the box so the box is centred on Position.
            CollisionBox.X = (int)(Position.X - OriginOffset.X);
            CollisionBox.Y = (int)(Position.Y - OriginOffset.Y);
        }

        public void Draw(SpriteBatch spriteBatch, float elapsed)
        {
            MovingTexture.DrawFrame(spriteBatch, Position, color, elapsed, false);
        }

    }



}
