/*
 * Holds either an error or a JSON value from a tournament API call, and renders it as text,
 * checking the error first.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Match.Tournament
{
	public struct ApiResult
	{
		public Exception Error;

		public JObject Value;

		public override string ToString()
		{
			if (Error != null) {
				return "error: " + Error.ToString();
			}
			if (Value != null) {
				return "value: " + Value.ToString();
			}
			return "no value";
		}
	}
}
