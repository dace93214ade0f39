/*
 * Animates one spawned drop from the mob to its landing spot and then to the active hero. While
 * DROPPED, it follows a lerp toward the destination, bounces on a gravity arc and spins; the first
 * landing schedules PickItem one second later. PickItem switches to MOVETOPLAYER and plays the
 * effects, and that state pulls the item to the hero, applying an instant item's ability group on
 * arrival. SetRootObj and SetItem must follow spawning, and disabling the component returns the
 * root object to the pool.
 */
using UnityEngine;

public class DroppedItem : MonoBehaviour
{
    #region constant
    /// <summary>
    /// Gravity for the bounce arc, in units per second squared.
    /// </summary>
    private const float g = 22.6f;
    private enum STATE { DROPPED, EATEN, MOVETOPLAYER, DESTROY }
    #endregion

    #region values
    private float v0;
    private float t;
    private float rotationSpeed = 1.0f;

    private Vector3 startPosition;
    private Vector3 destPosition;
    private float speed;
    private float delta;
    private float rotY;

    private int itemCount;
    private bool isInstanceItem;
    private STATE state_;
    private bool picked_;

    /// <summary>
    /// Cleared while the boss appearance event is shown; motion resumes waitTime seconds after the
    /// event ends.
    /// </summary>
    private bool bUpdate = true;
    private float waitTime = 0.3f;
    #endregion

    #region users
    private CustomEffectComponent effect;
    private GameObject rootObj;
    private int itemId;
    #endregion

    #region interface
    public void SetRootObj(GameObject root)
    {
        rootObj = root;
    }

    /// <summary>
    /// 아이템 설정.
    /// </summary>
    /// <param name="startPos">시작 위치.</param>
    /// <param name="destPos">목표 위치.</param>
    /// <param name="mobId">mob id.</param>
    /// <param name="dropInfo">드랍 정보.</param>
    public void SetItem(Vector3 startPos, Vector3 destPos, int mobId, DropInfo dropInfo)
    {
        // startPosition must be set before SetDestination, because the flight time depends on its
        // height.
        startPosition = startPos;

        SetDestination(destPos);

        itemId = dropInfo.itemId;
        itemCount = dropInfo.itemCount;
        isInstanceItem = dropInfo.instanceItem;
    }
    #endregion

    #region initialization
    void Awake()
    {
        rotY = UnityEngine.Random.Range(0f, 360f);
        state_ = STATE.DROPPED;
        effect = gameObject.GetComponent<CustomEffectComponent>() as CustomEffectComponent;
    }

    /// <summary>
    /// Returns the root object to the pool whenever this component is disabled, except while the
    /// application is quitting.
    /// </summary>
    void OnDisable()
    {
        if (Global.isQuit)
            return;

        Global.ObjectPool.Recycle(rootObj);
    }
    #endregion

    #region update
    private void SetUpdate()
    {
        bUpdate = true;
    }

    void Update()
    {
        if(LevelUIManager.Instance != null && LevelUIManager.Instance.IsShowBossAppearEvent())
        {
            bUpdate = false;
            return;
        }
            
        if (!bUpdate && !IsInvoking("SetUpdate"))
        {
            Invoke("SetUpdate", waitTime);
            return;
        }            

        if (!bUpdate)
            return;

        // delta grows by speed per second, so the horizontal lerp reaches the destination after
        // the computed flight time; the height comes separately from GetY.
        if (state_ == STATE.DROPPED)
        {
            delta += speed * Time.deltaTime;
            Vector3 vPos = Vector3.Lerp(startPosition, destPosition, Mathf.Clamp01(delta));
            vPos.y = GetY();
            transform.position = vPos;

            // Spins 360 degrees per second, times rotationSpeed.
            rotY += Time.deltaTime * 360f;
            if (rotationSpeed > 0)
                transform.rotation = Quaternion.AngleAxis(rotY * rotationSpeed, Vector3.up);
        }
        else if (state_ == STATE.EATEN)
        {
            Vector3 vPos = transform.position;
            vPos.y += 0.1f;
            transform.position = vPos;
            UpdateAlpha(1.0f - ((vPos.y - startPosition.y) / 2.5f));

            if (vPos.y > startPosition.y + 2.5f)
                Destroy();
        }
        else if (state_ == STATE.MOVETOPLAYER)
        {
            AI activateAI = LevelManager.Instance != null ? LevelManager.Instance.GetActiveHeroAI() : null;
            if (activateAI == null)
            {
                Destroy();
                return;
            }

            // Points at the hero's center; a squared distance under 0.2, about 0.45 units, counts
            // as arrival.
            Vector3 tgtPos = activateAI.GetCenterPosition(.1f) - transform.position;

            if (tgtPos.sqrMagnitude < .2f)
            {
                if (isInstanceItem)
                {
                    ItemData data = Global.db.GetItemData(itemId);

                    // The item's useValue is taken as an ability group id and applied straight to
                    // the hero; HP recovery groups also show the HUD recovery effect.
                    int groupId = data.useValue;
                    // 바로 Apply 한다

                    AbilityGroupData groupInfo = Global.db.GetAbilityGroupData(groupId);
                    if (groupInfo != null)
                    {
                        if (groupInfo.abilityId == ABILITY.RecoveryHPAdd || groupInfo.abilityId == ABILITY.RecoveryHPRate)
                        {
                            HUDManager.Instance.player.ShowRecoveryEffect();
                        }
                    }

                    AbilityGroupData.Apply(activateAI, groupId, null, 0, SKILL_KIND.Normal);
                }

                Destroy();
            }
            else
            {
                Vector3 dir = activateAI.GetCenterPosition(.1f) - startPosition;
                // fRatio is the remaining distance over the distance from the start point, clamped
                // to 0..1, and it scales the item from 1 down to 0.35; halfway gives 0.675.
                float fRatio = tgtPos.magnitude / dir.magnitude;
                fRatio = Mathf.Clamp01(fRatio);

                tgtPos.Normalize();
                float dist = Mathf.Clamp01(Time.deltaTime * 24f);

                float scale = fRatio * .65f + .35f;
                transform.SetLocalScale(scale, scale, scale);
                // After Normalize the squared magnitude is 1, so the step is just dist: 24 units
                // per second, at most 1 unit per frame.
                transform.position += tgtPos * (dist < tgtPos.sqrMagnitude ? dist : tgtPos.sqrMagnitude);
            }
        }
    }

    /// <summary>
    /// Destroys the pooled root when one was set, otherwise this object.
    /// </summary>
    void Destroy()
    {
        state_ = STATE.DESTROY;
        Component.Destroy(rootObj != null ? rootObj : gameObject);
    }

    /// <summary>
    /// Height above the start is v0·t − g·t²/2, with t reset at each bounce. On landing, v0 drops
    /// to 70%, e.g. 10 → 7 → 4.9, and only the first landing schedules PickItem.
    /// </summary>
    private float GetY()
    {
        t += Time.deltaTime;

        float y = v0 * t - g * 0.5f * t * t;

        if (y < 0)
        {
            v0 *= 0.7f;
            y = 0;
            t = 0;
            if (picked_ == false)
            {
                picked_ = true;
                Invoke("PickItem", 1.0f);
            }
        }

        return y + startPosition.y;
    }

    /// <summary>
    /// flightTime is how long the first arc takes to fall from start height to destination height.
    /// With v0 = 4.52 and equal heights it is (4.52 + 4.52) / 22.6 = 0.4 s, giving speed 2.5.
    /// </summary>
    private void SetDestination(Vector3 destPosition)
    {
        this.destPosition = destPosition;
        v0 = UnityEngine.Random.Range(4f, 10f);
        float flightTime = (v0 + Mathf.Sqrt(v0 * v0 + 2 * g * (startPosition.y - destPosition.y))) / g;
        speed = 1.0f / flightTime;
    }
    #endregion

    #region private function
    /// <summary>
    /// The state always becomes MOVETOPLAYER. Effects, the drop display and the sound run only when
    /// the user is not under the zero-profit punishment. Instant items reset their count to 0
    /// before the display is called, and gold (id 0) skips the display and the sound.
    /// </summary>
    private void PickItem()
    {
        state_ = STATE.MOVETOPLAYER;

        if (!Global.userMgr.CheckPunished(PUNISH.ZeroProfit))
        {
            if (isInstanceItem)
            {
                state_ = STATE.MOVETOPLAYER;

                itemCount = 0;

                if (effect != null)
                {
                    // Hides every child and reparents the effect to this transform, so only the
                    // effect stays visible.
                    for (int i = 0, count = transform.childCount; i < count; ++i)
                        transform.GetChild(i).gameObject.SetActive(false);

                    effect.transform.parent = transform;
                    effect.Play();
                }
            }
            else if (effect != null)
            {
                effect.transform.parent = transform;
                effect.Play();
            }

            if (itemId == 0)
                return;

            LevelUIManager.Instance.ShowItemDropFx(itemId, itemCount);

            AudioSource audioSource = GetComponent<AudioSource>();
            Global.audioMgr.PlaySFX(audioSource, "item_box01");

            if (state_ == STATE.EATEN) // 알이 깨지는 폭발 효과는 안만들어드림... 
            {
                Shader shader = Shader.Find("Mobile/Diffuse Alpha");
                MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < renderers.Length; ++i)
                {
                    if (null == renderers[i])
                        continue;

                    renderers[i].material.shader = shader;
                }
            }
        }
    }

    /// <summary>
    /// Only the first MeshRenderer found is tinted; reading .material gives that renderer its own
    /// material instance.
    /// </summary>
    private void UpdateAlpha(float alpha)
    {
        MeshRenderer renderer = GetComponentInChildren<MeshRenderer>();
        if (null != renderer)
        {
            renderer.material.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp01(alpha));
        }
    }
    #endregion
}
