using UnityEngine;
using Monster;

// 위 MonNetworkView의 Record, Play버전이다
// NetworkView의 경우에는 MonBehaviour의 멤버 이기 때문에 그냥 하나의 컴포넌트라고 생각하고 정의 하게 된다.
// MonbasicView역시 그런개념을 따라서 MonNetworkView가 여러개일 수 있다고 가정하고 Component형식으로 정의 하도록 한다.
//
// ViewId가 있기 때문에 해당 ViewId를 하나 하나 Record해 나가도록 한다.
public class ReplayView : Monster.MonNetworkView
{
    /// <summary>
    /// Recording counts as ownership, so views act as the owner while recording and as remote views
    /// during playback.
    /// </summary>
    public override bool isMine { get { return Global.replay.IsRecord; } }
    public override bool isMyCreated { get { return isMine; } }
    public override bool hasCreatorSignal { get { return true; } }
    public override bool isConnected { get { return true; } }
    public override Monster.NetworkPlayer owner { get { return null; } }
    public override Monster.NetworkPlayer creator { get { return null; } }

    public override void RPC(string methodName, int targetNetId, Monster.Targets target, params object[] parameters)
    {
        // RPCs go to the replay recorder keyed by viewId instead of over the network.
        Global.replay.AddRpc(viewId, methodName, targetNetId, target, parameters);
    }
}
