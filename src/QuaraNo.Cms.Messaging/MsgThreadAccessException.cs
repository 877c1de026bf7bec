using System;

namespace QuaraNo.Cms.Messaging
{

	/// <summary>
	/// This exception is thrown when an illegal access to a message threads occurs.
	/// </summary>
	public class MsgThreadAccessException : Exception
	{
	}
}
