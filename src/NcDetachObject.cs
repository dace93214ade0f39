/*
 * Links an effect object to a separate object so that runtime speed changes on the effect also
 * reach the linked object. Create adds and wires the component in one step.
 */
using UnityEngine;

public class NcDetachObject : NcEffectBehaviour
{
	public GameObject m_LinkGameObject = null;

	public static NcDetachObject Create(GameObject parentObj, GameObject linkObject)
	{
		NcDetachObject ncEffectObject = parentObj.AddComponent<NcDetachObject>();
		ncEffectObject.m_LinkGameObject = linkObject;
		return ncEffectObject;
	}

	public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
		// Only runtime speed changes are forwarded.
		if (!bRuntime)
			return;

		NcEffectBehaviour.AdjustSpeedRuntime(m_LinkGameObject, fSpeedRate);
	}
}
