/*
 * Exception type carrying a sketch's compiler error text to callers.
 */
using System;

namespace DotNetProcessing.Common
{
	public class DNPParseException : Exception
	{
		public DNPParseException(string message) : base(message)
		{
		}
	}
}
