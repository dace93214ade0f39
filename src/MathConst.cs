/// <summary>
/// Constants passed to float maths (Projectile: Mathf.Min(MathConst.PI_2, ...)).
/// </summary>
public static class MathConst
{
	public const float PI_2 = (float)(System.Math.PI * 2.0);
}
