/*
 * Declares an achievement server that sends progress as either an absolute value or an increment
 * and retrieves stored achievement data. It also processes its queue and reports the queued
 * increment updates for an ID.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Events;
using Logger = Sticky.Utils.Logger;
using SerializableData = Sticky.Utils.Data.SerializableData;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	public interface IAchievementServer : IService
	{
		void SendAchievementData (string id, int progress, bool isIncrement, SubmitAchievementProgressHandler onCompleteCallback);
		void RetrieveAchievementData (RetrieveAchievementsHandler onCompleteCallback);
		void ProcessQueue ();
		int GetQueuedIncrementsUpdates (string id);
	}
}
