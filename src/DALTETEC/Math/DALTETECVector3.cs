// DALTETEC library: a 3D vector, convertible to and from Unity's Vector3.
namespace DALTETEC.Math
{
	public struct DALTETECVector3
	{
		public float x;
		public float y;
		public float z;

		public DALTETECVector3(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		// normalises in place; returns the length it had
		public float Normalize()
		{
			float length = (float)System.Math.Sqrt(x * x + y * y + z * z);
			if (length >= DALTETECMath.Epsilon)
			{
				x /= length;
				y /= length;
				z /= length;
			}
			return length;
		}

		public static explicit operator DALTETECVector3(UnityEngine.Vector3 v)
		{
			return new DALTETECVector3(v.x, v.y, v.z);
		}

		public static explicit operator UnityEngine.Vector3(DALTETECVector3 v)
		{
			return new UnityEngine.Vector3(v.x, v.y, v.z);
		}
	}
}
