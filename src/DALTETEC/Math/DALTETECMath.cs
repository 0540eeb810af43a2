// DALTETEC library: math constants.
namespace DALTETEC.Math
{
	public static class DALTETECMath
	{
		public const float Epsilon = 1e-5f;
	}
}
