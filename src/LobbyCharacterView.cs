/*
 * Places lobby hero models under this object and drives the camera that shows them, in one of
 * three modes: a single hero, a deck of slotted heroes, or a row of costume heroes. Loading and
 * animation requests are routed to the shared Global.lobbyPreviewMgr according to the current
 * previewType_, and each slot's HeroPreviewData holds that slot's rotation, pan, zoom and move
 * state. Pan, zoom, move and rotate calls write into that data, and
 * SetMainCameraTransformWithViewData turns it into a camera pose. Nothing in UpdateCamera runs
 * until Start has set isStarted_, and after that Update re-applies the camera every frame while
 * panning or zooming is enabled. SetCameraZoomMode switches those features on and off together,
 * and a ZoomAnimation can ease the camera toward a hero's default zoom and pan over time.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyCharacterView : MonoBehaviour
{

    /// <summary>
    /// Invoked with the loaded descriptor once a deck hero has been placed by OnDeckHeroLoaded.
    /// </summary>
    public delegate void OnDeckHeroLoadedDelegate(LobbyPreviewManager.PreviewDesc data);

    /// <summary>
    /// Per-slot placement and camera state. Single and costume modes read only index 0, while deck
    /// mode indexes it by slot.
    /// </summary>
    public HeroPreviewData[] previewDatas;
    /// <summary>
    /// When set, this one camera serves every slot; when null, each slot's
    /// HeroPreviewData.mainCamera is used instead.
    /// </summary>
    public Camera mainCamera;
    /// <summary>
    /// Applied as the camera's aspect only when mainCamera renders into a target texture.
    /// </summary>
    public float aspectRatio = 1.0f;
    public bool reflection;

    public bool featureMoveCamera;
    public Vector3 featureCameraMoveOffset;
    public bool featurePanCamera;
    public CameraPanData featurePanData = new CameraPanData();
    public bool featureCameraBounce;
    public bool featureRandomSkill;
    public bool featureZoomScale;
    public float featureZoomAmpFactor = 2.2f;
    /// <summary>
    /// Index 0 is the lowest allowed cameraZoomScale and index 1 the highest; the pan weight is
    /// measured across this range.
    /// </summary>
    public float[] featureZoomScaleMinMax = new float[] { 1f, 1.2f };
    /// <summary>
    /// Clamp range for hero height, used both to amplify the default zoom and to attenuate the pan
    /// range.
    /// </summary>
    public float[] featureHeroHeightMinMax = new float[] { 1f, 3.5f };
    public bool isPlayLoadAni = true;

    const float BG3DDefaultDistance = 15f;

    /// <summary>
    /// Stays false until Start runs, so UpdateCamera and OnEnable do nothing before then.
    /// </summary>
    bool isStarted_;
    PreviewType previewType_;

    bool dragging_;
    /// <summary>
    /// Set from outside while the user drags; the camera bounce is skipped for as long as it is
    /// true.
    /// </summary>
    public bool Dragging
    {
        get { return dragging_; }
        set { dragging_ = value; }
    }

    /// <summary>
    /// Base field of view captured in Start, which every later FOV update scales from.
    /// </summary>
    float fov_;

    OnDeckHeroLoadedDelegate onDeckHeroLoaded_;

    public bool EqualPreviewType(PreviewType type)
    {
        return (previewType_ == type);
    }

    /// <summary>
    /// Slot selects the preview data and prefab, and it is also folded into the callback name. Slot
    /// 0 yields "OnDeckHeroLoaded1", and only slots 0 to 5 have a matching handler below. A newer
    /// call replaces the stored callback.
    /// </summary>
    public void LoadDeckHero(int slot, int heroId, bool hideShadow = true, OnDeckHeroLoadedDelegate _delegatLoaded = null)
    {
        if (previewType_ != PreviewType.DeckHero)
            previewType_ = PreviewType.DeckHero;

        onDeckHeroLoaded_ = _delegatLoaded;

        Global.lobbyPreviewMgr.LoadDeckHero(slot, heroId, hideShadow, reflection, previewDatas[slot].prefabName, this.gameObject, "OnDeckHeroLoaded" + (1 + slot));
    }

    /// <summary>
    /// With resetRotate set, the slot's rotateY returns to the value snapshotted in Start.
    /// </summary>
    public void UnloadDeckHero(int slot, bool resetRotate = false)
    {
        Global.lobbyPreviewMgr.UnloadDeckHero(slot);
        if (resetRotate)
        {
            ResetRotate(slot);
        }
    }

    /// <summary>
    /// Shared handler for every deck slot. It positions the object, optionally starts idle,
    /// notifies the caller, and then refreshes the camera so the FOV and bounce take the new hero
    /// into account.
    /// </summary>
    void OnDeckHeroLoaded(LobbyPreviewManager.PreviewDesc desc, int slot)
    {
        InitObject(desc, previewDatas[slot], false);
        if (isPlayLoadAni)
        {
            PlayAnimation(slot, "idle");
        }

        if (onDeckHeroLoaded_ != null)
            onDeckHeroLoaded_(desc);

        UpdateCamera();

        return;
    }

    void OnDeckHeroLoaded1(LobbyPreviewManager.PreviewDesc desc)
    {
        OnDeckHeroLoaded(desc, 0);
    }

    void OnDeckHeroLoaded2(LobbyPreviewManager.PreviewDesc desc)
    {
        OnDeckHeroLoaded(desc, 1);
    }

    void OnDeckHeroLoaded3(LobbyPreviewManager.PreviewDesc desc)
    {
        OnDeckHeroLoaded(desc, 2);
    }

    void OnDeckHeroLoaded4(LobbyPreviewManager.PreviewDesc desc)
    {
        OnDeckHeroLoaded(desc, 3);
    }

    void OnDeckHeroLoaded5(LobbyPreviewManager.PreviewDesc desc)
    {
        OnDeckHeroLoaded(desc, 4);
    }

    void OnDeckHeroLoaded6(LobbyPreviewManager.PreviewDesc desc)
    {
        OnDeckHeroLoaded(desc, 5);
    }

    /// <summary>
    /// The reflection parameter hides the field of the same name; when true, the Y scale is flipped
    /// to -1. The only caller here passes false.
    /// </summary>
    void InitObject(LobbyPreviewManager.PreviewDesc desc, HeroPreviewData previewData, bool reflection)
    {
        var heroObject = desc.obj;
        if (null != heroObject)
        {
            // Clears the slot's zoom state without the flag that SetCameraZoomMode passes when it
            // leaves zoom mode.
            previewData.ResetZoomMode(false);

            heroObject.transform.parent = this.transform;
            heroObject.transform.localPosition = previewData.localPosition;
            heroObject.transform.localRotation = Quaternion.AngleAxis(previewData.rotateY, Vector3.up);
            heroObject.transform.localScale = new Vector3(1, !reflection ? 1 : -1, 1);

            // Slots with their own camera render on their own layer; otherwise the hero goes on
            // the shared Character layer.
            if (previewData.mainCamera != null)
            {
                NGUITools.SetChildLayer(heroObject.transform, previewData.layer);
            }
            else
            {
                NGUITools.SetChildLayer(heroObject.transform, Layer.Character);
            }
            Global.lobbyPreviewMgr.SetupLobbyShader(desc);
        }
    }

    /// <summary>
    /// Loads the single preview hero on layer 8 and looks up the player's own hero record by the
    /// manager's static PreviewHeroId. Returns null when nothing was loaded.
    /// </summary>
    public MyHeroInfo LoadPreviewMyHero()
    {
        var desc = LoadPreviewHero(8);
        if (desc == null)
        {
            return null;
        }

        return Global.me.GetHero(LobbyPreviewManager.PreviewHeroId);
    }

    /// <summary>
    /// The static PlayTierEffectWhenLoad flag is cleared only for the duration of this one load and
    /// set back to true once it returns.
    /// </summary>
    public LobbyPreviewManager.PreviewDesc LoadPreviewHeroWithTierEffectOff()
    {
        LobbyPreviewManager.PlayTierEffectWhenLoad = false;
        LobbyPreviewManager.PreviewDesc desc = LoadPreviewHero();
        LobbyPreviewManager.PlayTierEffectWhenLoad = true;

        return desc;
    }

    /// <summary>
    /// Switches to single-hero mode and places the hero at slot 0's position and rotation with unit
    /// scale. It returns null when either the descriptor or its object is missing, and in that case
    /// the transform and camera are left untouched.
    /// </summary>
    public LobbyPreviewManager.PreviewDesc LoadPreviewHero(int layer = 8)
    {
        if (previewType_ != PreviewType.SingleHero)
            previewType_ = PreviewType.SingleHero;

        var desc = Global.lobbyPreviewMgr.LoadPreviewHero();
        if (desc == null)
            return null;

        var heroObject = desc.obj;
        if (heroObject == null)
            return null;

        heroObject.transform.parent = this.transform;
        heroObject.transform.localPosition = previewDatas[0].localPosition;
        heroObject.transform.localRotation = Quaternion.AngleAxis(previewDatas[0].rotateY, Vector3.up);
        heroObject.transform.localScale = Vector3.one;

        NGUITools.SetChildLayer(heroObject.transform, layer);
        Global.lobbyPreviewMgr.SetupLobbyShader(desc);

        UpdateCamera();

        return desc;
    }

    /// <summary>
    /// A shared mainCamera wins over a per-slot camera. Null comes back when neither exists or the
    /// slot is invalid for the current mode.
    /// </summary>
    public Camera GetHeroCamera(int slot)
    {
        if (mainCamera != null)
        {
            return mainCamera;
        }
        else
        {
            var viewData = GetHeroPreviewData(slot);
            if (viewData != null)
            {
                return viewData.mainCamera;
            }
        }
        return null;
    }

    /// <summary>
    /// In single and costume mode every slot shares entry 0. In deck mode the slot is
    /// bounds-checked, so -1 or Length gives null.
    /// </summary>
    public HeroPreviewData GetHeroPreviewData(int slot)
    {
        if ((EqualPreviewType(PreviewType.SingleHero) || EqualPreviewType(PreviewType.CostumeHero))
            && previewDatas.Length > 0)
        {
            return previewDatas[0];
        }
        else if (EqualPreviewType(PreviewType.DeckHero)
            && slot >= 0 && slot < previewDatas.Length)
        {
            return previewDatas[slot];
        }

        return null;
    }

    /// <summary>
    /// The descriptor comes from whichever manager list matches the current mode. Any other mode
    /// returns null, and so every caller that needs a descriptor does nothing.
    /// </summary>
    public LobbyPreviewManager.PreviewDesc GetHeroPreviewDesc(int slot)
    {
        if (EqualPreviewType(PreviewType.CostumeHero))
        {
            return Global.lobbyPreviewMgr.CostumeHero_GetPreviewDesc(slot);
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            return Global.lobbyPreviewMgr.GetPreviewHero();
        }
        else if (EqualPreviewType(PreviewType.DeckHero))
        {
            return Global.lobbyPreviewMgr.GetDeckHero(slot);
        }

        return null;
    }

    public int GetHeroPreviewHeroId(int slot)
    {
        var desc = GetHeroPreviewDesc(slot);
        if (desc == null)
        {
            return 0;
        }
        return desc.heroId;
    }

    /// <summary>
    /// Deck and costume counts come from the manager, not from previewDatas.Length.
    /// </summary>
    public int GetNumOfSlots()
    {
        if (EqualPreviewType(PreviewType.CostumeHero))
        {
            return Global.lobbyPreviewMgr.CostumeHero_GetNumOfHeroes();
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            return 1;
        }
        else if (EqualPreviewType(PreviewType.DeckHero))
        {
            return Global.lobbyPreviewMgr.GetNumOfDecHeroes();
        }
        return 0;
    }

    /// <summary>
    /// Single mode ignores slot and always animates the one preview hero.
    /// </summary>
    public void PlayAnimation(int slot, string aniName)
    {
        if (EqualPreviewType(PreviewType.CostumeHero))
        {
            Global.lobbyPreviewMgr.CostumeHero_PlayAnimation(slot, aniName);
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            Global.lobbyPreviewMgr.PlayPreviewHeroAnimation(aniName);
        }
        else if (EqualPreviewType(PreviewType.DeckHero))
        {
            Global.lobbyPreviewMgr.PlayDeckHeroAnimation(slot, aniName);
        }
    }

    public void PlayAnimationForAll(string aniName)
    {
        if (EqualPreviewType(PreviewType.CostumeHero))
        {
            Global.lobbyPreviewMgr.CostumeHero_PlayAnimationForAll(aniName);
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            Global.lobbyPreviewMgr.PlayPreviewHeroAnimation(aniName);
        }
        else if (EqualPreviewType(PreviewType.DeckHero))
        {
            Global.lobbyPreviewMgr.PlayDeckHeroAnimationForAll(aniName);
        }
    }

    public void PlaySuccAnimation(int slot)
    {
        if (EqualPreviewType(PreviewType.CostumeHero))
        {
            Global.lobbyPreviewMgr.CostumeHero_PlayAnimation_Succ(slot);
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            Global.lobbyPreviewMgr.PlayPreviewHeroSuccAnimation();
        }
        else if (EqualPreviewType(PreviewType.DeckHero))
        {
            Global.lobbyPreviewMgr.PlayDeckHeroSuccAnimation(slot);
        }
    }

    public void PlayRandomAnimation(int slot)
    {
        if (EqualPreviewType(PreviewType.CostumeHero))
        {
            Global.lobbyPreviewMgr.CostumeHero_PlayRandomAnimation(slot);
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            Global.lobbyPreviewMgr.PlayPreviewRandomAnimation();
        }
        else if (EqualPreviewType(PreviewType.DeckHero))
        {
            Global.lobbyPreviewMgr.PlayDeckHeroRandomAnimation(slot);
        }
    }

    /// <summary>
    /// Random animations play only while zoom mode has turned featureRandomSkill on.
    /// </summary>
    public void PlayRandomSkillAnimation(int slot)
    {
        if (!featureRandomSkill)
        {
            return;
        }

        PlayRandomAnimation(slot);
    }

    /// <summary>
    /// A drag delta turns into degrees at -0.5 per unit, so a delta of 40 rotates by -20 degrees.
    /// Costume heroes rotate from their object's current angle and nothing is stored. Single and
    /// deck heroes accumulate in viewData.rotateY, which ResetRotate and the exit from zoom mode
    /// later re-apply. Returns false when there is no object to rotate.
    /// </summary>
    public bool RotateHeroWithDelta(int slot, float delta)
    {
        var viewData = GetHeroPreviewData(slot);

        if (EqualPreviewType(PreviewType.CostumeHero))
        {
            var desc = Global.lobbyPreviewMgr.CostumeHero_GetPreviewDesc(slot);
            if (desc != null && desc.obj != null)
            {
                var angle = desc.obj.transform.localRotation.eulerAngles.y;
                angle += (-delta * 0.5f);
                desc.obj.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
                return true;
            }
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            if (viewData == null)
            {
                return false;
            }
            viewData.rotateY += (-delta * 0.5f);
            var desc = Global.lobbyPreviewMgr.GetPreviewHero();
            if (desc != null && desc.obj != null)
            {
                desc.obj.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
                return true;
            }
        }
        else if (EqualPreviewType(PreviewType.DeckHero))
        {
            if (viewData == null)
            {
                return false;
            }
            viewData.rotateY += (-delta * 0.5f);
            var desc = Global.lobbyPreviewMgr.GetDeckHero(slot);
            if (desc != null && desc.obj != null)
            {
                desc.obj.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets an absolute Y angle. For single and deck heroes the angle is also stored in rotateY,
    /// and that stored value is updated even when the object is missing.
    /// </summary>
    public bool RotateHeroWithAngle(int slot, float angle)
    {
        var viewData = GetHeroPreviewData(slot);

        if (EqualPreviewType(PreviewType.CostumeHero))
        {
            var desc = Global.lobbyPreviewMgr.CostumeHero_GetPreviewDesc(slot);
            if (desc != null && desc.obj != null)
            {
                var curAngle = desc.obj.transform.localRotation.eulerAngles.y;
                curAngle = angle;
                desc.obj.transform.localRotation = Quaternion.AngleAxis(curAngle, Vector3.up);
                return true;
            }
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            if (viewData == null)
            {
                return false;
            }
            viewData.rotateY = angle;
            var desc = Global.lobbyPreviewMgr.GetPreviewHero();
            if (desc != null && desc.obj != null)
            {
                desc.obj.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
                return true;
            }
        }
        else if (EqualPreviewType(PreviewType.DeckHero))
        {
            if (viewData == null)
            {
                return false;
            }
            viewData.rotateY = angle;
            var desc = Global.lobbyPreviewMgr.GetDeckHero(slot);
            if (desc != null && desc.obj != null)
            {
                desc.obj.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The allowed pan range shrinks with zoom: at the minimum zoom the weight is 0, so theta is
    /// clamped to 0. With the hero height attenuator at 1 (short hero), the range is
    /// [-weight*thetaMin, weight]; at 0 (tall hero) it is [-weight, weight*thetaMax].
    /// </summary>
    public bool PanCameraWithDelta(int slot, float delta)
    {
        if (!featurePanCamera)
        {
            return false;
        }

        var viewData = GetHeroPreviewData(slot);
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null && desc.obj != null)
        {
            if (viewData == null)
            {
                return false;
            }

            var weight = GetCameraPanThetaWeight(slot, viewData);
            var attenuator = GetHeroAttenuatorBasedOnHeight(slot, 3);
            var minZoomScale = -weight * Mathf.Lerp(1f, GetThetaRangeToZoomScaleMin(slot), attenuator);
            var maxZoomScale = weight * Mathf.Lerp(GetThetaRangeToZoomScaleMax(slot), 1f, attenuator);

            // Sensitivity is divided by the weight so that a drag covers a similar share of the
            // narrower range. With weight 0.5, a delta of 20 becomes 0.2; at or below 0.1 a fixed
            // factor of 0.05 is used to avoid dividing by a tiny weight.
            if (weight > 0.1f)
            {
                delta *= 0.005f / weight;
            }
            else
            {
                delta *= 0.05f;
            }

            viewData.cameraPanTheta =
                Mathf.Clamp(viewData.cameraPanTheta + delta, minZoomScale, maxZoomScale);

            return SetMainCameraTransformWithViewData(GetHeroCamera(slot), viewData);
        }

        return false;
    }

    /// <summary>
    /// Absolute version of PanCameraWithDelta. ZoomCameraWithDelta and the zoom animation also call
    /// it, to keep theta inside the range for the current zoom.
    /// </summary>
    public bool PanCameraWithTheta(int slot, float theta)
    {
        if (!featurePanCamera)
        {
            return false;
        }

        var viewData = GetHeroPreviewData(slot);
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null && desc.obj != null)
        {
            if (viewData == null)
            {
                return false;
            }

            var weight = GetCameraPanThetaWeight(slot, viewData);
            var attenuator = GetHeroAttenuatorBasedOnHeight(slot, 3);
            var minZoomScale = -weight * Mathf.Lerp(1f, GetThetaRangeToZoomScaleMin(slot), attenuator);
            var maxZoomScale = weight * Mathf.Lerp(GetThetaRangeToZoomScaleMax(slot), 1f, attenuator);

            viewData.cameraPanTheta =
                Mathf.Clamp(theta, minZoomScale, maxZoomScale);

            return SetMainCameraTransformWithViewData(GetHeroCamera(slot), viewData);
        }

        return false;
    }

    /// <summary>
    /// Stores a 0..1 blend toward featureCameraMoveOffset; the zoom animation passes its progress
    /// here, so the camera slides as the zoom plays.
    /// </summary>
    public bool MoveCameraWithLerp(int slot, float lerp)
    {
        if (!featureMoveCamera)
        {
            return false;
        }

        var viewData = GetHeroPreviewData(slot);
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null && desc.obj != null)
        {
            if (viewData == null)
            {
                return false;
            }

            viewData.cameraMoveLerp = Mathf.Clamp01(lerp);

            return SetMainCameraTransformWithViewData(GetHeroCamera(slot), viewData);
        }

        return false;
    }

    /// <summary>
    /// Returns (maxHeight / clampedHeight) raised to the power. With the {1, 3.5} range and power
    /// 3, a hero 2.5 tall gives 1.4^3 = 2.744, a hero 0.5 tall clamps to 1 and gives 42.875, and a
    /// missing descriptor gives 1.
    /// </summary>
    public float GetHeroAmplifierBasedOnHeight(int slot, int power)
    {
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null)
        {
            var standardRatio =
                featureHeroHeightMinMax[1] / Mathf.Clamp(desc.GetHeight(), featureHeroHeightMinMax[0], featureHeroHeightMinMax[1]);

            var amplifier = 1f;
            for (var i = 0; i < power; ++i)
            {
                amplifier *= standardRatio;
            }

            return amplifier;
        }
        return 1f;
    }

    /// <summary>
    /// Returns 1 minus the normalised clamped height raised to the power. With {1, 3.5}, a height
    /// of 2.25 normalises to 0.5, and power 3 gives 1 - 0.125 = 0.875. Heights at or below 1 give
    /// 1, heights at or above 3.5 give 0, and a missing descriptor gives 0.
    /// </summary>
    public float GetHeroAttenuatorBasedOnHeight(int slot, int power)
    {
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null)
        {
            var standardRatio =
                (Mathf.Clamp(desc.GetHeight(), featureHeroHeightMinMax[0], featureHeroHeightMinMax[1]) - featureHeroHeightMinMax[0]) /
                (featureHeroHeightMinMax[1] - featureHeroHeightMinMax[0]);

            var attenuator = 1f;
            for (var i = 0; i < power; ++i)
            {
                attenuator *= standardRatio;
            }

            return 1f - attenuator;
        }
        return 0f;
    }

    /// <summary>
    /// Position of the current zoom within featureZoomScaleMinMax, clamped to 0..1; a zoom of 1.1
    /// in {1, 1.2} gives 0.5. A null viewData counts as full weight.
    /// </summary>
    private float GetCameraPanThetaWeight(int slot, HeroPreviewData viewData)
    {
        if (viewData == null)
        {
            return 1f;
        }

        var zoomScaleDistance = featureZoomScaleMinMax[1] - featureZoomScaleMinMax[0];
        var curZoomScale = viewData.cameraZoomScale - featureZoomScaleMinMax[0];

        var lerp = curZoomScale / zoomScaleDistance;

        return Mathf.Clamp(lerp, 0f, 1f);
    }

    /// <summary>
    /// A zero default from the hero's descriptor means "derive it from height". With amplifier
    /// 2.744 and factor 2.2 that gives 1 + 0.01*2.2*2.744 = 1.0604; ZoomCameraWithScale later
    /// clamps the result into featureZoomScaleMinMax.
    /// </summary>
    public float GetDefaultZoomScale(int slot)
    {
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null)
        {
            var defaultZoom = desc.GetDefaultZoomScale();
            if (Mathf.Approximately(defaultZoom, 0f))
            {
                var amplifier = GetHeroAmplifierBasedOnHeight(slot, 3);

                return 1f + 0.01f * featureZoomAmpFactor * amplifier;
            }
            return defaultZoom;
        }
        return 1f;
    }

    public float GetDefaultPanTheta(int slot)
    {
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null)
        {
            return desc.GetDefaultPanTheta();
        }
        return 0f;
    }

    /// <summary>
    /// A non-zero per-hero value overrides the featurePanData default, and both are capped at 1, so
    /// 1.5 becomes 1. GetThetaRangeToZoomScaleMax follows the same rule.
    /// </summary>
    public float GetThetaRangeToZoomScaleMin(int slot)
    {
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null)
        {
            var thetaToMin = desc.GetThetaRangeToZoomScaleMin();
            if (!Mathf.Approximately(thetaToMin, 0f))
            {
                return Mathf.Min(thetaToMin, 1f);
            }
        }
        return Mathf.Min(featurePanData.thetaRangeToZoomScaleMinMax[0], 1f);
    }

    public float GetThetaRangeToZoomScaleMax(int slot)
    {
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null)
        {
            var thetaToMax = desc.GetThetaRangeToZoomScaleMax();
            if (!Mathf.Approximately(thetaToMax, 0f))
            {
                return Mathf.Min(thetaToMax, 1f);
            }
        }
        return Mathf.Min(featurePanData.thetaRangeToZoomScaleMinMax[1], 1f);
    }

    /// <summary>
    /// The pose is built around initialCamPos plus the move offset: at theta 0 the camera sits at
    /// initialCamPos + moveOffset with originRotation. Positive theta blends toward the min pose
    /// and negative theta toward the max pose; at 0.5 it is halfway. Returns false when the camera
    /// or the data is missing.
    /// </summary>
    private bool SetMainCameraTransformWithViewData(Camera heroCam, HeroPreviewData viewData)
    {
        if (null != heroCam && viewData != null)
        {
            Vector3 moveOffset = Vector3.zero;

            if (featureMoveCamera)
            {
                moveOffset = Vector3.Lerp(Vector3.zero, featureCameraMoveOffset, viewData.cameraMoveLerp);
            }

            // Taking away localOriginPosition here cancels the origin term added in the lerps
            // below, so every pan pose is measured relative to the saved camera position.
            var cameraPos = viewData.initialCamPos - featurePanData.localOriginPosition + moveOffset;

            if (viewData.cameraPanTheta > 0)
            {
                var localPos = Vector3.Lerp(featurePanData.localOriginPosition + cameraPos, featurePanData.localMinPosition + cameraPos, Mathf.Clamp01(viewData.cameraPanTheta));
                var rotation = Quaternion.Lerp(featurePanData.originRotation, featurePanData.minRotation, Mathf.Clamp01(viewData.cameraPanTheta));

                heroCam.transform.localPosition = localPos;
                heroCam.transform.rotation = rotation;
            }
            else
            {
                var localPos = Vector3.Lerp(featurePanData.localOriginPosition + cameraPos, featurePanData.localMaxPosition + cameraPos, Mathf.Clamp01(-viewData.cameraPanTheta));
                var rotation = Quaternion.Lerp(featurePanData.originRotation, featurePanData.maxRotation, Mathf.Clamp01(-viewData.cameraPanTheta));

                heroCam.transform.localPosition = localPos;
                heroCam.transform.rotation = rotation;
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Each unit of delta changes the zoom by 0.1 before clamping. The pan is then re-applied with
    /// the same theta because the allowed pan range depends on the zoom, so zooming out can pull
    /// theta back toward 0.
    /// </summary>
    public bool ZoomCameraWithDelta(int slot, float delta)
    {
        if (!featureZoomScale)
        {
            return false;
        }

        var viewData = GetHeroPreviewData(slot);
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null && desc.obj != null)
        {
            if (viewData == null)
            {
                return false;
            }

            viewData.cameraZoomScale += delta * 0.1f;
            viewData.cameraZoomScale = Mathf.Clamp(viewData.cameraZoomScale, featureZoomScaleMinMax[0], featureZoomScaleMinMax[1]);

            PanCameraWithTheta(slot, viewData.cameraPanTheta);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the zoom only. The camera FOV picks it up on the next UpdateCamera, which Update calls
    /// while zooming is enabled.
    /// </summary>
    public bool ZoomCameraWithScale(int slot, float scale)
    {
        if (!featureZoomScale)
        {
            return false;
        }

        var viewData = GetHeroPreviewData(slot);
        var desc = GetHeroPreviewDesc(slot);
        if (desc != null && desc.obj != null)
        {
            if (viewData == null)
            {
                return false;
            }

            viewData.cameraZoomScale = Mathf.Clamp(scale, featureZoomScaleMinMax[0], featureZoomScaleMinMax[1]);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts a zoom toward the hero's default zoom and pan from the current values. The call is
    /// refused while an animation is already running, and also when the slot has no preview data.
    /// </summary>
    public bool PlayZoomInCameraWithAnimation(int slot, float clipTime, OnAnimationFinished onFinished)
    {
        if (zoomAnimation_ == null)
        {
            var viewData = GetHeroPreviewData(slot);
            if (viewData == null)
            {
                return false;
            }

            zoomAnimation_ = new ZoomAnimation();
            zoomAnimation_.slot = slot;
            zoomAnimation_.viewData = viewData;
            zoomAnimation_.clipTime = clipTime;
            zoomAnimation_.curTime = 0f;
            zoomAnimation_.startScale = viewData.cameraZoomScale;
            zoomAnimation_.endScale = GetDefaultZoomScale(slot);
            zoomAnimation_.startPanTheta = viewData.cameraPanTheta;
            zoomAnimation_.endPanTheta = GetDefaultPanTheta(slot);
            zoomAnimation_.onAnimationFinished = onFinished;

            return true;
        }

        return false;
    }

    public bool PlayZoomOutCameraWithAnimation(int slot, float clipTime, OnAnimationFinished onFinished)
    {
        return false;
    }

    ZoomAnimation zoomAnimation_;

    public delegate void OnAnimationFinished(HeroPreviewData viewData);

    /// <summary>
    /// Progress state for one zoom animation. Update advances it, and LobbyCharacterView.Update
    /// reads the interpolated values each frame and clears it once finished.
    /// </summary>
    public class ZoomAnimation
    {
        internal bool finished;
        internal int slot;
        internal HeroPreviewData viewData;
        internal float curTime;
        internal float clipTime;
        internal float startScale;
        internal float endScale;
        internal float startPanTheta;
        internal float endPanTheta;
        internal OnAnimationFinished onAnimationFinished;

        public float CurrentScale
        {
            get
            {
                return Mathf.Lerp(startScale, endScale, CurrentLerp);
            }
        }

        public float CurrentPanTheta
        {
            get
            {
                return Mathf.Lerp(startPanTheta, endPanTheta, CurrentLerp);
            }
        }

        /// <summary>
        /// curTime can overshoot clipTime by one frame's delta, so this may briefly exceed 1;
        /// Mathf.Lerp clamps it. A clip time of 0 or less keeps the start values.
        /// </summary>
        public float CurrentLerp
        {
            get
            {
                if (clipTime <= 0f)
                {
                    return 0f;
                }
                return curTime / clipTime;
            }
        }

        /// <summary>
        /// The finish callback fires on the first frame after curTime reaches clipTime, not on the
        /// frame that reaches it. With a zero clip time it fires on the first call.
        /// </summary>
        internal void Update()
        {
            if (!finished)
            {
                if (curTime < clipTime)
                {
                    curTime += Time.deltaTime;
                }
                else
                {
                    if (onAnimationFinished != null)
                    {
                        onAnimationFinished(viewData);
                    }
                    finished = true;
                }
            }
        }
    }

    /// <summary>
    /// Turning zoom mode on enables pan, zoom, random skills and camera movement together, along
    /// with multi-touch for every UI camera. It also records the camera pose that
    /// SetMainCameraTransformWithViewData offsets from and shows only the chosen slot's hero.
    /// </summary>
    public void SetCameraZoomMode(int slot, bool isZoomMode)
    {
        var viewData = GetHeroPreviewData(slot);
        if (viewData == null)
        {
            return;
        }

        if (isZoomMode)
        {
            UICamera.entireCameraMultiTouchEnable = true;

            featurePanCamera = true;
            featureZoomScale = true;
            featureRandomSkill = true;
            featureMoveCamera = true;

            // Save initial camera transform
            var mainCam = GetHeroCamera(slot);
            if (mainCam != null)
            {
                viewData.initialCamPos = mainCam.transform.localPosition;
                viewData.initialCamRot = mainCam.transform.rotation;
            }

            // Hide other heroes
            for (var i = 0; i < GetNumOfSlots(); ++i)
            {
                var desc = GetHeroPreviewDesc(i);
                if (desc != null && desc.obj != null)
                {
                    if (i != slot)
                    {
                        desc.obj.SetActive(false);
                    }
                    else
                    {
                        desc.obj.SetActive(true);
                        UpdateHeroInfoZoomModeTitle(desc);
                    }
                }
            }
        }
        else
        {
            // Leaving zoom mode resets the data, returns every hero to idle, re-applies the stored
            // rotation and restores the recorded camera pose.
            viewData.ResetZoomMode(true);
            PlayAnimationForAll("idle");

            RotateHeroWithAngle(slot, viewData.rotateY);

            var mainCam = GetHeroCamera(slot);
            if (mainCam != null)
            {
                mainCam.transform.localPosition = viewData.initialCamPos;
                mainCam.transform.rotation = viewData.initialCamRot;
            }

            // This runs while featureZoomScale is still true, so the FOV is divided by whatever
            // cameraZoomScale ResetZoomMode left.
            UpdateFOV(slot);

            featurePanCamera = false;
            featureZoomScale = false;
            featureRandomSkill = false;
            featureMoveCamera = false;

            // A running zoom animation is dropped here without its finish callback being called.
            zoomAnimation_ = null;

            UICamera.entireCameraMultiTouchEnable = false;

            for (var i = 0; i < GetNumOfSlots(); ++i)
            {
                var desc = GetHeroPreviewDesc(i);
                if (desc != null && desc.obj != null)
                {
                    desc.obj.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Deck and costume modes loop over previewDatas.Length. Slots whose preview data or descriptor
    /// is missing are skipped inside UpdatePanningCameraBounce.
    /// </summary>
    void UpdateCameraBounceForAll()
    {
        if (EqualPreviewType(PreviewType.SingleHero))
        {
            UpdatePanningCameraBounce(0);
        }
        else if (EqualPreviewType(PreviewType.DeckHero) || EqualPreviewType(PreviewType.CostumeHero))
        {
            for (var i = 0; i < previewDatas.Length; ++i)
            {
                UpdatePanningCameraBounce(i);
            }
        }
    }

    /// <summary>
    /// Pulls theta back toward 0 in proportion to its size and to the weight. With theta 0.4,
    /// weight 0.5 and a 0.02 s frame, the step is -0.004, so the decay slows as theta shrinks. The
    /// result is clamped to the same range the drag uses.
    /// </summary>
    void UpdatePanningCameraBounce(int slot)
    {
        if (featurePanCamera && featureCameraBounce)
        {
            var viewData = GetHeroPreviewData(slot);
            var desc = GetHeroPreviewDesc(slot);
            if (desc != null && desc.obj != null)
            {
                if (viewData == null)
                {
                    return;
                }
                var weight = GetCameraPanThetaWeight(slot, viewData);
                var attenuator = GetHeroAttenuatorBasedOnHeight(slot, 3);
                var minZoomScale = -weight * Mathf.Lerp(1f, GetThetaRangeToZoomScaleMin(slot), attenuator);
                var maxZoomScale = weight * Mathf.Lerp(GetThetaRangeToZoomScaleMax(slot), 1f, attenuator);
                var delta = 0f;

                if (viewData.cameraPanTheta > 0f)
                {
                    delta = -1f * Time.deltaTime * viewData.cameraPanTheta * weight;
                }
                else
                {
                    delta = -1f * Time.deltaTime * viewData.cameraPanTheta * weight;
                }

                viewData.cameraPanTheta =
                    Mathf.Clamp(viewData.cameraPanTheta + delta, minZoomScale, maxZoomScale);

                SetMainCameraTransformWithViewData(GetHeroCamera(slot), viewData);
            }
        }
    }

    /// <summary>
    /// Every costume hero starts from slot 0's position and rotation, shifted along x and z by its
    /// index. The z shift also depends on which hero has focus. Returns false without placing
    /// anything when the load gives no object.
    /// </summary>
    public bool CostumeHero_Load(int index, int heroId, bool isHave, int focusHeroIndex)
    {
        if (previewType_ != PreviewType.CostumeHero)
            previewType_ = PreviewType.CostumeHero;

        var desc = Global.lobbyPreviewMgr.CostumeHero_Load(index, heroId);
        if (desc == null)
            return false;

        var heroObject = desc.obj;
        if (heroObject == null)
            return false;

        var localPosition = previewDatas[0].localPosition;
        var rotateY = previewDatas[0].rotateY;
        localPosition.x += HeroPreviewCostume.GetPositionX(index);
        localPosition.z += HeroPreviewCostume.GetPositionZ(index, focusHeroIndex);

        heroObject.transform.parent = this.transform;
        heroObject.transform.localPosition = localPosition;
        heroObject.transform.localRotation = Quaternion.AngleAxis(rotateY, Vector3.up);
        heroObject.transform.localScale = Vector3.one;

        Global.lobbyPreviewMgr.CostumeHero_ApplyShader(desc, index, focusHeroIndex, isHave);

        Global.lobbyPreviewMgr.PlayAnimation(desc, "idle");

        UpdateCamera();

        return true;
    }

    public void CostumeHero_ChangeFocus(int selectedHeroIndex, List<CostumeData> hasCostumeDataList)
    {
        Global.lobbyPreviewMgr.CostumeHero_ChangeFocus(selectedHeroIndex, hasCostumeDataList);
    }

    /// <summary>
    /// Records the base FOV and the initial rotations before the first camera update, because
    /// UpdateFOV scales from fov_ and ResetRotate restores initialRotateY.
    /// </summary>
    void Start()
    {
        isStarted_ = true;

        SaveCameraFovAncHeroRotations();
        UpdateCamera();
    }

    /// <summary>
    /// Camera refresh runs every frame only while panning or zooming is enabled. The animation step
    /// is applied after ZoomAnimation.Update, so the finishing frame still applies the final values
    /// before the animation is cleared.
    /// </summary>
    void Update()
    {
        if (featurePanCamera || featureZoomScale)
        {
            UpdateCamera();
        }

        if (zoomAnimation_ != null)
        {
            zoomAnimation_.Update();

            MoveCameraWithLerp(zoomAnimation_.slot, zoomAnimation_.CurrentLerp);
            PanCameraWithTheta(zoomAnimation_.slot, zoomAnimation_.CurrentPanTheta);
            ZoomCameraWithScale(zoomAnimation_.slot, zoomAnimation_.CurrentScale);

            if (zoomAnimation_.finished)
            {
                zoomAnimation_ = null;
            }
        }

        featurePanData.UpdateQuaternion();
    }

    /// <summary>
    /// When no camera is found for slot 0 in the current mode, slot 0's own camera is tried
    /// directly. Without any camera fov_ stays 0.
    /// </summary>
    void SaveCameraFovAncHeroRotations()
    {
        Camera heroCam = GetHeroCamera(0);
        if (heroCam == null && previewDatas.Length > 0)
        {
            heroCam = previewDatas[0].mainCamera;
        }

        if (heroCam != null)
        {
            fov_ = heroCam.fieldOfView;
        }
        foreach (var data in previewDatas)
        {
            data.initialRotateY = data.rotateY;
        }
    }

    /// <summary>
    /// A render-texture camera gets the fixed aspect ratio; otherwise the FOV adapts to the screen.
    /// Dragging suppresses the bounce so it does not fight the user.
    /// </summary>
    void UpdateCamera()
    {
        if (!isStarted_)
            return;

        if (null != mainCamera && null != mainCamera.targetTexture)
        {
            mainCamera.aspect = aspectRatio;
        }
        else
        {
            UpdateFOVForAll();
        }

        if (!Dragging)
        {
            UpdateCameraBounceForAll();
        }
    }

    /// <summary>
    /// When the screen ratio is at or above the reference ratio, the FOV grows in proportion. For
    /// example, fov_ 30 with ratios 0.6 and 0.5 gives 36; below the reference ratio fov_ is used as
    /// is.
    /// </summary>
    void UpdateFOVForAll()
    {
        var curAspect = ManualResolution.ScreenAspectRatio;
        var staAspect = ManualResolution.height / ManualResolution.width;

        if (curAspect >= staAspect)
        {
            UpdateFOVForAll(fov_ * curAspect / staAspect);
        }
        else
        {
            UpdateFOVForAll(fov_);
        }
    }

    void UpdateFOVForAll(float fov)
    {
        if (EqualPreviewType(PreviewType.DeckHero) || EqualPreviewType(PreviewType.CostumeHero))
        {
            int slot = 0;
            for (slot = 0; slot < previewDatas.Length; ++slot)
            {
                UpdateFOV(slot, fov);
            }
        }
        else if (EqualPreviewType(PreviewType.SingleHero))
        {
            UpdateFOV(0, fov);
        }
    }

    void UpdateFOV(int slot)
    {
        var curAspect = ManualResolution.ScreenAspectRatio;
        var staAspect = ManualResolution.height / ManualResolution.width;

        if (curAspect >= staAspect)
        {
            UpdateFOV(slot, fov_ * curAspect / staAspect);
        }
        else
        {
            UpdateFOV(slot, fov_);
        }
    }

    /// <summary>
    /// Zooming narrows the view by dividing the FOV, so 36 at zoom 1.2 becomes 30. The zoom only
    /// counts while featureZoomScale is on.
    /// </summary>
    void UpdateFOV(int slot, float fov)
    {
        var curCamera = GetHeroCamera(slot);
        if (curCamera != null)
        {
            var zoomScale = 1f;
            if (featureZoomScale)
            {
                var viewData = GetHeroPreviewData(slot);
                if (viewData != null)
                {
                    zoomScale = viewData.cameraZoomScale;
                }
            }

            curCamera.fieldOfView = fov / zoomScale;
        }
    }

    /// <summary>
    /// The first enable happens before Start, which is why isStarted_ guards it. Later re-enables
    /// put every hero back to its initial rotation.
    /// </summary>
    void OnEnable()
    {
        if (!isStarted_)
            return;

        ResetRotateAll();
    }

    /// <summary>
    /// Returns the farthest slot z plus 15, with negative z values treated as 0. Slots at z 2 and 5
    /// give 20, and all-negative slots give 15.
    /// </summary>
    float GetBackground3DDistance()
    {
        var numSlots = previewDatas.Length;
        var maxZ = 0f;
        for (int one = 0; one < numSlots; ++one)
        {
            if (previewDatas[one].localPosition.z > maxZ)
            {
                maxZ = previewDatas[one].localPosition.z;
            }
        }
        return maxZ + BG3DDefaultDistance;
    }
    public void ResetRotateAll()
    {
        var numSlots = previewDatas.Length;
        for (int slot = 0; slot < numSlots; ++slot)
        {
            ResetRotate(slot);
        }
    }

    /// <summary>
    /// Restores the angle snapshotted in Start and re-parents the object under this view.
    /// </summary>
    public void ResetRotate(int slot)
    {
        var heroData = GetHeroPreviewData(slot);
        if (heroData != null)
        {
            heroData.rotateY = heroData.initialRotateY;

            var desc = GetHeroPreviewDesc(slot);
            if (desc != null && null != desc.obj)
            {
                desc.obj.transform.localRotation = Quaternion.AngleAxis(heroData.rotateY, Vector3.up);
                desc.obj.transform.parent = this.transform;
            }
        }
    }




    /// <summary>
    /// Destroys effect and particle components, including those on inactive children, while the
    /// GameObjects themselves remain.
    /// </summary>
    void RemoveAllEffects(GameObject root)
    {
        var ncEffects = root.GetComponentsInChildren<NcEffectBehaviour>(true);
        foreach (var each in ncEffects)
        {
            Destroy(each);
        }

        var prtSys = root.GetComponentsInChildren<ParticleSystem>(true);
        foreach (var each in prtSys)
        {
            Destroy(each);
        }

        var prtEmt = root.GetComponentsInChildren<ParticleEmitter>(true);
        foreach (var each in prtEmt)
        {
            Destroy(each);
        }
    }
    /// <summary>
    /// Shows the focused hero's name in the zoom-mode top menu of the current scene, and skips it
    /// when the hero has no data entry.
    /// </summary>
    void UpdateHeroInfoZoomModeTitle(LobbyPreviewManager.PreviewDesc desc)
    {
        if (desc != null)
        {
            var heroData = Global.db.GetHeroData(desc.heroId);
            if (heroData != null)
            {
                HeroInfoZoomModeTopMenu.SetTitle(Global.sceneMgr.GetCurrentScene(), heroData.Name);
            }
        }
    }
}
