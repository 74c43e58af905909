using System;
using System.Reflection;
using System.Globalization;
using App;

namespace App
{
	public class MyRefretion
	{
		/// <summary>
		/// スタックから関数名取得
		/// </summary>
		/// <returns>The method.</returns>
		/// <param name="index">Index.</param>
		private static MethodBase GetMethod( int index = 0 )
		{
			// Frame 0 is this method, so index + 1 skips it; index 0 returns the direct caller.
			System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace( true );
			return st.GetFrame( index + 1 ).GetMethod();
		}

		/// <summary>
		/// 関数名取得
		/// </summary>
		/// <returns>The name.</returns>
		/// <param name="index">Index.</param>
		public static string methodName( int index = 0 )
		{
			// The extra + 1 skips methodName itself, so index 0 names the method that called
			// methodName. Too large an index yields a null frame and a NullReferenceException.
			return GetMethod( index + 1 ).Name;
		}

		/// <summary>
		/// クラス名取得
		/// </summary>
		/// <returns>The name.</returns>
		/// <param name="index">Index.</param>
		public static string className( int index = 0 )
		{
			// For a nested type, ToString gives the full name with a '+' before the nested name,
			// not just the short class name.
			return GetMethod( index + 1 ).DeclaringType.ToString();
		}

		/// <summary>
		/// Enum文字列→Enum変換
		/// </summary>
		/// <returns>The enum.</returns>
		/// <param name="str">String.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T parseEnum<T>( string str )
		{
			// A null string gives the first value in Enum.GetValues order, which is sorted by
			// underlying value, not by declaration order. An unknown name makes Enum.Parse throw.
			return str != null ? ( T )Enum.Parse( typeof( T ), str ) : ( T )Enum.GetValues( typeof( T ) ).GetValue( 0 );
		}

		/// <summary>
		/// インスタンス作成
		/// </summary>
		/// <returns>The instance.</returns>
		/// <param name="typename">Typename.</param>
		/// <param name="args">Arguments.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T createInstance<T>( string typename, object[] args = null ) where T : class
		{
			// Type.GetType returns null for a name it cannot resolve, such as a type in another
			// assembly without an assembly-qualified name; the failure then surfaces in the catch
			// below.
			Type t = Type.GetType( typename );
			return createInstance( t, args ) as T;
		}

		/// <summary>
		/// インスタンス作成
		/// </summary>
		/// <returns>The instance.</returns>
		/// <param name="t">T.</param>
		/// <param name="args">Arguments.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static object createInstance( Type t , object[] args = null )
		{
			try
			{
				// Any failure, including a null type or no matching constructor, is logged and
				// turns into null rather than an exception.
				return Activator.CreateInstance( t , args );
			}
			catch( Exception ex )
			{
				AppDbg.Debug.Log( ex );
				return null;
			}
		}

		/// <summary>
		/// メソッド実行
		/// </summary>
		/// <returns>The invoke.</returns>
		/// <param name="methodname">Methodname.</param>
		/// <param name="instance">Instance.</param>
		/// <param name="args">Arguments.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T MethodInvoke<T>( string methodname = "GetInstance", T instance = null, object[] args = null ) where T : class
		{
			// The default method name is "GetInstance", and a null instance means a static call.
			// The cast to T throws if the method returns another type.
			return ( T )MethodInvoke( typeof( T ) , instance , methodname , args );
		}

		/// <summary>
		/// メソッド実行
		/// </summary>
		/// <returns>The invoke.</returns>
		/// <param name="type">Type.</param>
		/// <param name="methodname">Methodname.</param>
		/// <param name="instance">Instance.</param>
		/// <param name="args">Arguments.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T MethodInvoke<T>( Type type  , string methodname = "GetInstance", T instance = null, object[] args = null ) where T : class
		{
			return ( T )MethodInvoke( type , instance , methodname , args );
		}

		/// <summary>
		/// MEthodInvoke<T>のObject版
		/// </summary>
		/// <returns>The invoke.</returns>
		/// <param name="type">Type.</param>
		/// <param name="instance">Instance.</param>
		/// <param name="methodname">Methodname.</param>
		/// <param name="args">Arguments.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static object MethodInvoke<T>( Type type , T instance , string methodname, object[] args ) 
		{
			// GetMethod by name alone throws AmbiguousMatchException when the name is overloaded,
			// and finds only public members. A missing method returns null without logging.
			MethodInfo m = type.GetMethod( methodname );
			if( m == null ){ return null; }
			return m.Invoke( instance, args );
		}

		/// <summary>
		/// プロパティ取得
		/// </summary>
		/// <returns>The property.</returns>
		/// <param name="instance">Instance.</param>
		/// <param name="name">Name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static PropertyInfo GetProperty<T>( T instance , string name )
		{
			// The lookup uses the static type T, not the runtime type of instance, so properties
			// that exist only on a subclass are not found.
			return typeof( T ).GetProperty( name );
		}

		/// <summary>
		/// プロパティ取得
		/// </summary>
		/// <returns>The propertys.</returns>
		/// <param name="instance">Instance.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static PropertyInfo[] GetPropertys<T>( T instance )
		{
			return typeof( T ).GetProperties();
		}
	
		/// <summary>
		/// フィールドのセット
		/// </summary>
		/// <param name="to">To.</param>
		/// <param name="from">From.</param>
		/// <typeparam name="Tto">The 1st type parameter.</typeparam>
		/// <typeparam name="Tfrom">The 2nd type parameter.</typeparam>
		public static void setFields<Tto,Tfrom> (ref Tto to, Tfrom from) 
		{
			// Only public instance fields are copied, matched by name. A field type mismatch makes
			// SetValue throw.
			FieldInfo[] fromFields = typeof( Tfrom ).GetFields();
			object boxed = to;
			
			foreach( FieldInfo item in fromFields )
			{
				// A null string source value is replaced by an empty string; other null values are
				// copied as null.
				object value = item.GetValue( from ) != null ? item.GetValue( from ) : ( item.FieldType == typeof( string ) ? string.Empty : null ); 
				
				FieldInfo tof = typeof( Tto ).GetField( item.Name );
		
				if( tof != null )
				{
					// When Tto is a struct, the copy is written to one box that is then copied back
					// into to.
					tof.SetValue( boxed, value );
				}
			}
			to = ( Tto )boxed;
		}

		/// <summary>
		/// convert
		/// </summary>
		/// <param name="element">Element.</param>
		/// <param name="d">D.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		/// <typeparam name="Tdata">The 2nd type parameter.</typeparam>
		public static void convertRefrection<T,Tdata>( ref T element , Tdata d ) 
		{
			PropertyInfo[] propertys = GetPropertys( d );

			foreach( PropertyInfo item in propertys )
			{
				// A null property value becomes "", which then fails to parse for float, int or
				// bool targets; vector targets get zero.
				object data = item.GetValue( d ,null) != null ? item.GetValue( d ,null ) : string.Empty; 
				
				// Each value goes through ToString, so numbers are written and later parsed with
				// the current culture; vector and color parts are parsed with the invariant one.
				convert<T>( ref element , item.Name , data.ToString() );
			}
		}
		

		/// <summary>
		/// ConvertRefProperty
		/// </summary>
		/// <param name="element">Element.</param>
		/// <param name="name">Name.</param>
		/// <param name="val">Value.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void convert<T>( ref T element , string name , string val )
		{
			
			// Properties without a setter make SetValue throw; the name is matched
			// case-sensitively and only among public properties.
			PropertyInfo p = GetProperty( element , name );
		
			if( p != null )
			{
				object boxed = element;
				// For a struct T, the changes are made on a boxed copy that is written back to
				// element.
				if( p.PropertyType == typeof( UnityEngine.Vector2 ) )
					p.SetValue( boxed, convertVector2( val ), null );
					
				else if( p.PropertyType == typeof( UnityEngine.Vector3 ) )
					p.SetValue( boxed, convertVector3( val ), null );
					
				else if( p.PropertyType == typeof( UnityEngine.Vector4 ) )
					p.SetValue( boxed, convertVector4( val ), null );
								
				else if( p.PropertyType == typeof( float ) )
					p.SetValue( boxed, float.Parse( val ), null );
	
				else if( p.PropertyType == typeof( int ) )
					p.SetValue( boxed, int.Parse( val ), null );
	
				else if( p.PropertyType == typeof( string ) )
					p.SetValue( boxed, val, null );
				
				else if( p.PropertyType == typeof( bool ) )
					p.SetValue( boxed, bool.Parse( val ), null );
					
				else if( p.PropertyType == typeof( UnityEngine.Color ) )
					p.SetValue( boxed, convertColor( val ), null );

				else if( p.PropertyType.IsEnum )
					p.SetValue( boxed, Enum.Parse( p.PropertyType, val ), null );

				else
					p.SetValue( boxed, p.PropertyType.IsAssignableFrom( typeof( string ) ) ? val : Convert.ChangeType( val, p.PropertyType ), null );

				element = ( T )boxed;
			}
		}
		
		/// <summary>
		/// 文字列変換
		/// </summary>
		/// <param name="str">String.</param>
		private static void getVectorString( ref string str )
		{
			// Null or empty becomes four zeros so that every vector and color converter can index
			// up to temp[3].
			if( string.IsNullOrEmpty( str ) ){ str = "0,0,0,0"; }
			str = str.Trim( 'R', 'G', 'B', 'A', '(', ')' );
		}

		/// <summary>
		/// Vector2に変換
		/// </summary>
		/// <returns>The vector2.</returns>
		/// <param name="str">String.</param>
		public static UnityEngine.Vector2 convertVector2( string str )
		{
			getVectorString( ref str );
			string[] temp = str.Split( ',' );
			// Example: "1.5,2" gives (1.5, 2). Extra parts are ignored, and fewer than needed
			// throws IndexOutOfRangeException.
			return new UnityEngine.Vector2( float.Parse( temp[ 0 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 1 ], CultureInfo.InvariantCulture ) );
		}
		
		/// <summary>
		/// Vector3に変換
		/// </summary>
		/// <returns>The vector3.</returns>
		/// <param name="str">String.</param>
		public static UnityEngine.Vector3 convertVector3( string str )
		{
			getVectorString( ref str );
			string[] temp = str.Split( ',' );
			return new UnityEngine.Vector3( float.Parse( temp[ 0 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 1 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 2 ], CultureInfo.InvariantCulture ) );
		}
		
		/// <summary>
		/// Vector4に変換
		/// </summary>
		/// <returns>The vector4.</returns>
		/// <param name="str">String.</param>
		public static UnityEngine.Vector4 convertVector4( string str )
		{
			getVectorString( ref str );
			string[] temp = str.Split( ',' );
			return new UnityEngine.Vector4( float.Parse( temp[ 0 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 1 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 2 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 3 ], CultureInfo.InvariantCulture ) );
		}
		
		/// <summary>
		/// Colorに変換
		/// </summary>
		/// <returns>The color.</returns>
		/// <param name="str">String.</param>
		public static UnityEngine.Color convertColor( string str )
		{
			getVectorString( ref str );
			string[] temp = str.Split( ',' );
			// Components are read as 0 to 1 floats in r, g, b, a order, not 0 to 255.
			return new UnityEngine.Color( float.Parse( temp[ 0 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 1 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 2 ], CultureInfo.InvariantCulture ), float.Parse( temp[ 3 ], CultureInfo.InvariantCulture ) );
		}
	}
}
