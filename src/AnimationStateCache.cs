/*
 * Holds an AnimationState and a name worked out in Set. The name is empty for null, the state's
 * own name when it has no clip, and otherwise the clip's name.
 */
using UnityEngine;

/// <summary>
/// AnimationState 캐싱용
/// 
/// </summary>
public class AnimationStateCache
{
	AnimationState value_;
	string name_ = string.Empty;



	public AnimationState value
	{
		get { return value_; }
	}
	
	public string name
	{
		get { return name_; }
	}



	public void Set( AnimationState value )
	{
		value_ = value;

		if ( value_ == null ) {
			name_ = string.Empty;
		}
		// clip이 없으면 AnimationState의 name을 사용한다.
		else if ( value_.clip == null ) {
			name_ = value_.name;
		}
		else {
			name_ = value_.clip.name;
		}
	}
}
