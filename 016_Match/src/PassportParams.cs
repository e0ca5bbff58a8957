/*
 * StartCity is nullable and OnClose is a callback; both are null by default.
 */
using System;

namespace Match
{
	public struct PassportParams
	{
		public City? StartCity;
		public Action OnClose;
	}
}
