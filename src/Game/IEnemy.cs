namespace Game
{
    /// <summary>
    /// An enemy the player can stomp on or be killed by.
    /// </summary>
    public interface IEnemy
    {
        EnemyType EnemyType { get; }
        bool IsDying { get; }

        void TakeHit();
        void Kill(bool killedByPlayer = true, bool playHitEffect = true);
        void Stop();
        void Continue();
    }
}
