/*
 * Declares a game modes class with no fields or behaviour.
 */
namespace Game
{
    public class GameModesService
    {
        public GameModesService()
        {
        }
    }
}
