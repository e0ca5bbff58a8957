/*
 * Builds a URI from a base URL and name/value pairs kept in insertion order. Each name and value
 * is URL-encoded, and the result replaces any query already in the base URL.
 */
namespace Match.SocialManager
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	
	public class ShareLinkBuilder
	{
		private class Parameter
		{
			public string Name;
			public string Value;
		}

		private readonly string url;
		private readonly List<Parameter> queryParameters = new List<Parameter>();

		public ShareLinkBuilder(string url)
		{
			this.url = url;
		}
		
		private string EscapeUrl(string toEscape)
		{
			return WebUtility.UrlEncode(toEscape);
		}

		public ShareLinkBuilder AddParameter(string name, string value)
		{
			queryParameters.Add(new Parameter { Name = name, Value = value });
			return this;
		}

		public Uri Build()
		{
			// Example: ("a b", "x&y") becomes "a+b=x%26y"; duplicate names are kept.
			string encodedQuery = string.Join("&", queryParameters.Select(p => $"{EscapeUrl(p.Name)}={EscapeUrl(p.Value)}").ToArray());
			var uriBuilder = new UriBuilder(url);
			uriBuilder.Query = encodedQuery;
			return uriBuilder.Uri;
		}
	}
}
