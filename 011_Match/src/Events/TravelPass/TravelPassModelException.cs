/*
 * Exception subclass whose single constructor passes a message to the base Exception.
 */
using System;

namespace Match.Events.TravelPass;

public class TravelPassModelException : Exception
{
	public TravelPassModelException(string msg) : base(msg) { }
}
