// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;
using Server.Network;

namespace Server
{
	public class Core
	{
		private static string[] m_Arguments = new string[0];

		/// <summary>
		/// The command-line arguments of Server.exe.
		/// </summary>
		public static string[] Arguments{ get{ return m_Arguments; } }
		public static Process Process{ get{ return Process.GetCurrentProcess(); } }

		/// <summary>
		/// The working directory: saves and the files the shard writes are kept under it.
		/// </summary>
		public static string BaseDirectory{ get{ return Environment.CurrentDirectory; } }

		/// <summary>
		/// The start: every Configure, the saved world, every Initialize, then one console client until /quit; the world is saved on the way out.
		/// </summary>
		public static void Main( string[] args )
		{
			m_Arguments = args;
			StreamWriter output = new StreamWriter( Console.OpenStandardOutput(), new UTF8Encoding( false ) );
			output.AutoFlush = true;
			Console.SetOut( TextWriter.Synchronized( output ) );
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( CurrentDomain_UnhandledException );

			Start();
			new ConsoleClient( new StreamReader( Console.OpenStandardInput(), Encoding.UTF8 ), Console.Out ).Run();

			World.Save();
		}

		/// <summary>
		/// The start without the client: every Configure, the saved world, every Initialize.
		/// </summary>
		public static void Start()
		{
			ScriptCompiler.Invoke( typeof( Core ).Assembly, "Configure" );
			World.Load();
			ScriptCompiler.Invoke( typeof( Core ).Assembly, "Initialize" );
		}

		private static void CurrentDomain_UnhandledException( object sender, UnhandledExceptionEventArgs e )
		{
			EventSink.InvokeCrashed( new CrashedEventArgs( e.ExceptionObject as Exception ) );
		}
	}

	public class ScriptCompiler
	{
		private static ArrayList m_Assemblies = new ArrayList( new Assembly[]{ typeof( ScriptCompiler ).Assembly } );

		public static Type FindTypeByName( string name )
		{
			return FindTypeByName( name, true );
		}

		/// <summary>
		/// The type of that name (without namespace) in the server or a script compiled later; the newest assembly wins.
		/// </summary>
		public static Type FindTypeByName( string name, bool ignoreCase )
		{
			for ( int i = m_Assemblies.Count - 1; i >= 0; --i )
			{
				foreach ( Type t in ((Assembly)m_Assemblies[i]).GetTypes() )
				{
					if ( String.Compare( t.Name, name, ignoreCase ) == 0 )
						return t;
				}
			}

			return null;
		}

		/// <summary>
		/// Compiles a script file (or every .cs file of a folder) against the running server and starts it:
		/// its Configure and Initialize methods are called. Compiler errors are printed to the console.
		/// </summary>
		public static bool DynamicCompile( string path )
		{
			string[] files = Directory.Exists( path ) ? Directory.GetFiles( path, "*.cs", SearchOption.AllDirectories ) : new string[]{ path };
			CompilerParameters parms = new CompilerParameters();

			parms.GenerateInMemory = true;

			foreach ( Assembly a in AppDomain.CurrentDomain.GetAssemblies() )
			{
				if ( !(a is System.Reflection.Emit.AssemblyBuilder) && a.Location != "" )
					parms.ReferencedAssemblies.Add( a.Location );
			}

			CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile( parms, files );

			foreach ( CompilerError e in results.Errors )
				Console.WriteLine( e.ToString() );

			if ( results.Errors.HasErrors )
				return false;

			m_Assemblies.Add( results.CompiledAssembly );
			Invoke( results.CompiledAssembly, "Configure" );
			Invoke( results.CompiledAssembly, "Initialize" );
			return true;
		}

		/// <summary>
		/// Calls every public static parameterless method of that name in the assembly, lowest CallPriority first (none: 0).
		/// </summary>
		public static void Invoke( Assembly a, string method )
		{
			ArrayList keys = new ArrayList();
			ArrayList methods = new ArrayList();

			foreach ( Type t in a.GetTypes() )
			{
				MethodInfo m = t.GetMethod( method, BindingFlags.Static | BindingFlags.Public, null, Type.EmptyTypes, null );

				if ( m != null )
				{
					object[] attrs = m.GetCustomAttributes( typeof( CallPriorityAttribute ), false );

					keys.Add( (long)(attrs.Length > 0 ? ((CallPriorityAttribute)attrs[0]).Priority : 0) * 100000 + methods.Count );
					methods.Add( m );
				}
			}

			object[] sorted = methods.ToArray();
			Array.Sort( keys.ToArray(), sorted );

			foreach ( MethodInfo m in sorted )
				m.Invoke( null, null );
		}
	}

	[AttributeUsage( AttributeTargets.Constructor )]
	public class ConstructableAttribute : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Method )]
	public class CallPriorityAttribute : Attribute
	{
		private int m_Priority;

		public int Priority{ get{ return m_Priority; } }

		public CallPriorityAttribute( int priority )
		{
			m_Priority = priority;
		}
	}

	[AttributeUsage( AttributeTargets.Class )]
	public class PropertyObjectAttribute : Attribute
	{
	}

	/// <summary>
	/// The item IDs an item turns through when it is flipped.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class FlipableAttribute : Attribute
	{
		private int[] m_ItemIDs;

		public int[] ItemIDs{ get{ return m_ItemIDs; } }

		public FlipableAttribute( params int[] itemIDs )
		{
			m_ItemIDs = itemIDs;
		}
	}

	/// <summary>
	/// A flipable item that turns to the direction it is dropped in.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class DynamicFlipingAttribute : Attribute
	{
	}

	public class CityInfo
	{
		private string m_City, m_Building;
		private Point3D m_Location;

		public string City{ get{ return m_City; } }
		public string Building{ get{ return m_Building; } }
		public Point3D Location{ get{ return m_Location; } }

		public CityInfo( string city, string building, int x, int y, int z )
		{
			m_City = city;
			m_Building = building;
			m_Location = new Point3D( x, y, z );
		}
	}

	public delegate TimeSpan SkillUseCallback( Mobile m );
}
