/*
 * An immutable result of a server or HTTP call: a type, an optional message and an internal reason
 * code. Factories map reason codes, HTTP client results and exceptions onto it, and shared
 * instances cover the fixed outcomes.
 */
namespace Match;

public class Response
{
	/// <summary>
	/// Negative codes are local conditions. 0 means success, and 90001 is treated as a timeout
	/// below.
	/// </summary>
	public const int NoNetworkConnectionReasonCode = -3;
	public const int NotAuthenticatedReasonCode = -2;
	public const int ExceptionReasonCode = -1;

	public readonly ResponseType Type;
	public readonly string ErrorMessage;
	public readonly int InternalReasonCode;

	public static Response Success { get; } = new Response(ResponseType.Success, null, 0);
	public static Response NotAuthenticated { get; } = new Response(ResponseType.NotAuthenticated, null, NotAuthenticatedReasonCode);
	public static Response NoNetworkConnection { get; } = new Response(ResponseType.Error, null, NoNetworkConnectionReasonCode);
	public static Response Error { get; } = new Response(ResponseType.Error, null, 0);

	public bool IsSuccess => Type == ResponseType.Success;

	private Response(ResponseType type, string errorMessage, int reasonCode)
	{
		Type = type;
		ErrorMessage = errorMessage;
		InternalReasonCode = reasonCode;
	}

	/// <summary>
	/// Code 0 returns the shared Success and drops the message. Code 90001 gives Timeout, and any
	/// other code, for example 500, gives Error carrying message and code.
	/// </summary>
	public static Response FromReasonCode(string message, int reasonCode)
	{
		if (reasonCode == 0) {
			return Success;
		} else if (reasonCode == 90001) {
			return new Response(ResponseType.Timeout, message, reasonCode);
		}
		return new Response(ResponseType.Error, message, reasonCode);
	}

	public static Response FromHttpClientResult<T>(GameHttpClient.TaskResult<T> result)
	{
		if (result.Status == GameHttpClient.StatusCode.Ok) {
			return Success;
		} else if (result.Status == GameHttpClient.StatusCode.Timeout) {
			// Uses the same 90001 code that FromReasonCode maps to Timeout.
			return new Response(ResponseType.Timeout, null, 90001);
		} else {
			// A failure with an exception carries its message and code -1. Without an exception
			// the result has a null message and code 0, the same values as Error but a new
			// instance.
			return new Response(ResponseType.Error, result.Exception?.Message, result.Exception != null ? ExceptionReasonCode : 0);
		}
	}

	public static Response FromException(System.Exception exception)
	{
		return new Response(ResponseType.Error, exception.ToString(), ExceptionReasonCode);
	}

	/// <summary>
	/// Pairs this response with a payload so callers can return both as one tuple.
	/// </summary>
	public (Response, T) WithValue<T>(T value) => (this, value);
}
