namespace Game
{
    /// <summary>
    /// The states of the player's size and speed, each with its PlayerStateSettings.
    /// </summary>
    public enum PlayerState
    {
        Normal
    }
}
