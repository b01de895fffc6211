/*
 * Builds a game item for a manufacture ID from its database row. The row supplies a class name and
 * five string, eleven integer and two float columns. The code resolves that class, finds its
 * constructor taking (string[], int[], float[]) and invokes it with the three arrays. It then
 * stamps the manufacture ID on the new item and writes it to the item log. A missing row, class or
 * constructor is written to the error log and yields null.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using Server;
using Server.Network;
using Server.Items;
using Server.Mobiles;
using Server.Targeting;
using Server.Accounting;

using Server.ME.Logging;
using Server.ME.Database;

namespace Server.ME.Engines.Manufacture
{
	public abstract class EndProduct
	{
		public static Item GetItem( ushort manufactureID, ItemLogType type )
		{
			// Column order matters: index 0 is the ID, 1 the class name, 2–6 strings, 7–17
			// integers, 18–19 floats, and the loops below read purely by these offsets.
			string qryResult = "SELECT end_herstellungsid, klassenname, string_0, string_1, string_2, string_3, string_4, int_0, int_1, int_2, int_3, int_4, int_5, int_6, int_7, int_8, int_9, int_10, float_0, float_1 FROM endprodukte WHERE end_herstellungsid='{0}'";
			
			object[][] result = Database.Database.ExecuteQuery( qryResult, manufactureID );
			Item resultItem = null;
			
			if( !Database.Database.IsEmptyResult( result ) )
			{
				// The three slots hold the string, int and float arrays in the same order
				// GetItemConstructor requires of the constructor's parameters.
				object[] creationArray = new object[3];
				string[] StringParams = new string[5];
				int[] IntParams = new int[11];
				float[] FloatParams = new float[2];
				
				// j is the column offset of the current group: it starts at 2 to skip ID and class
				// name, then advances by each array's length, giving 2, 7 and 18.
				int j = 2;
				for( int i=0; i < StringParams.Length; i++ )
				{
					if( result[0][(i+j)] != null && !(result[0][(i+j)] is System.DBNull ) )
					{
						StringParams[i] = result[0][(i+j)] as string;
					}
					else
					{
						StringParams[i] = null;
					}
				}

				creationArray[0] = StringParams;
				j = j + StringParams.Length;
				
				for( int i=0; i < IntParams.Length; i++ )
				{
					if( result[0][(i+j)] != null && !(result[0][(i+j)] is System.DBNull ) )
					{
						IntParams[i] = (int)result[0][(i+j)];
					}
					else
					{
						// A NULL integer column arrives as int.MaxValue (floats as float.MaxValue
						// below), which keeps it distinct from a stored zero.
						IntParams[i] = int.MaxValue;
					}
				}

				creationArray[1] = IntParams;
				j = j + IntParams.Length;
				
				for( int i=0; i < FloatParams.Length; i++ )
				{
					if( result[0][(i+j)] != null && !(result[0][(i+j)] is System.DBNull ) )
					{
						FloatParams[i] = (float)result[0][(i+j)];
					}
					else
					{
						FloatParams[i] = float.MaxValue;
					}
				}

				creationArray[2] = FloatParams;

				ConstructorInfo c = GetItemConstructor((string)result[0][1]);
				
				if( c != null )
				{
					// Invoke spreads the three arrays over the constructor's three parameters.
					resultItem = c.Invoke( creationArray ) as Item;
					resultItem.ManufactureID = manufactureID;
				}
				else
				{
					ME.Logging.ErrorLog.Log( LoggingService.server, ErrorLogType.Error, "EndProduct.GetItemConstructor: Request nach nicht vorhandener Klasse: " + (string)result[0][1] );
				}
			}
			else
			{
				ME.Logging.ErrorLog.Log( LoggingService.server, ErrorLogType.Error, "BaseEndProduct: Request nach nicht vorhandener HerstellungsID: " + manufactureID );
			}
			
			// Every path that produced no item, including both logged failures above, also logs a
			// stack trace here.
			if( resultItem == null )
			{
				ME.Logging.ErrorLog.Log( LoggingService.server, ErrorLogType.Error, "BaseEndProduct: Error bei der Herstellungs von HerstellungsID " + manufactureID, new StackTrace().ToString() );
			}

			// Only successfully built items reach the item log, under the caller's log type.
			if( resultItem != null )
			{
				ItemLog.Log( type, resultItem );
			}
			
			return resultItem;
		}

        /// <summary>
        /// Returns the first public constructor of the named type whose parameters are exactly
        /// (string[], int[], float[]); null when the type is unknown or has no such constructor.
        /// </summary>
        private static ConstructorInfo GetItemConstructor(string classname)
        {
            Type t = ScriptCompiler.FindTypeByName(classname, false);
			
			if( t == null )
			{
				return null;
			}

            ConstructorInfo[] ctrs = t.GetConstructors();

            foreach (ConstructorInfo c in ctrs)
            {
                ParameterInfo[] paramInfos = c.GetParameters();
                if ( paramInfos.Length == 3 && paramInfos[0].ParameterType.Equals(typeof(string[])) && paramInfos[1].ParameterType.Equals(typeof(int[])) && paramInfos[2].ParameterType.Equals(typeof(float[])))
                {
                    //Alles prima, geben wir mal Zurück
                    return c;
                }
            }
            //Nix passendes gefunden also null retour
            return null;
        }
	}
}
