// Stands in for the Jet/OleDb provider (System.Data.OleDb): a parameter is a value for the next
// `?` of the command text; its name is not used, as with Jet. OleDbType is System.Data's enum.
using System;
using System.Collections;
using System.Data;

namespace System.Data.OleDb
{
	internal class OleDbParameter
	{
		private object value;
		private OleDbType type;

		public OleDbParameter(string name, object value)
		{
			this.value = value;
		}

		public OleDbParameter(string name, OleDbType dataType, int size)
		{
			this.type = dataType;
		}

		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public OleDbType OleDbType
		{
			get { return type; }
		}
	}

	internal class OleDbParameterCollection
	{
		internal ArrayList list = new ArrayList();

		public OleDbParameter Add(OleDbParameter value)
		{
			list.Add(value);
			return value;
		}

		public OleDbParameter AddWithValue(string parameterName, object value)
		{
			return Add(new OleDbParameter(parameterName, value));
		}
	}
}
