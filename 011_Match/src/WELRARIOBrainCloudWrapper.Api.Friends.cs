/*
 * Wraps two brainCloud friend calls. Each reply is deserialized inside Task.Run and handed to the
 * callback, which can therefore run on a worker thread. Failures and exceptions answer with a new
 * empty SummaryFriendData or friend list instead of null, paired with an error Response.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using BrainCloud;
using Lime;
using Newtonsoft.Json;
using Toolbox = Match.Toolbox;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public partial class BrainCloudFriendsApi
		{
			private readonly WELRARIOBrainCloudWrapper wrapper;
			private FriendsCache friendsCache;

			public BrainCloudFriendsApi(WELRARIOBrainCloudWrapper wrapper)
			{
				this.wrapper = wrapper;
			}

			public void GetSummaryDataForProfileId(string profileId, Action<(Response, SummaryFriendData)> callback)
			{
				wrapper.client.FriendService.GetSummaryDataForProfileId(profileId, (json, cbObj) =>
				{
					Task genTask = Task.Run(() => 
					{
						Logger.Write("[BrainCloud.FriendsApi.GetSummaryDataForProfileId] : " + json);
						// Read through wrapper.Persistence, unlike ListFriends, which uses
						// Newtonsoft directly.
						SummaryFriendData summaryFriendData = wrapper.Persistence.ReadFromString<SummaryFriendData>(json);
						callback(Response.Success.WithValue(summaryFriendData));
					});
					
					Toolbox.LogExceptions(genTask);

					// Runs only if reading the JSON or the callback threw; the exception becomes
					// the Response that goes with the empty value.
					genTask.ContinueWith(t =>
					{
						Logger.Write($"[BrainCloud.FriendsApi.GetSummaryDataForProfileId.Exception] : {t.Exception}");
						callback(Response.FromException(t.Exception).WithValue(new SummaryFriendData()));
					}, TaskContinuationOptions.OnlyOnFaulted);
				}, (httpCode, bcStatusCode, bcStatusMessage, cbObject) =>
				{
					Logger.Write($"[BrainCloud.FriendsApi.GetSummaryDataForProfileId] : {httpCode} {bcStatusCode} {bcStatusMessage}");
					callback(Response.Error.WithValue(new SummaryFriendData()));
				});
			}
			
			public void ListFriends(Action<(Response response, List<BrainCloudFriend> friends)> callback)
			{
				// Covers all platforms, and the true flag asks brainCloud to include summary data
				// for each friend.
				wrapper.client.FriendService.ListFriends(BrainCloud.BrainCloudFriend.FriendPlatform.All, true, (json, cbObj) =>
				{
					Task genTask = Task.Run(() => 
					{
						Logger.Write("[BrainCloud.FriendsApi.ListFriends] Success: " + json);
						var friendList = JsonConvert.DeserializeObject<BrainCloudListFriendResponse>(json);
						callback(Response.Success.WithValue(friendList.Data.Friends));
					});
					
					Toolbox.LogExceptions(genTask);

					genTask.ContinueWith(t =>
					{
						Logger.Write($"[BrainCloud.FriendsApi.ListFriends] Exception : {t.Exception}");
						callback(Response.FromException(t.Exception).WithValue(new List<BrainCloudFriend>()));
					}, TaskContinuationOptions.OnlyOnFaulted);
				}, (httpCode, bcStatusCode, bcStatusMessage, cbObject) =>
				{
					Logger.Write($"[BrainCloud.FriendsApi.ListFriends] Fail : {httpCode} {bcStatusCode} {bcStatusMessage}");
					callback(Response.Error.WithValue(new List<BrainCloudFriend>()));
				});
			}
		}
	}
}
