/*
 * Carries a progress count and its total to a handler, which can set the inherited Cancel flag to
 * ask the caller to stop.
 */
using System;
using System.ComponentModel;

namespace LORVITRA.IO.Patcher
{
	/// <summary>
	/// Summary description for PatchProgressEventArgs.
	/// </summary>
	public class PatchProgressEventArgs : CancelEventArgs
	{
		#region Constructors
		public PatchProgressEventArgs(long current, long total)
		{
			// Enforces 0 <= current <= total; for example, current 5 with total 3 is rejected.
			if (current<0)
				throw new ArgumentOutOfRangeException("current");
			if (total<0)
				throw new ArgumentOutOfRangeException("total");
			if (current>total)
				throw new ArgumentOutOfRangeException("current");

			this._Current = current;
			this._Total = total;
		}
		#endregion
		
		#region Private member variables
		private long _Current = 0;
		private long _Total = 0;
		#endregion

		#region Public Properties
		public long Current 
		{
			get
			{
				return _Current;
			}
		}
		#endregion

		#region Public Properties
		public long Total 
		{
			get
			{
				return _Total;
			}
		}
		#endregion
	}
}
