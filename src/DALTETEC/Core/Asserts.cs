// DALTETEC library: assertions that log an error and let the game go on.
using UnityEngine;

namespace DALTETEC.Core
{
	public static class Asserts
	{
		/// <summary>
		/// logs "Assertion failed" and returns; the caller carries on
		/// </summary>
		public static void Assert(bool condition)
		{
			Assert(condition, "Assertion failed");
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
				Debug.LogError(message);
		}
	}
}
