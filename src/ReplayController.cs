/*
 * Acts as the network controller for a player during replay. Create instantiates the prefab for a
 * ReplayPlayer, Attach binds it to an AI and registers its view with Global.replay under a view
 * ID, and LateUpdate applies synchronized values each frame.
 */
using UnityEngine;
using Monster;

[RpcContract]
public class ReplayController : NetworkController
{
    private ReplayPlayer player_;
    /// <summary>
    /// Only the replay's focus player counts as the local slot.
    /// </summary>
    public override bool isMineSlot
    {
        get 
        {
            return Global.replay.IsFocusPlayer(player_);
        }
    }

    protected override void Awake(){
        mNetworkView = GetComponent<Monster.MonNetworkView>();
        mNetworkTransformView = GetComponent<MonNetworkTransformView>();
        mNetworkTransformView.SetForceStopDelegate(OnForceStoped);
    }

    /// <summary>
    /// Create sets player_ right after instantiation, which is before Start runs; in Awake it is
    /// not set yet.
    /// </summary>
    protected override void Start()
    {
        transform.parent = LevelManager.Instance.NetworkGroup.transform;
        name = string.Format("player_{0}_{1}", player_.memberId, viewId);
    }

    /// <summary>
    /// When attached, unlinks the AI first and then destroys the AI's root object.
    /// </summary>
    protected override void OnDestroy()
    {
        if (IsAttached())
        {
            mAi.networkCtrl = null;
            DestroyObject(mAi.GetRootGameObject());
        }
    }

    /// <summary>
    /// Left empty so the controller does no per-frame work here; its work happens in LateUpdate.
    /// </summary>
    protected override void Update()
    {

    }

    protected override void LateUpdate()
    {
        if (LevelManager.Instance.IsStageGameOver()){    
            return;
        }

        if (!IsAttached()){
            return;
        }

        if (mAi.IsDead()){
            return;
        }

        if (isMine){
            ApplyMySynchronizedValues();
        }
        else{
            ApplyRemoteSynchronizedValues();
        }
    }

    public override void Attach(AI ai)
    {
        mAi = ai;
        mAi.isActiveNetView = true;
        mAi.networkCtrl = this;

        mNetworkTransformView.transform = aiTransform;
        applyPosition = aiTransform.position;

        LevelManager.Instance.AddNetAI(mAi);
    }

    /// <summary>
    /// The view must be a ReplayView, otherwise the cast throws.
    /// </summary>
    public void Attach(int viewId, AI ai)
    {
        Attach(ai);
        mNetworkView.mViewId = viewId;
        ai.SetRemoteStates(true);

        Global.replay.AddView(viewId, (ReplayView)mNetworkView);
    }

    /// <summary>
    /// Reports every RPC event as ready, so none are queued.
    /// </summary>
    protected override bool IsSyncReadyOrEnqueueRpcEvent(RpcEvent rpcEvent){
        return true;
    }

    public override Vector3 GetStartPointOffset(GameObject startPoint){
        return Vector3.zero;
    }

    public static ReplayController Create(ReplayPlayer player)
    {
        GameObject prefab = (GameObject)Resources.Load("replay/ReplayController", typeof(GameObject));
        GameObject obj = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        ReplayController ret = obj.GetComponent<ReplayController>();
        ret.player_ = player;

        return ret;
    }
}
