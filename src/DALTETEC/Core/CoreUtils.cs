// DALTETEC library: small helpers.
namespace DALTETEC.Core
{
	public static class CoreUtils
	{
		// Fisher-Yates shuffle in place
		public static void Shuffle<T>(T[] array, System.Random random)
		{
			for (int i = array.Length - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				T tmp = array[j];
				array[j] = array[i];
				array[i] = tmp;
			}
		}
	}
}
