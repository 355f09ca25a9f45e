/*
 * Implements the base server's retrieve and send operations as requests through
 * WeaveRequestService. When a first attempt fails, the error goes to WeaveRequestErrorResolver. If
 * the resolver reports success, the request is repeated exactly once; otherwise the original
 * failure reaches the caller. Retrieval parses the JSON "data" array into AchievementServerData,
 * and sending posts the progress as the "done" form field.
 */
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Server;

namespace Sticky.Utils.Weave{
	public class WeaveAchievementsServer : AchievementServerBase
	{
		private WeaveRequestErrorResolver weaveRequestErrorResolver;
		private WeaveRequestService weaveRequestService;

		public WeaveAchievementsServer(CoroutineService coroutineService, LocalDataManager localDataManager, DataPacket achievementDataPacket, ConnectionChecker connectionChecker, float timeOutTime, WeaveRequestErrorResolver weaveRequestErrorResolver, WeaveRequestService weaveRequestService) : base(localDataManager, achievementDataPacket, coroutineService, connectionChecker, timeOutTime)
        {
			this.weaveRequestService = weaveRequestService;
			this.weaveRequestErrorResolver = weaveRequestErrorResolver;
        }

		protected override void PerformRetrieveAchievementData(RetrieveAchievementsHandler callback)
		{
			PerformRetrieveAchievementDataImpl(callback, false);
		}

		/// <summary>
		/// isRetry limits each call to two attempts: a first failure goes to the resolver and may
		/// be retried, and a failure on the retry goes straight to the callback.
		/// </summary>
		private void PerformRetrieveAchievementDataImpl(RetrieveAchievementsHandler callback, bool isRetry)
		{
			RetrieveAchievementsHandler onCompleteCallback = (success, error, progress) =>
			{
				if(success == false && isRetry == false)
				{
					weaveRequestErrorResolver.ResolveError(error, (resolveSuccess) =>
					{
						if(resolveSuccess == true)
						{
							PerformRetrieveAchievementDataImpl(callback, true);
						}
						else
						{
							// When resolution fails, the caller receives the original request
							// error.
							callback(success, error, progress);
						}
					});
				}
				else
				{
					callback(success, error, progress);
				}
			};

			PerformRetrieveAchievementDataRequest(onCompleteCallback);
		}

		private void PerformRetrieveAchievementDataRequest(RetrieveAchievementsHandler callback)
		{
			WeaveRequestService.RequestCompletedHandler requestCompletedHandler = (result) =>
			{
				ProcessRetrieveAchievementDataRequestResult(result, callback);
			};
			weaveRequestService.PerformRequest("achievements/", false, requestCompletedHandler);
		}

		private void ProcessRetrieveAchievementDataRequestResult(WeaveRequestResult result, RetrieveAchievementsHandler callback)
		{
			// A failed request passes null progress. AchievementService reads progress only when
			// success is true.
			if(result.Error != null)
			{
				callback(false, result.Error, null);
				return;
			}

			DataContainer jsonDataContainer = DataContainerJSONSerializer.Deserialize(result.ResponseText);
			// A response without "data" yields an empty array, which still counts as a successful
			// retrieval with no entries.
			DataContainer[] achievements = jsonDataContainer.GetDataContainerArray("data", new DataContainer[0]);

			List<AchievementServerData> outputList = new List<AchievementServerData>();
			foreach(DataContainer achievement in achievements)
			{
				// Missing fields default to an empty ID and app ID, progress 0 and goal 1. Each
				// entry gets exactly one reward, built from the "reward" object.
				AchievementServerData data = new AchievementServerData(
					achievement.GetString("id", string.Empty),
					achievement.GetString("app_id", string.Empty),
					achievement.GetInt("progress", 0),
					achievement.GetInt("goal", 1),
                    new RewardWeaveItem[] { new RewardWeaveItem(achievement.GetDataContainer("reward").GetInt("id"), achievement.GetDataContainer("reward").GetString("app_id", string.Empty), achievement.GetDataContainer("reward").GetBool("claimed"), new WeaveItem(achievement.GetDataContainer("reward").GetString("item"), achievement.GetDataContainer("reward").GetInt("quantity"))) }
				);

				outputList.Add(data);
			}

			callback(true, null, outputList.ToArray());
		}

		protected override void PerformSendAchievementData(string id, int progress, bool isIncrement, SubmitAchievementProgressHandler onCompleteCallback)
		{
			PerformSendAchievementDataImpl(id, progress, isIncrement, onCompleteCallback, false);
		}

		private void PerformSendAchievementDataImpl(string id, int progress, bool isIncrement, SubmitAchievementProgressHandler onCompleteCallback, bool isRetry)
		{
			SubmitAchievementProgressHandler internalOnCompleteCallback = (success, error) =>
			{
				if(success == false && isRetry == false)
				{
					weaveRequestErrorResolver.ResolveError(error, (resolveSuccess) =>
					{
						if(resolveSuccess == true)
						{
							PerformSendAchievementDataImpl(id, progress, isIncrement, onCompleteCallback, true);
						}
						else
						{
							onCompleteCallback(success, error);
						}
					});
				}
				else
				{
					onCompleteCallback(success, error);
				}
			};

			PerformSendAchievementDataRequest(id, progress, isIncrement, internalOnCompleteCallback);
		}

		private void PerformSendAchievementDataRequest(string id, int progress, bool isIncrement, SubmitAchievementProgressHandler onCompleteCallback)
		{
			LoggedWWWForm form = new LoggedWWWForm();
			form.AddField("done", progress);
			WeaveRequestService.RequestCompletedHandler requestCompletedHandler = (result) =>
			{
				ProcessSendAchievementDataRequestResult(result, id, onCompleteCallback);
			};
			// Example: id "a1" sent as an increment goes to "achievements/a1/done/add", and as an
			// absolute value to "achievements/a1/done". The form field carries the value in both
			// cases.
			weaveRequestService.PerformRequest("achievements/" + id + "/" + "done" + (isIncrement ? "/" + "add" : string.Empty), true, requestCompletedHandler, form);
		}

		private void ProcessSendAchievementDataRequestResult(WeaveRequestResult result, string id, SubmitAchievementProgressHandler onCompleteCallback)
		{
			// Success depends only on ResponseErrorText being null or empty. A RequestError is
			// built and passed in either case.
			bool success = string.IsNullOrEmpty(result.ResponseErrorText);

			onCompleteCallback(success, new RequestError(weaveRequestErrorResolver.GetRequestErrorType(result), result));
		}
	}
}
