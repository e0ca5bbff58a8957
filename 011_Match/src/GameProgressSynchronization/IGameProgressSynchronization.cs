/*
 * Status codes and a contract for syncing game progress for a user id and earlier ids, with the
 * outcome reported through a task result.
 */
using System.Collections.Generic;
using Lime;

namespace Match.GameProgressSynchronization
{
	public enum GameProgressSynchronizationStatus
	{
		None,
		NetworkError,
		NotExists,
		CorruptedProfile,
		UnsupportedVersion,
		Local,
		Server,
		LegacyDone
	}

	public interface IGameProgressSynchronization
	{
		IEnumerator<object> SyncGameProgress(string userId, List<string> previousIds, RemoteStorage.UserInfo info, TaskResult<GameProgressSynchronizationStatus> syncStatus);
	}
}
