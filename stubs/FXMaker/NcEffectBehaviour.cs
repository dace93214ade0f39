// Stand-in for the FXMaker effect plug-in: the base of its effect components.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
	/// <summary>Tells every effect component under target (inactive ones too) that the effect now runs at speedRate.</summary>
	public static void AdjustSpeedRuntime(GameObject target, float speedRate)
	{
		if (target == null) return;
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true))
			effect.OnUpdateEffectSpeed(speedRate, true);
	}

	/// <summary>Called with the new speed rate; bRuntime is true for a change while the effect plays.</summary>
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
	}

	/// <summary>Restarts the effect; a component with state to rewind overrides it.</summary>
	public virtual void Reset()
	{
	}

	/// <summary>Keeps the effect from destroying its object when it ends; a component that destroys itself overrides it.</summary>
	public virtual void CancelAutoDestruct()
	{
	}
}
