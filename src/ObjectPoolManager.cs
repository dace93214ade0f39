/*
 * Keeps four independent ObjectPools so default objects, effects, tool effects and projectiles
 * never share stacks. Each Spawn must be paired with the Recycle of the same pool. Clear empties
 * all four.
 */
using UnityEngine;

public class ObjectPoolManager
{
	private ObjectPool defaultPool = new ObjectPool();
	private ObjectPool effectPool = new ObjectPool();
	private ObjectPool customEffectPool = new ObjectPool();       // effect tool에서 사용한 이펙트에만 사용됨
    private ObjectPool projectilePool = new ObjectPool();

	public GameObject Spawn(GameObject prefab)
	{
		return this.defaultPool.Spawn(prefab);
	}

	public GameObject Spawn(string prefabPath, bool selfActive = false)
	{
		return this.defaultPool.Spawn(prefabPath, selfActive);
	}
	
	public void Recycle(GameObject obj)
	{
		this.defaultPool.Recycle(obj);
	}

	/// <summary>
	/// needReset is captured by the lambda, which runs only for a fresh instance. New effects
	/// therefore skip ResetNcEffectBehaviour, and reused ones get it when the caller passes true.
	/// </summary>
	public GameObject SpawnEffect(GameObject prefab, bool needReset = true)
	{
		GameObject newEffect = this.effectPool.Spawn(prefab, (obj) => {
			needReset = false;
			
			// instance은 shadow가 있을 필요가 없음.
			// 그리되면 전투중 로그가 Camera.Render() too many spot lights 뜨는 경우가 생김.
			CommonUtil.DisableAllShadows(obj);
			
			// NcEffectBehaviour 의 autoDestruct를 해제 한다.
			obj.CancelNcEffectBehaviourAutoDestruct();
		});
		
		if (needReset)
			newEffect.ResetNcEffectBehaviour();
		return newEffect;
	}

	public void RecycleEffect(GameObject obj)
	{
		this.effectPool.Recycle (obj);
	}

	/// <summary>
	/// newSpawn comes back true only when a new instance was made, so the caller can do first-time
	/// setup.
	/// </summary>
	public GameObject SpawnCustomEffect(GameObject prefab, ref bool newSpawn)
	{
		bool _newSpawn = false;	
		GameObject newEffect = this.customEffectPool.Spawn(prefab, (obj) => {
			_newSpawn = true;

			// instance은 shadow가 있을 필요가 없음.
			// 그리되면 전투중 로그가 Camera.Render() too many spot lights 뜨는 경우가 생김.
			CommonUtil.DisableAllShadows(obj);
			
			// NcEffectBehaviour 의 autoDestruct를 해제 한다.
			obj.CancelNcEffectBehaviourAutoDestruct();
		});
		
		newSpawn = _newSpawn;
		return newEffect;
	}
	
	public void RecycleCustomEffect(GameObject obj)
	{
		this.customEffectPool.Recycle (obj);
	}

    public GameObject SpawnProjectile(ProjectileData data, HitData hitData, TargetObject target)
    {
        // With empty set to true, new projectiles are bare objects named after data.Prefab that
        // carry a Projectile component, not prefab copies.
        GameObject obj = this.projectilePool.Spawn(data.Prefab, (_obj) =>
        {
            _obj.AddComponent<Projectile>();
        }, true);

        // A fresh bare object has no BuffTrigger; a reused one may keep one from an earlier
        // flight.
        BuffTrigger trigger = obj.GetComponent<BuffTrigger>();
        bool isInit = false;
        if (data.trigger)
        {
	        if (trigger == null)
	            trigger = obj.AddComponent<BuffTrigger>();

            // 체이스 타입 지정
            Transform triggerChaseTransform = null;
            switch (data.triggerChaseType)
            {
                case PROJECTILE_CHASE_TYPE.Target:
		            // If the target is gone, the chase transform stays null and Init is skipped.
		            if (target.IsExist())
                    	triggerChaseTransform = target.ai.GetRootGameObject().transform;
                    break;
                case PROJECTILE_CHASE_TYPE.Hitter:
                    triggerChaseTransform = hitData.ai.GetRootGameObject().transform;
                    break;
                default:
                    triggerChaseTransform = obj.transform;
                    break;
            }
            if (triggerChaseTransform != null)
            {
                trigger.Init(hitData, data, triggerChaseTransform);
                isInit = true;
            }
            
        }
        // The trigger is enabled only if Init ran on this spawn. A leftover trigger is disabled
        // when data.trigger is false or no chase transform was found.
        if (trigger != null)
            trigger.enabled = isInit;

        return obj;
    }

    /// <summary>
    /// prefabName must equal data.Prefab's name so the object returns to the stack Spawn reads
    /// from.
    /// </summary>
    public void RecycleProjectile(string prefabName, GameObject obj)
    {
        this.projectilePool.Recycle(obj, prefabName);
    }

    public void DestroyAllProjectiles()
	{
		this.projectilePool.Clear();
	}


	public void Clear()
	{
		this.defaultPool.Clear();
		this.effectPool.Clear();
		this.customEffectPool.Clear();
		this.projectilePool.Clear();
	}
}
