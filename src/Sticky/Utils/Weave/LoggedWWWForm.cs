/*
 * Wraps a Unity WWWForm and copies each added field into a dictionary, so ToString can log the
 * form's contents. Each Add overload records the value first and then passes the same arguments to
 * the wrapped form. The data and headers properties read directly from that form.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	public class LoggedWWWForm
	{
		/// <summary>
		/// Field name to value, filled only through the Add methods of this class.
		/// </summary>
		private Dictionary<string, object> parameters = new Dictionary<string, object>();

		public LoggedWWWForm()
		{
			Form = new WWWForm();
		}

		/// <summary>
		/// The wrapped form is created once in the constructor. Fields added straight to it skip
		/// the logging dictionary and do not appear in ToString.
		/// </summary>
		public WWWForm Form { get; private set; }


		public void AddBinaryData( string fieldName, byte[] contents )
		{
			parameters.SetOrCreate( fieldName, contents );
			Form.AddBinaryData( fieldName, contents );
		}

		public void AddBinaryData( string fieldName, byte[] contents, string fileName )
		{
			parameters.SetOrCreate( fieldName, contents );
			Form.AddBinaryData( fieldName, contents, fileName );
		}

		public void AddBinaryData( string fieldName, byte[] contents, string fileName, string mimeType )
		{
			parameters.SetOrCreate( fieldName, contents );
			Form.AddBinaryData( fieldName, contents, fileName, mimeType );
		}

		public void AddField( string fieldName, int i )
		{
			parameters.SetOrCreate( fieldName, i );
			Form.AddField( fieldName, i );
		}

		public void AddField( string fieldName, string value )
		{
			parameters.SetOrCreate( fieldName, value );
			Form.AddField( fieldName, value );
		}

		public void AddField( string fieldName, string value, Encoding e )
		{
			parameters.SetOrCreate( fieldName, value );
			Form.AddField( fieldName, value, e );
		}

		public byte[] data
		{
			get { return Form.data; }
		}

		public Dictionary<string, string> headers
		{
			get { return Form.headers; }
		}

		public override string ToString()
		{
			var builder = new StringBuilder();
			builder.AppendLine( "WWWForm:" );

			// Byte-array values print through their default ToString, which gives the type name
			// and not the bytes.
			foreach ( KeyValuePair<string, object> pair in parameters )
			{
				builder.AppendLine( pair.Key + " : " + pair.Value );
			}

			return builder.ToString();
		}
	}
}
