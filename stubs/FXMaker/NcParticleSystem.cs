// Stand-in for the FXMaker effect plug-in: its particle-system component.
using UnityEngine;

public class NcParticleSystem : NcEffectBehaviour
{
	/// <summary>Whether the component ends the effect once no particle is alive.</summary>
	public bool m_bCheckAliveWhenUpdate = true;

	/// <summary>Sets the alive check of every particle-system component under target.</summary>
	public static void SetCheckAliveWhenUpdate(GameObject target, bool check)
	{
		foreach (NcParticleSystem ps in target.GetComponentsInChildren<NcParticleSystem>(true))
			ps.m_bCheckAliveWhenUpdate = check;
	}
}
