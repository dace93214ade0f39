using UnityEngine;

/// <summary>
/// A stage hazard (meteor, pool, waterspout...). It registers with the GimmickManager when it
/// starts, places itself through CreateGimmick and runs its own states; state 3 means it is being
/// removed.
/// </summary>
public class Gimmick : MonoBehaviour
{
	public class Data
	{
		public Vector3 pos;
		public float warningTime = 1.5f;
		/// <summary>
		/// Regen points fall within this distance of the active hero.
		/// </summary>
		public float regenRadius = 4f;
	}

	public GameObject gimmickObj;
	protected int state;
	protected bool isAudioPlayed;
	protected Data data = new Data();

	protected virtual void Start()
	{
		GimmickManager.Instance.AddGimmick(this);
		CreateGimmick();
	}

	public virtual void CreateGimmick()
	{
	}

	/// <summary>
	/// Whether the active hero stands in the hazard.
	/// </summary>
	public virtual bool IsInRange()
	{
		return false;
	}

	/// <summary>
	/// A random point on the ground near the active hero, so the hazard threatens the player.
	/// </summary>
	protected Vector3 GetGimmickRegenPoint()
	{
		AI hero = LevelManager.Instance != null ? LevelManager.Instance.GetActiveHeroAI() : null;
		Vector3 center = hero != null ? hero.GetPosition() : transform.position;
		float angle = Random.Range(0f, 2f * Mathf.PI);
		float distance = Random.Range(0f, data.regenRadius);
		Vector3 point = center + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * distance;
		return LevelManager.Instance != null ? LevelManager.Instance.GetGroundPosition(point) : point;
	}
}
