/*
 * An exception that carries an EError code; the JSON reader throws it with Failed.
 */
using System;

namespace syvelin
{
	public class syvelinException : Exception
	{
		public EError error { get; private set; }

		public syvelinException(EError error, string message) : base(message)
		{
			this.error = error;
		}
	}
}
