using UnityEngine;

/// <summary>
/// One behaviour state of a character. AI.CreateState adds each state on a child object of the AI
/// and the AI enables exactly one at a time; a state starts disabled, so its OnEnable runs only
/// when the AI switches to it.
/// </summary>
public class State : MonoBehaviour
{
	public enum STATETYPE
	{
		WAIT,
		FREEMOVE,
		CHASEATTACK,
		CUSTOMATTACK,
		HIT,
		DIE,
		APPEARANCE,
		DISAPPEARANCE,
		BOSSATTACK,
		BOSSHIT,
		REMOTE,
		SUMMONMOVE
	}

	public AI ai;

	/// <summary>
	/// What kind of state this is; a state that does not say counts as waiting.
	/// </summary>
	public virtual STATETYPE StateType
	{
		get { return STATETYPE.WAIT; }
	}

	protected AnimationController aniCtrl
	{
		get { return ai != null ? ai.aniCtrl : null; }
	}

	protected NavMeshAgent navAgent
	{
		get { return ai != null ? ai.navAgent : null; }
	}

	/// <summary>
	/// Whether the nav agent drives the character's position and facing while this state runs.
	/// </summary>
	protected bool navAgentUpdate
	{
		set
		{
			NavMeshAgent agent = navAgent;
			if (agent != null && agent.enabled)
			{
				agent.updatePosition = value;
				agent.updateRotation = value;
			}
		}
	}

	protected float navAgentSpeed
	{
		set
		{
			if (navAgent != null)
				ai.navAgentSpeed = value;
		}
	}

	protected virtual void Awake()
	{
		FindAI();
		enabled = false;
	}

	/// <summary>
	/// Called by the AI once all its states exist.
	/// </summary>
	public void Init()
	{
		FindAI();
	}

	void FindAI()
	{
		if (ai == null && transform.parent != null)
			ai = transform.parent.GetComponent<AI>();
	}

	/// <summary>
	/// Called by the AI when it switches to this state (only the hit state gets the calls).
	/// </summary>
	public virtual void BeginState()
	{
	}

	public virtual void EndState()
	{
	}

	protected Vector3 GetPosition()
	{
		return ai.GetPosition();
	}
}
