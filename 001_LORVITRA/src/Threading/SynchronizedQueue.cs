using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Threading;

namespace LORVITRA.Threading
{
	/// <summary>
	/// Class for handling queues of objects in a multi-threaded environment.
	/// </summary>
	public class SynchronizedQueue : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizedQueue"/> class using the 
		/// specified queue size.
		/// </summary>
		/// <param name="queueSize">Size of the queue.</param>
		public SynchronizedQueue(int queueSize)
		{
			// The size must be at least 1.
			if (queueSize < 1)
			{
				throw new ArgumentOutOfRangeException("queueSize", queueSize, "Queue size must be 1 or higher");
			}

			_QueueSize = queueSize;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizedQueue"/> class 
		/// using a queue size of 1.
		/// </summary>
		public SynchronizedQueue()
			: this(1)
		{}

		/// <summary>
		/// Passes false, so queued objects are never disposed from the finalizer.
		/// </summary>
		~SynchronizedQueue()
		{
			Dispose(false);
		}

		/// <summary>
		/// Updates the events EmptyEvent and FullEvent.
		/// </summary>
		private void UpdateEvents()
		{
			// Once aborted, both events are kept set so woken waiters reach CheckNotAborted
			// instead of blocking.
			if (_Aborted)
			{
				_FullEvent.Set();
				_EmptyEvent.Set();
				return;
			}

			// Check if full event changed
			if (_QueueSize != 0)
			{
				// Both are AutoResetEvents, which reset when they release a waiter. This method
				// must run after every change so the next waiter is signalled again.
				if (_Queue.Count >= _QueueSize)
				{
					_FullEvent.Reset();
				}
				else
				{
					_FullEvent.Set();
				}
			}
			else
			{
				_FullEvent.Set();
			}

			// Check if empty event changed
			if (_Queue.Count == 0)
			{
				// Reset so dequeuers block until an Enqueue sets it.
				_EmptyEvent.Reset();
			}
			else
			{
				_EmptyEvent.Set();
			}
		}

		/// <summary>
		/// Internal Dequeue version.
		/// </summary>
		/// <param name="millisecondsTimeout">The number of milliseconds to wait,
		/// or -1 to wait indefinitely.</param>
		/// <exception cref="SynchronizedQueueEmptyException">
		/// thrown if the thread waiting for the synchronized queue object is interrupted, or
		/// the queue still is empty after the timeout has expired.
		/// </exception>
		private object InternalDequeue(int millisecondsTimeout)
		{
			CheckNotAborted();
			bool wait;
			do
			{
				try
				{
					if (millisecondsTimeout == Timeout.Infinite)
					{
						// A successful wait consumes the signal, so only one dequeuer proceeds per
						// Set.
						wait = _EmptyEvent.WaitOne();
					}
					else
					{
						wait = _EmptyEvent.WaitOne(millisecondsTimeout, true);
					}

					if (!wait)
					{
						// With a timeout of 0 the event is tested once without blocking.
						throw new SynchronizedQueueEmptyException(MessageString1);
					}

					// Abort sets both events, so a wake-up can mean the queue was aborted rather
					// than filled.
					CheckNotAborted();
				}
				catch (ThreadInterruptedException ex)
				{
					// An interrupt while waiting is reported as an empty queue, with the interrupt
					// as the inner exception.
					throw new SynchronizedQueueEmptyException(MessageString1, ex);
				}

				// The signal does not guarantee an item, because Clear or another thread may have
				// emptied the queue, so Count is checked under the lock.
				Monitor.Enter(this);
				try
				{
					if (_Queue.Count > 0)
					{
						// Dequeue and return object
						try
						{
							return _Queue.Dequeue();
						}
						finally
						{
							// Runs after Dequeue and before the return, re-setting the empty event
							// if items remain so the next dequeuer wakes.
							UpdateEvents();
						}
					}

					// Nothing was taken: the events are restored and the loop waits again. Each
					// pass waits the full timeout anew.
					UpdateEvents();
				}
				finally
				{
					Monitor.Exit(this);
				}
			} while (true);
		}

		/// <summary>
		/// Internal Enqueue version.
		/// </summary>
		/// <param name="obj">Object to add.</param>
		/// <param name="millisecondsTimeout">The number of milliseconds to wait,
		/// or -1 to wait indefinitely.</param>
		/// <exception cref="SynchronizedQueueFullException">
		/// thrown if the thread waiting for the synchronized queue object is interrupted, or
		/// the queue still is full after the timeout has expired.
		/// </exception>
		private void InternalEnqueue(object obj, int millisecondsTimeout)
		{
			CheckNotAborted();

			bool wait;
			try
			{
				if (millisecondsTimeout == Timeout.Infinite)
				{
					wait = _FullEvent.WaitOne();
				}
				else
				{
					wait = _FullEvent.WaitOne(millisecondsTimeout, true);
				}

				if (!wait)
				{
					throw new SynchronizedQueueFullException(MessageString2);
				}

				// Abort sets the full event too, so a wake-up may mean the queue was aborted.
				CheckNotAborted();
			}
			catch (ThreadInterruptedException ex)
			{
				throw new SynchronizedQueueFullException(MessageString2, ex);
			}

			// The add and the event refresh happen under the same lock used by Dequeue, Clear and
			// Dispose.
			Monitor.Enter(this);
			try
			{
				_Queue.Enqueue(obj);
				UpdateEvents();
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		private void CheckNotAborted()
		{
			if (_Aborted)
			{
				throw new SynchronizedQueueAbortedException(MessageString3);
			}
		}

		/// <summary>
		/// Aborts the queue so the Dequeue and Enqueue methods will throw a 
		/// <see cref="SynchronizedQueueAbortedException"/>.
		/// </summary>
		public void Abort()
		{
			// No lock is taken. Items already queued stay in place, and later Enqueue and Dequeue
			// calls throw SynchronizedQueueAbortedException.
			_Aborted = true;
			_FullEvent.Set();
			_EmptyEvent.Set();
		}

		/// <summary>
		/// Clears the queue for objects.
		/// </summary>
		/// <param name="disposeObjects">
		/// Set to true to also dispose all of the objects in the queue which
		/// implement the IDisposable interface.
		/// </param>
		public void Clear(bool disposeObjects)
		{
			Monitor.Enter(this);
			try
			{
				// Check dispose objects
				if (disposeObjects)
				{
					while (_Queue.Count > 0)
					{
						// Dispose the object if possible
						object o = _Queue.Dequeue();
						// Each Dispose call runs while the lock is held.
						if (o is IDisposable disposable)
						{
							disposable.Dispose();
						}
					}
				}

				// Clear queue
				_Queue.Clear();
				// Leaves the empty event reset and the full event set.
				UpdateEvents();
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds an object to the queue.
		/// </summary>
		/// <param name="obj">Object to add.</param>
		/// <exception cref="SynchronizedQueueAbortedException">thrown if the queue has been aborted.</exception>
		/// <exception cref="SynchronizedQueueFullException">thrown if the thread is interrupted while the queue is full.</exception>
		public void Enqueue(object obj)
		{
			InternalEnqueue(obj, Timeout.Infinite);
		}

		/// <summary>
		/// Enqueues the specified obj.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <param name="millisecondsTimeout">The milliseconds timeout.</param>
		public void Enqueue(object obj, int millisecondsTimeout)
		{
			// Negative values are refused, so waiting forever is only available through the
			// overload without a timeout.
			if (millisecondsTimeout < 0)
			{
				throw new ArgumentOutOfRangeException("millisecondsTimeout", millisecondsTimeout, "The millisecondsTimeout parameter must be zero or higher in the call to SynchronizedQueue.Enqueue");
			}

			InternalEnqueue(obj, millisecondsTimeout);
		}

		/// <summary>
		/// Retrieves and removes the next object from the queue, waiting indefinitely if needed.
		/// </summary>
		/// <returns>Object.</returns>
		public object Dequeue()
		{
			return InternalDequeue(Timeout.Infinite);
		}

		/// <summary>
		/// Retrieves and removes the next object from the queue, waiting if needed.
		/// </summary>
		/// <param name="millisecondsTimeout">The number of milliseconds to wait,
		/// must be zero or higher.</param>
		/// <returns>Object.</returns>
		public object Dequeue(int millisecondsTimeout)
		{
			if (millisecondsTimeout < 0)
			{
				throw new ArgumentOutOfRangeException("millisecondsTimeout", millisecondsTimeout, "The millisecondsTimeout parameter must be zero or higher in the call to SynchronizedQueue.Dequeue");
			}

			return InternalDequeue(millisecondsTimeout);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the queue and optionally lets
		/// the disposing run its code.
		/// </summary>
		/// <param name="disposing">Set to true to let the dispose call run its code.</param>
		private void Dispose(bool disposing)
		{
			// Only the first call with disposing true disposes queued items. Afterwards _Queue is
			// null.
			if (disposing && !_Disposed)
			{
				try
				{
					// Dispose the objects
					Monitor.Enter(this);
					try
					{
						while (_Queue.Count > 0)
						{
							// Dispose the object if possible
							object o = _Queue.Dequeue();
							if (o is IDisposable disposable)
							{
								disposable.Dispose();
							}
						}
					}
					finally
					{
						Monitor.Exit(this);
					}

					// Clear the queue
					_Queue = null;
				}
				finally
				{
					// Set in finally, so a Dispose that throws on a queued item still marks the
					// queue disposed and is not retried.
					_Disposed = true;
				}
			}

			// Reached on both the Dispose and the finalizer paths.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the queue and releases its resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Checks whether the object has been disposed, and throws an exception if it has.
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		/// thrown if the object has been disposed.
		/// </exception>
		private void CheckDisposed()
		{
			if (_Disposed)
			{
				throw new ObjectDisposedException("SynchronizedQueue");
			}
		}
		private int _QueueSize = 0;
		private Queue _Queue = new Queue();
		/// <summary>
		/// Starts set because a new queue is not full.
		/// </summary>
		private AutoResetEvent _FullEvent = new AutoResetEvent(true);
		/// <summary>
		/// Starts reset because a new queue is empty.
		/// </summary>
		private AutoResetEvent _EmptyEvent = new AutoResetEvent(false);
		private bool _Disposed = false;
		private bool _Aborted = false;

		private const string MessageString1 = "Synchronized queue is empty in call to InternalDequeue";
		private const string MessageString2 = "Synchronized queue is full in call to InternalEnqueue";
		private const string MessageString3 = "Synchronized queue is aborted";
	}

	/// <summary>
	/// Base exception for all exceptions from LORVITRA.Threading.SynchronizedQueue.
	/// </summary>
	[Serializable] // FxCop rules: public non sealed serializable types must override constructors
	public class SynchronizedQueueException : Exception
	{
		protected SynchronizedQueueException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		public SynchronizedQueueException(string message, Exception innerException)
			: base(message, innerException)
		{}

		public SynchronizedQueueException(string message)
			: base(message)
		{}

		public SynchronizedQueueException()
		{}
		
	}

	/// <summary>
	/// Exception thrown from LORVITRA.Threading.SynchronizedQueue methods that relay on
	/// the queue not beeing aborted.
	/// </summary>
	[Serializable] // FxCop rules: public non sealed serializable types must override constructors
	public class SynchronizedQueueAbortedException : SynchronizedQueueException
	{
		protected SynchronizedQueueAbortedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		public SynchronizedQueueAbortedException(string message, Exception innerException)
			: base(message, innerException)
		{}

		public SynchronizedQueueAbortedException(string message)
			: base(message)
		{}

		public SynchronizedQueueAbortedException()
		{}
	}

	/// <summary>
	/// Exception throw during a timeout for Dequeue, if the queue did not become
	/// un-empty during the timeout.
	/// </summary>
	[Serializable] // FxCop rules: public non sealed serializable types must override constructors
	public class SynchronizedQueueEmptyException : SynchronizedQueueException
	{
		protected SynchronizedQueueEmptyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		public SynchronizedQueueEmptyException(string message, Exception innerException)
			: base(message, innerException)
		{}

		public SynchronizedQueueEmptyException(string message)
			: base(message)
		{}

		public SynchronizedQueueEmptyException()
		{}
	}

	/// <summary>
	/// Exception thrown during a timeout for Enqueue, if the queue did not become
	/// un-full during the timeout.
	/// </summary>
	[Serializable] // FxCop returned warnings about public non sealed serializable types must override constructors. This class fixes that.
	public class SynchronizedQueueFullException : SynchronizedQueueException
	{
		protected SynchronizedQueueFullException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		public SynchronizedQueueFullException(string message, Exception innerException)
			: base(message, innerException)
		{}

		public SynchronizedQueueFullException(string message)
			: base(message)
		{}

		public SynchronizedQueueFullException()
		{}
	}
}
