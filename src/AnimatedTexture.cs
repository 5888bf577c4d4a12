/*
 * Draws one frame of a horizontal sprite strip, where the frames sit side by side at equal widths,
 * and advances the frame by elapsed time. Load must run before any draw, because it sets the
 * texture, the frame count and the time per frame. The public DrawFrame picks the source rectangle
 * from the current Frame, draws it and then calls UpdateFrame, so drawing also moves the animation
 * forward. IsAnimationOver becomes true the first time the frame index wraps, and nothing in this
 * class sets it back to false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LudumDareGame21
{
    public class AnimatedTexture
    {
        public int framecount;
        public Texture2D Texture;
        float TimePerFrame;
        int Frame;
        float TotalElapsed;
        bool Paused;
        public bool IsAnimationOver;

        public float Rotation, Scale, Depth;
        public Vector2 Origin;

        public AnimatedTexture(Vector2 origin, float rotation, float scale, float depth)
        {
            Origin = origin;
            Rotation = rotation;
            Scale = scale;
            Depth = depth;
            
        }

        public void Load(ContentManager content, string asset, int frameCount, int framesPerSec)
        {
            framecount = frameCount;
            Texture = content.Load<Texture2D>(asset);
            // Seconds per frame: 5 fps gives 0.2 s. A framesPerSec of 0 gives positive infinity in
            // float division, so the frame never advances.
            TimePerFrame = (float)1 / framesPerSec;
            Frame = 0;
            TotalElapsed = 0;
            Paused = false;
        }
        public void UpdateFrame(float elapsed)
        {
            if (Paused)
                return;
            TotalElapsed += elapsed;
            // At most one frame is advanced per call, and the leftover time carries over. With
            // TimePerFrame 0.2 and TotalElapsed 0.25, Frame goes up by one and 0.05 remains.
            if(TotalElapsed > TimePerFrame)
            {
                Frame++;
                // The flag is set before the wrap. With framecount 2, Frame going from 1 to 2 sets
                // the flag, and the modulo then brings it back to 0.
                if (Frame == framecount)
                    IsAnimationOver = true;
                Frame = Frame % framecount;
                TotalElapsed -= TimePerFrame;
            }
        }
        public void DrawFrame(SpriteBatch batch, Vector2 screenPos, Color color, float elapsed, bool isFlipped)
        {
            DrawFrame(batch, Frame, screenPos, color, elapsed, isFlipped);
        }
        private void DrawFrame(SpriteBatch batch, int frame, Vector2 screenPos, Color color, float elapsed, bool isFlipped)
        {
            // Integer division gives the frame width. Frame i is read from x = i * width and spans
            // the full texture height.
            int FrameWidth = Texture.Width / framecount;
            Rectangle sourceRect = new Rectangle(FrameWidth * frame, 0, FrameWidth, Texture.Height);

            if(!isFlipped)
            batch.Draw(Texture, screenPos, sourceRect, color, Rotation, Origin, Scale, SpriteEffects.None, Depth);
            else
                batch.Draw(Texture, screenPos, sourceRect, color, Rotation, Origin, Scale, SpriteEffects.FlipHorizontally, Depth);
            // Advancing after the draw means the frame shown is the one that was current when the
            // call was made.
            UpdateFrame(elapsed);
        }

        public bool IsPaused
        {
            get { return Paused; }
        }
        public void Reset()
        {
            Frame = 0;
            TotalElapsed = 0f;
        }
        public void Pause(bool paused)
        {
            Paused = paused;
        }
        public void SetFrame(int frame)
        {
            Frame = frame;
            TotalElapsed = 0f;
        }

    }
}
