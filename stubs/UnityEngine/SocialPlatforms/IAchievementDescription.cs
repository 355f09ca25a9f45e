// Part of the stand-in for the Unity engine: an achievement's description. Only its name is used:
// the game declares its social service with it and calls none of its members.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievementDescription
    {
    }
}
