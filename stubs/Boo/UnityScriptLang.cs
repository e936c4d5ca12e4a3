// Stand-in for the UnityScript runtime (UnityScript.Lang): its Array class and the builtins converted scripts call.
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
	/// <summary>
	/// Array collects pushed values in order for foreach, and a null System.Array converts to null;
	/// parseInt and get_length wrap int.Parse and Length.
	/// </summary>
	public class Array : IEnumerable
	{
		readonly ArrayList items = new ArrayList();

		public void Push(object value)
		{
			items.Add(value);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public static explicit operator Array(System.Array values)
		{
			if (values == null) return null;
			Array array = new Array();
			foreach (object value in values) array.Push(value);
			return array;
		}
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}
	}

	public static class Extensions
	{
		public static int get_length(System.Array array)
		{
			return array.Length;
		}
	}
}
