using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	/// <summary>
	/// Adapts a brainCloud support message into the shared request model.
	/// </summary>
	public class BrainCloudCustomerSupportMessage : BFGServices.Request
	{
		public BrainCloudCustomerSupportMessage(BrainCloudCustomerSupportMessageEntity entity)
		{
			baseObject = entity;
			Id = entity.EntityId;
			Message = entity.Message;
			Title = entity.Title;
			ExpirationDateTime = entity.ExpiresAt;
		}

		public override IEnumerator<object> RequestAccepted(TaskResult<bool> taskResult)
		{
			// We can always delete this message regardless of the server
			// result.  If the delete fails for some reason, the message will be
			// resubmitted in the next login and we'll just have to figure out
			// a way to clean this up later.
			ExpirationDateTime = DateTime.MinValue;

			var inProgress = true;
			// taskResult reports whether the server accepted the consume call, not whether the
			// message was hidden locally.
			The.BrainCloud.CustomerSupport.MarkMessageAsConsumed(AsCustomerSupportMessage, (response) =>
			{
				taskResult.Value = response.IsSuccess;
				inProgress = false;
			});
			// The coroutine blocks until the callback clears inProgress. If the callback never
			// fires, it never finishes.
			yield return Task.WaitWhile(() => inProgress);
		}
	}
}
