using Sticky.Utils.Services;

namespace Game
{
    /// <summary>
    /// Holds the crystal ball's state and tells its listeners each time it is set.
    /// </summary>
    public class GachaponCrystalBallStateService : IService
    {
        public delegate void CrystalBallStateChangedHandler(CrystalBallState crystalBallState);
        public event CrystalBallStateChangedHandler CrystalBallStateChangedEvent;

        public CrystalBallState State { get; private set; }

        public void SetState(CrystalBallState state)
        {
            State = state;

            if (CrystalBallStateChangedEvent != null)
            {
                CrystalBallStateChangedEvent(state);
            }
        }
    }
}
