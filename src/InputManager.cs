/*
 * Keeps static current and previous snapshots of the keyboard, mouse and player-one gamepad, so
 * any class can ask whether a key or button is held now or was just pressed. Update must run once
 * per frame before the queries. It moves each current snapshot into previous and polls fresh ones.
 * The triggered checks compare the two snapshots, so calling Update twice in one frame would make
 * them equal and hide every press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LudumDareGame21
{
    /// <summary>
    /// Centralizes basic input and abstracts it out of individual game and menu components. 
    /// </summary>
    class InputManager
    {
        #region Fields

        private static KeyboardState currentKeyboardState;
        private static KeyboardState previousKeyboardState;

        private static MouseState currentMouseState;
        private static MouseState previousMouseState;

        private static GamePadState currentGamePadState;
        private static GamePadState previousGamePadState;


        #endregion

        #region Properties

        public static KeyboardState CurrentKeyboardState
        {
            get { return currentKeyboardState; }
        }

        public static bool IsKeyPressed(Keys key)
        {
            return currentKeyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// True only on the first frame a key is down; held for three frames, it returns true, then
        /// false, then false.
        /// </summary>
        public static bool IsKeyTriggered(Keys key)
        {
            return currentKeyboardState.IsKeyDown(key) &&
                !previousKeyboardState.IsKeyDown(key);
        }

        public static MouseState CurrentMouseState
        {
            get { return currentMouseState; }
        }

        /// <summary>
        /// Any string other than exactly "Left", including "left", reads the right button.
        /// </summary>
        public static bool IsMouseButtonPressed(string button)
        {
            return button == "Left" ? currentMouseState.LeftButton == ButtonState.Pressed : currentMouseState.RightButton == ButtonState.Pressed;
        }

        /// <summary>
        /// Same choice of button as above, but true only when the button was not pressed in the
        /// previous snapshot.
        /// </summary>
        public static bool IsMouseButtonTriggered(string button)
        {
            return button == "Left" ? currentMouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton != ButtonState.Pressed
                : currentMouseState.RightButton == ButtonState.Pressed && previousMouseState.RightButton != ButtonState.Pressed;
        }

        public static GamePadState CurrentGamePadState
        {
            get { return currentGamePadState; }
        }

        public static GamePadState PreviousGamePadState
        {
            get { return previousGamePadState; }
        }

        public static bool IsButtonPressed(Buttons button)
        {
            return currentGamePadState.IsButtonDown(button);
        }

        public static bool IsButtonTriggered(Buttons button)
        {
            return currentGamePadState.IsButtonDown(button) &&
                   !previousGamePadState.IsButtonDown(button);
        }

        /// <summary>
        /// Exact floating-point equality, so this is true only when the stick reports precisely the
        /// given vector.
        /// </summary>
        public static bool IsGamePadLeftStickAtPosition(Vector2 checkPosition)
        {
            return currentGamePadState.ThumbSticks.Left == checkPosition;
        }

        public static bool IsGamePadRightStickAtPosition(Vector2 checkPosition)
        {
            return currentGamePadState.ThumbSticks.Right == checkPosition;
        }



        #endregion

        /// <summary>
        /// Must run before any query in the frame, because triggered checks depend on the previous
        /// snapshot holding last frame's values.
        /// </summary>
        public static void Update()
        {
            previousKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();

            previousMouseState = currentMouseState;
            currentMouseState = Mouse.GetState();

            previousGamePadState = currentGamePadState;
            // Only the first player's controller is ever polled.
            currentGamePadState = GamePad.GetState(PlayerIndex.One);

        }
    }
}
