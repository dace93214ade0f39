using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Monster
{
	/// <summary>
	/// Helpers of the network layer: imprecise comparisons used to skip unchanged sync data, GPS
	/// distances, and the packing of values into the bytes that packets carry.
	/// </summary>
	public static class MonsterExtensions
	{
		public static void Swap<T>(ref T a, ref T b)
		{
			T tmp = a;
			a = b;
			b = tmp;
		}

		/// <summary>Great-circle distance between two (latitude, longitude) points in degrees.</summary>
		public static float GetGpsDistanceKm(this Vector2 from, Vector2 to)
		{
			const double earthRadiusKm = 6371.0;
			double rad = Math.PI / 180.0;
			double dLat = (to.x - from.x) * rad;
			double dLon = (to.y - from.y) * rad;
			double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
				+ Math.Cos(from.x * rad) * Math.Cos(to.x * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
			return (float)(earthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
		}

		/// <summary>True when the squared distance is below sqrMagnitudePrecision.</summary>
		public static bool AlmostEquals(this Vector2 a, Vector2 b, float sqrMagnitudePrecision = 0.000099f)
		{
			return (a - b).sqrMagnitude < sqrMagnitudePrecision;
		}

		public static bool AlmostEquals(this Vector3 a, Vector3 b, float sqrMagnitudePrecision)
		{
			return (a - b).sqrMagnitude < sqrMagnitudePrecision;
		}

		/// <summary>True when the rotations differ by less than maxAngle degrees.</summary>
		public static bool AlmostEquals(this Quaternion a, Quaternion b, float maxAngle)
		{
			float dot = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
			return 2f * Mathf.Rad2Deg * (float)Math.Acos(Math.Min(dot, 1f)) < maxAngle;
		}

		public static bool ObjectIsSameWithInprecision(this Vector3 a, Vector3 b)
		{
			return a.AlmostEquals(b, MonsterNetwork.precisionForVectorSynchronization);
		}

		public static bool ObjectIsSameWithInprecision(this Quaternion a, Quaternion b)
		{
			return a.AlmostEquals(b, MonsterNetwork.precisionForQuaternionSynchronization);
		}

		/// <summary>
		/// Element-wise comparison of two sync frames; vectors, rotations and floats within the
		/// synchronization precisions count as equal.
		/// </summary>
		public static bool AlmostEquals(this object[] a, object[] b)
		{
			if (a == null || b == null)
				return a == b;

			if (a.Length != b.Length)
				return false;

			for (int i = 0; i < a.Length; i++)
			{
				object x = a[i], y = b[i];
				if (x is Vector3 && y is Vector3)
				{
					if (!((Vector3)x).ObjectIsSameWithInprecision((Vector3)y))
						return false;
				}
				else if (x is Quaternion && y is Quaternion)
				{
					if (!((Quaternion)x).ObjectIsSameWithInprecision((Quaternion)y))
						return false;
				}
				else if (x is float && y is float)
				{
					if (Math.Abs((float)x - (float)y) >= MonsterNetwork.precisionForFloatSynchronization)
						return false;
				}
				else if (!Equals(x, y))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>Packs values with their types (see MsgPackUtil), for ToObjectArray.</summary>
		public static byte[] ToByteArray(this object[] objects)
		{
			return MsgPackUtil.Pack(objects, false);
		}

		public static object[] ToObjectArray(this byte[] bytes)
		{
			return MsgPackUtil.Unpack<object[]>(bytes, false);
		}

		/// <summary>Serializes a record made for CustomBuff (members marked with CustomBuffMember).</summary>
		public static byte[] EncProtoBuf<T>(this T obj)
		{
			return CustomBuff.Serialize(obj);
		}

		public static T DecProtoBuf<T>(this byte[] bytes)
		{
			return CustomBuff.Deserialize<T>(bytes);
		}

		/// <summary>Instance methods of the type, public or not (private ones of base types excepted), that carry the attribute.</summary>
		public static List<MethodInfo> GetMethods(this Type type, Type attribute)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			return new List<MethodInfo>(Array.FindAll(type.GetMethods(flags), m => m.IsDefined(attribute, true)));
		}
	}
}
