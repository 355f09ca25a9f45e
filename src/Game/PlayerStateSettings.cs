/*
 * Holds the player's size, walk and animation speed, jump forces and gravity scales for one
 * PlayerState, as plain public fields that serialize with the object that holds them.
 */
using System;

namespace Game
{
    /// <summary>
    /// The player's size, speed, jump forces and gravity scales in one PlayerState.
    /// </summary>
    [Serializable]
    public class PlayerStateSettings
    {
        public PlayerState PlayerState;
        public float Scale;
        public float WalkSpeed;
        public float AnimationSpeed;
        public float SmallJumpForce;
        public float LargeJumpForce;
        public float AddedHoldJumpForcePerSecond;
        public float IdleGravityScale;
        public float JumpHoldGravityScale;

        /// <summary>
        /// The arguments follow the field order; since the last eight are all floats, swapping two
        /// of them, such as the small and large jump forces, still compiles.
        /// </summary>
        public PlayerStateSettings(PlayerState playerState, float scale, float walkSpeed, float animationSpeed, float smallJumpForce, float largeJumpForce, float addedHoldJumpForcePerSecond, float idleGravityScale, float jumpHoldGravityScale)
        {
            PlayerState = playerState;
            Scale = scale;
            WalkSpeed = walkSpeed;
            AnimationSpeed = animationSpeed;
            SmallJumpForce = smallJumpForce;
            LargeJumpForce = largeJumpForce;
            AddedHoldJumpForcePerSecond = addedHoldJumpForcePerSecond;
            IdleGravityScale = idleGravityScale;
            JumpHoldGravityScale = jumpHoldGravityScale;
        }
    }
}
