using System;
using System.Threading;

namespace LORVITRA.Threading
{
	/// <summary>
	/// Class for creation of new threads with simple-to-use syntax.
	/// </summary>
	public sealed class ThreadHelper
	{
		/// <summary>
		/// Holds the delegate and its arguments until the new thread runs.
		/// </summary>
		private ThreadHelper(Delegate start, object[] arguments)
		{
			if (start == null)
			{
				throw new ArgumentNullException("start");
			}
			else if (arguments == null || arguments.Length == 0)
			{
				// At least one argument is required. An empty array is reported as
				// ArgumentNullException.
				throw new ArgumentNullException("arguments");
			}

			_Start = start;
			_Arguments = arguments;
		}

		/// <summary>
		/// Creates the thread.
		/// </summary>
		/// <param name="start">The start.</param>
		/// <param name="arguments">The arguments.</param>
		/// <returns>A new, not yet started, <see cref="Thread"/> that invokes the delegate with the arguments.</returns>
		public static Thread CreateThread(
			Delegate start, 
			params object[] arguments
		)
		{
			if (start == null)
			{
				throw new ArgumentNullException("start");
			}
			else if (arguments == null || arguments.Length == 0)
			{
				throw new ArgumentNullException("arguments");
			}
			ThreadHelper helper = new ThreadHelper(start, arguments);
			// The thread is returned unstarted, and the caller must call Start.
			return new Thread(new ThreadStart(helper.ThreadMethod));
		}

		private void ThreadMethod()
		{
			// Runs on the new thread. The arguments must match the delegate's parameters at run
			// time, and exceptions from the target arrive wrapped in TargetInvocationException.
			_Start.DynamicInvoke(_Arguments);
		}

		private Delegate _Start;
		private object[] _Arguments;
	}
}
