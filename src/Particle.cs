/*
 * A particle spawned at a point that moves toward a random target and falls under gravity until it
 * reaches the floor. After that it sticks to the floor and scrolls with the level. Only the "Coin"
 * type sets Height to 13; any other type keeps 0, so it lands with its top on the floor line.
 */
using Microsoft.Xna.Framework;

namespace LudumDareGame21
{
    public class Particle
    {
        public Vector2 Position;
        Vector2 Target;
        public Vector2 Velocity;

        private bool OnFloor = false;

        public string ParticleType;
        int Height;
        

        
        
        public Particle(Point position, string type)
        {
            ParticleType = type;
            if (ParticleType == "Coin")
            {
                Height = 13;
            }
            Position = new Vector2(position.X, position.Y);
            // Random.Next excludes its upper bound, so the target offset is -100..99 across and
            // -100..19 down.
            Target = new Vector2(position.X + Game1.random.Next(-100, 100), position.Y + Game1.random.Next(-100, 20));
        }

        public void Update(float elapsed, int scrollSpeed, Rectangle playBounds)
        {


            if(!OnFloor && Position.Y + Height <= playBounds.Bottom)
            {
                // The pull toward the target's Y applies only while the fall speed exceeds the
                // step. At the start, with a target 50 px above and speed 0, the step is -2.5, so
                // the particle rises 2.5 px.
                if (Velocity.Y > (Target.Y - Position.Y) * 0.05f) Position.Y += (Target.Y - Position.Y) * 0.05f;
                Position.X += (Target.X - Position.X) * 0.05f;
                Position.Y += Velocity.Y;
                // Gravity adds 10 units per second to the fall speed.
                Velocity.Y += 10 * elapsed;
            }
            else
            {
                // OnFloor stays true once set, so a landed particle is never moved vertically
                // again.
                OnFloor = true;
                Position.Y = playBounds.Bottom - Height;
                Position.X += scrollSpeed;
            }
           



        }
        



    }
}
