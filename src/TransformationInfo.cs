/*
 * Links a character's original AI and its transformed AI and tracks whether the transformation is
 * running. For the local player, it also writes that state into the level hero data.
 */
using UnityEngine;

public class TransformationInfo
{
	public AI originAI;

	public AI transformAI;

	public TransformData data;

	public bool isRunning;

	public float duration;

	/// <summary>
	/// With a transformed AI, this object is flagged; otherwise the flag goes on originAI's own
	/// transformInfo, which can be a different object, and the original AI is saved.
	/// </summary>
	public void Play()
	{
		if (this.transformAI != null)
		{
			this.isRunning = true;
			this.SaveTransformFlag(this.transformAI, true);
		}
		else if (this.originAI != null && this.originAI.transformInfo != null)
		{
			this.originAI.transformInfo.isRunning = true;
			this.SaveTransformFlag(this.originAI, true);
		}
	}

	public void Stop()
	{
		if (this.transformAI != null)
		{
			this.isRunning = false;
			this.SaveTransformFlag(this.transformAI, false);
		}
		else if (this.originAI != null && this.originAI.transformInfo != null)
		{
			this.originAI.transformInfo.isRunning = false;
			this.SaveTransformFlag(this.originAI, false);
		}
	}

	private void SaveTransformFlag(AI ai, bool on)
	{
		// Only the local player's heroes keep the flag, in the LevelHero found by characterId.
		if (ai != null && ai.IsMyPlayer())
		{
			LevelHero levelHero = LevelPlayData.GetLevelHero(ai.characterId);
			if (levelHero != null)
			{
				levelHero.transformed = on;
			}
		}
	}

	public bool IsEqualAI(AI target)
	{
		return !(target == null) && (this.originAI == target || this.transformAI == target);
	}

	public static bool IsEqualAI(AI self, AI target)
	{
		return !(self == null) && self.transformInfo != null && self.transformInfo.IsEqualAI(target);
	}

	/// <summary>
	/// Falls back to self when there is no transform link or no origin, so the result is null only
	/// for null input.
	/// </summary>
	public static AI GetOrigin(AI self)
	{
		if (self == null)
		{
			return null;
		}
		if (self.transformInfo == null)
		{
			return self;
		}
		if (self.transformInfo.originAI == null)
		{
			return self;
		}
		return self.transformInfo.originAI;
	}
}
