/*
 * Delegate signatures for the BrainCloud client's JSON responses, failures, file upload results,
 * log lines, network errors and RTT events, plus the RTT connection types, where INVALID and MAX
 * bracket WEBSOCKET.
 */
namespace BrainCloud
{
	public delegate void EventCallback(string jsonResponse);
	public delegate void FailureCallback(int status, int reasonCode, string jsonError, object cbObject);
	public delegate void FileUploadFailedCallback(string fileUploadId, int statusCode, int reasonCode, string jsonResponse);
	public delegate void FileUploadSuccessCallback(string fileUploadId, string jsonResponse);
	public delegate void LogCallback(string log);
	public delegate void NetworkErrorCallback();
	public delegate void RTTCallback(string jsonResponse);

	public enum RTTConnectionType
	{
		INVALID = 0,
		WEBSOCKET = 1,
		MAX = 2,
	}
}
