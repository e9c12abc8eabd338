/*
 * Defines an exception that can carry an NSBPMExceptionType category; only the message-and-type
 * constructor sets it, so the other constructors leave the category at Unknow.
 */
using System;

namespace BelleRia.BPMWorkFlow
{
	public enum NSBPMExceptionType
	{
		Unknow,
		ValidationFaild,
		BeforeFinishEventFaild,
        NoBowser,
        CloseOldWindowFaild,
        AlertMessageBYClose,
        UpFaildTwoWork
	}

	public class NSBPMException : Exception
	{
		public NSBPMExceptionType exceptionType;

        public NSBPMException() : base()
		{
		}

		public NSBPMException(string message) : base(message)
		{
		}

		public NSBPMException(string message, NSBPMExceptionType type) : base(message)
		{
			exceptionType = type;
		}

		public NSBPMException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
