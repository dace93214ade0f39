/*
 * Caches the integer IDs Unity assigns to a fixed set of shader property names, so material code
 * can set those properties by ID instead of by string. Each getter calls Shader.PropertyToID the
 * first time it is read and stores the result in its own static field, and later reads return the
 * stored value.
 */
using UnityEngine;

public class ShaderPropertyIds {
	/// <summary>
	/// Zero means the ID has not been looked up yet. The other backing fields also start at zero by
	/// default, so every getter uses the same check.
	/// </summary>
	private static int fallOff_range_ = 0;
	public static int FallOff_range
	{
		get { 
			if (fallOff_range_ == 0) {
				// Each string must match the property name declared in the shader exactly,
				// including case, as with "_Falloff_range" here and "_Falloff_Color" below.
				fallOff_range_ = Shader.PropertyToID ("_Falloff_range");
			}
			return fallOff_range_;
		}
	}

	private static int fallOff_color_;
	public static int FallOff_color
	{
		get { 
			if (fallOff_color_ == 0) {
				fallOff_color_ = Shader.PropertyToID ("_Falloff_Color");
			}
			return fallOff_color_;
		}
	}

	private static int rimPower_;
	public static int RimPower
	{
		get { 
			if (rimPower_ == 0) {
				rimPower_ = Shader.PropertyToID ("_RimPower");
			}
			return rimPower_;
		}
	}

	private static int alpha_;
	public static int Alpha {
		get {
			if (alpha_ == 0) {
				alpha_ = Shader.PropertyToID ("_Alpha");
			}

			return alpha_;
		}
	}



	private static int color_;
	public static int Color {
		get {
			if (color_ == 0) {
				color_ = Shader.PropertyToID ("_Color");
			}

			return color_;
		}
	}


	private static int cutout_;
	public static int Cutout {
		get {
			if (cutout_ == 0) {
				cutout_ = Shader.PropertyToID ("_Cutout");
			}

			return cutout_;
		}
	}

	private static int Intensity_;
	public static int Intensity {
		get {
			if (Intensity_ == 0) {
				Intensity_ = Shader.PropertyToID ("_Intensity");
			}

			return Intensity_;
		}
	}

	private static int Diffuse_;
	public static int Diffuse {
		get {
			if (Diffuse_ == 0) {
				Diffuse_ = Shader.PropertyToID ("_Diffuse");
			}

			return Diffuse_;
		}
	}

	private static int Noise_;
	public static int Noise {
		get {
			if (Noise_ == 0) {
				Noise_ = Shader.PropertyToID ("_Noise");
			}

			return Noise_;
		}
	}

	private static int FX_Color_;
	public static int FX_Color {
		get {
			if (FX_Color_ == 0) {
				FX_Color_ = Shader.PropertyToID ("_FX_Color");
			}
			return FX_Color_;
		}
	}
}
