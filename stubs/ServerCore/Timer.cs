// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;

namespace Server
{
	public enum TimerPriority
	{
		EveryTick,
		TenMS,
		TwentyFiveMS,
		FiftyMS,
		TwoFiftyMS,
		OneSecond,
		FiveSeconds,
		OneMinute
	}

	public delegate void TimerCallback();
	public delegate void TimerStateCallback( object state );

	/// <summary>
	/// A timer ticks first after Delay, then every Interval, Count times (0: until stopped). Due timers run
	/// on the main thread when the main loop calls Slice.
	/// </summary>
	public class Timer
	{
		private static ArrayList m_Running = new ArrayList();

		private DateTime m_Next;
		private TimeSpan m_Delay;
		private TimeSpan m_Interval;
		private int m_Count;
		private int m_Index;
		private bool m_IsRunning;
		private TimerPriority m_Priority;

		public Timer( TimeSpan delay ) : this( delay, TimeSpan.Zero, 1 )
		{
		}

		public Timer( TimeSpan delay, TimeSpan interval ) : this( delay, interval, 0 )
		{
		}

		public Timer( TimeSpan delay, TimeSpan interval, int count )
		{
			m_Delay = delay;
			m_Interval = interval;
			m_Count = count;
		}

		public TimerPriority Priority{ get{ return m_Priority; } set{ m_Priority = value; } }
		public TimeSpan Delay{ get{ return m_Delay; } set{ m_Delay = value; } }
		public TimeSpan Interval{ get{ return m_Interval; } set{ m_Interval = value; } }

		public bool Running
		{
			get{ return m_IsRunning; }
			set{ if ( value ) Start(); else Stop(); }
		}

		public void Start()
		{
			lock ( m_Running )
			{
				if ( m_IsRunning )
					return;

				m_IsRunning = true;
				m_Index = 0;
				m_Next = DateTime.Now + m_Delay;
				m_Running.Add( this );
			}
		}

		public void Stop()
		{
			lock ( m_Running )
			{
				if ( !m_IsRunning )
					return;

				m_IsRunning = false;
				m_Running.Remove( this );
			}
		}

		protected virtual void OnTick()
		{
		}

		/// <summary>
		/// The running timers (what the engine's timer dump lists).
		/// </summary>
		public static Timer[] GetRunningTimers()
		{
			lock ( m_Running )
				return (Timer[])m_Running.ToArray( typeof( Timer ) );
		}

		/// <summary>
		/// Runs every timer that is due now (each at most once per call), then lets the disconnected clients go, as
		/// one pass of the engine's main loop does. A repeating timer that an earlier tick of the same call stopped
		/// does not tick.
		/// </summary>
		public static void Slice()
		{
			DateTime now = DateTime.Now;
			ArrayList due = new ArrayList();
			ArrayList last = new ArrayList();

			lock ( m_Running )
			{
				foreach ( Timer t in m_Running )
				{
					if ( t.m_Next <= now )
						due.Add( t );
				}

				foreach ( Timer t in due )
				{
					if ( t.m_Count != 0 && ++t.m_Index >= t.m_Count )
					{
						t.Stop();
						last.Add( t );
					}
					else
					{
						t.m_Next = now + t.m_Interval;
					}
				}
			}

			foreach ( Timer t in due )
			{
				if ( t.m_IsRunning || last.Contains( t ) )
					t.OnTick();
			}

			Network.NetState.ProcessDisposedQueue();
		}

		public override string ToString()
		{
			return GetType().FullName;
		}

		#region DelayCall
		public static Timer DelayCall( TimeSpan delay, TimerCallback callback )
		{
			return DelayCall( delay, TimeSpan.Zero, 1, callback );
		}

		public static Timer DelayCall( TimeSpan delay, TimeSpan interval, TimerCallback callback )
		{
			return DelayCall( delay, interval, 0, callback );
		}

		public static Timer DelayCall( TimeSpan delay, TimeSpan interval, int count, TimerCallback callback )
		{
			Timer t = new DelayCallTimer( delay, interval, count, callback, null, null );
			t.Start();
			return t;
		}

		public static Timer DelayCall( TimeSpan delay, TimerStateCallback callback, object state )
		{
			return DelayCall( delay, TimeSpan.Zero, 1, callback, state );
		}

		public static Timer DelayCall( TimeSpan delay, TimeSpan interval, int count, TimerStateCallback callback, object state )
		{
			Timer t = new DelayCallTimer( delay, interval, count, null, callback, state );
			t.Start();
			return t;
		}

		private class DelayCallTimer : Timer
		{
			private TimerCallback m_Callback;
			private TimerStateCallback m_StateCallback;
			private object m_State;

			public DelayCallTimer( TimeSpan delay, TimeSpan interval, int count, TimerCallback callback, TimerStateCallback stateCallback, object state )
				: base( delay, interval, count )
			{
				m_Callback = callback;
				m_StateCallback = stateCallback;
				m_State = state;
			}

			protected override void OnTick()
			{
				if ( m_Callback != null )
					m_Callback();
				else
					m_StateCallback( m_State );
			}

			public override string ToString()
			{
				Delegate d = m_Callback != null ? (Delegate)m_Callback : m_StateCallback;
				return String.Format( "DelayCallTimer[{0}.{1}]", d.Method.DeclaringType.FullName, d.Method.Name );
			}
		}
		#endregion
	}
}
