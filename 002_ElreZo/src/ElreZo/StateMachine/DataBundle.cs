/*
 * Value-type bag with one slot each for an int, two floats, a string, a bool, a Vector3 and an
 * object, handed to state and action enter calls. Each Put method writes its slot and returns a
 * copy of the whole bundle, so a chain such as DataBundle.Create().PutInt(3).PutString("a") works
 * when its result is assigned. Unset slots read back as their type defaults.
 */
using UnityEngine;

namespace ElreZo.StateMachine
{
	public struct DataBundle
	{
		int 	_intValue;
		float 	_floatVal;
		float 	_floatVal2;
		string 	_stringVal;
		bool 	_boolValue;
		Vector3 _vector3Value;
		object 	_objectValue;

		/// <summary>
		/// Same as default(DataBundle): zero numbers, false, a zero vector and null references.
		/// </summary>
		public static DataBundle Create()
		{
			DataBundle bundle = new DataBundle();

			return bundle;
		}

		public DataBundle PutInt(int value)
		{
			_intValue = value;
			// Returns a copy of the updated struct. A call on a variable also updates that
			// variable, but in a chain only the final returned value holds every slot.
			return this;
		}
		public DataBundle PutFloat(float value)
		{
			_floatVal = value;
			return this;
		}
		public DataBundle PutFloat2(float value)
		{
			_floatVal2 = value;
			return this;
		}

		public DataBundle PutString(string value)
		{
			_stringVal = value;
			return this;
		}

		public DataBundle PutVector3(Vector3 value)
		{
			_vector3Value = value;
			return this;
		}

		public DataBundle PutBoolean(bool value)
		{
			_boolValue = value;
			return this;
		}

		public DataBundle PutObject(object value)
		{
			_objectValue = value;
			return this;
		}



		public int GetInt()
		{
			return _intValue;
		}

		public float GetFloat()
		{
			return _floatVal;
		}

		public float GetFloat2()
		{
			return _floatVal2;
		}

		public string GetString()
		{
			return _stringVal;
		}

		public Vector3 GetVector3()
		{
			return _vector3Value;
		}

		public bool GetBoolean()
		{
			return _boolValue;
		}

		public object GetObject()
		{
			return _objectValue;
		}
		/// <summary>
		/// Copies field by field, which gives the same result as plain struct assignment; the
		/// object slot still refers to the same instance.
		/// </summary>
		public DataBundle Copy()
		{
			DataBundle bundle = new DataBundle();
			bundle._boolValue = _boolValue;
			bundle._intValue = _intValue;
			bundle._floatVal = _floatVal;
			bundle._floatVal2 = _floatVal2;
			bundle._stringVal = _stringVal;
			bundle._vector3Value = _vector3Value;
			bundle._objectValue = _objectValue;
			return bundle;
		}
	}
}
