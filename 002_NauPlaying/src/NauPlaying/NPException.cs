/*
 * Exception that carries only a message, which is passed to Exception.
 */
using System;

namespace NauPlaying
{
	public class NPException : Exception
	{
		public NPException(string msg) :
			base(msg)
		{
		}
	}
}
