/*
 * Tests SynchronizedQueue, whose constructor sets how many items it holds and whose Enqueue and
 * Dequeue block, with an optional timeout in milliseconds. ThreadHelper.CreateThread builds a
 * thread that calls a delegate with the arguments given; the first test uses it to feed the queue
 * from a second thread.
 */
using System;
using System.Threading;
using LORVITRA.Threading;
using Xunit;

namespace LORVITRA.Tests
{
	public class ThreadingTests
	{
		private delegate void Producer(SynchronizedQueue queue, int count);

		private static void Produce(SynchronizedQueue queue, int count)
		{
			for (int i = 0; i < count; i++)
				queue.Enqueue(i);
		}

		[Fact]
		public void ThreadFeedsABoundedQueue()
		{
			using (SynchronizedQueue queue = new SynchronizedQueue(2))
			{
				// With room for only 2 items the producer blocks whenever the queue is full until
				// the consumer takes one, and the 50 items still arrive in order.
				Thread producer = ThreadHelper.CreateThread(new Producer(Produce), queue, 50);
				producer.Start();

				for (int i = 0; i < 50; i++)
					Assert.Equal(i, queue.Dequeue(5000));
				Assert.True(producer.Join(5000));
			}
		}

		[Fact]
		public void QueueTimesOutWhenFullOrEmptyAndStopsWhenAborted()
		{
			using (SynchronizedQueue queue = new SynchronizedQueue(1))
			{
				// An empty queue times out on Dequeue, and one holding its single item times out
				// on Enqueue.
				Assert.Throws<SynchronizedQueueEmptyException>(() => queue.Dequeue(10));
				queue.Enqueue("a", 10);
				Assert.Throws<SynchronizedQueueFullException>(() => queue.Enqueue("b", 10));

				Exception thrown = null;
				Thread waiter = new Thread(delegate() { try { queue.Enqueue("c"); } catch (Exception e) { thrown = e; } });
				waiter.Start();
				Thread.Sleep(50);
				// Abort wakes the thread blocked in Enqueue without a timeout with
				// SynchronizedQueueAbortedException, and later calls throw it as well.
				queue.Abort();
				Assert.True(waiter.Join(5000));
				Assert.IsType<SynchronizedQueueAbortedException>(thrown);
				Assert.Throws<SynchronizedQueueAbortedException>(() => queue.Dequeue());
			}
		}

		[Fact]
		public void ClearDisposesQueuedObjects()
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			SynchronizedQueue queue = new SynchronizedQueue(5);
			queue.Enqueue(stream);
			// Clear(true) disposes the queued objects and leaves the queue empty.
			queue.Clear(true);

			Assert.Throws<ObjectDisposedException>(() => stream.WriteByte(1));
			Assert.Throws<SynchronizedQueueEmptyException>(() => queue.Dequeue(0));
			// CreateThread without the arguments its delegate takes throws ArgumentNullException.
			Assert.Throws<ArgumentNullException>(() => ThreadHelper.CreateThread(new Producer(Produce)));
		}
	}
}
