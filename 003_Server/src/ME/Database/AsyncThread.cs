/*
 * Runs one SQL command on its own below-normal-priority thread and reports the outcome through
 * IAsyncResult. The constructor only wires the worker delegate, the command text and ReadyCB into
 * the inner thread wrapper, and nothing executes until Start is called. When the worker returns,
 * ReadyCB runs on that same worker thread: it stores the rows, sets the completed flag, signals
 * the wait handle and then calls the client callback. Database.EndExecuteQuery relies on that
 * order, blocking on AsyncWaitHandle and then reading AsyncResult.
 */
using System;
using System.Threading;

namespace Server.ME.Database
{
	public delegate object[][] DatabaseDelegate( string sqlCommand );

	public class AsyncThread : IAsyncResult
	{
		private object asyncState;
		private ManualResetEvent wh;
		public object AsyncResult;
		private AsyncCallback clientCB;

		private ThreadClass m_innerThd;

		private bool compl = false;
		/// <summary>
		/// Stays false until Database.EndExecuteQuery sets it after its wait returns; nothing
		/// inside this class ever sets it.
		/// </summary>
		public bool complSync = false;

		#region ThreadClass
		private class ThreadClass
		{
			private string sqlCommand;
			private DatabaseDelegate databaseMethod;
			private ReadyDelegate readyCB;

			public Thread thd;

			public ThreadClass(string _sqlCommand, DatabaseDelegate _databaseMethod, ReadyDelegate _readyCB)
			{
				this.sqlCommand = _sqlCommand;
				this.databaseMethod = _databaseMethod;
				this.readyCB = _readyCB;

				thd = new Thread( new ThreadStart( exec ) );
				thd.Priority = ThreadPriority.BelowNormal;
			}

			public void exec()
			{
				readyCB( databaseMethod(sqlCommand) );
			}

			public void Start()
			{
				thd.Start();
			}
		}
		#endregion

		private delegate void ReadyDelegate(object result);

		public AsyncThread(DatabaseDelegate worker, string param, AsyncCallback _clientCB, object userData)
		{
			this.asyncState = userData;
			this.clientCB = _clientCB;

			this.wh = new ManualResetEvent(false);

			m_innerThd = new ThreadClass( param, worker, new ReadyDelegate(ReadyCB) );
		}

		private void ReadyCB(object result)
		{
			this.AsyncResult = result;
			compl = true;
			this.wh.Set();

			if( this.clientCB != null )
				this.clientCB( this );
		}

		public void Start()
		{
			m_innerThd.Start();
		}

		#region IAsyncResult Members

		public object AsyncState
		{
			get
			{
				return this.asyncState;
			}
		}

		public bool IsCompleted
		{
			get
			{
				return compl;
			}
		}

		public bool CompletedSynchronously
		{
			get
			{
				return complSync;
			}
		}

		public WaitHandle AsyncWaitHandle
		{
			get
			{
				return wh;
			}
		}

		#endregion
	}
}
