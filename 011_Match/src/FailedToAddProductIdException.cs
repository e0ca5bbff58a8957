/*
 * Exception that names the product id which could not be registered.
 */
using System;

namespace Match
{
	public class FailedToAddProductIdException : Exception
	{
		public FailedToAddProductIdException(string id) : base("Failed to add product: " + id) { }
	}
}
