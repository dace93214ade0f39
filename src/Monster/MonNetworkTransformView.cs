using System;
using UnityEngine;

namespace Monster
{
	/// <summary>
	/// Frame sync of a transform (the AI's root, set by its controller). The owner sends position,
	/// rotation and velocity; a remote copy follows the received position, carried on by the
	/// velocity, and when the remote object has stopped, the force-stop delegate is called once.
	/// </summary>
	public class MonNetworkTransformView : MonoBehaviour
	{
		const float followRate = 10f;

		public new Transform transform;

		Vector3 mVelocity;
		Vector3 mTargetPosition;
		Quaternion mTargetRotation = Quaternion.identity;
		bool mReceived;
		bool mStopped = true;
		Func<bool> mForceStop;
		MonNetworkView mView;

		Transform target { get { return transform != null ? transform : base.transform; } }

		void Awake()
		{
			mView = GetComponent<MonNetworkView>();
		}

		public void SetForceStopDelegate(Func<bool> forceStop)
		{
			mForceStop = forceStop;
		}

		/// <summary>The owner's current velocity, sent with the next frame (turning follows the sent rotation).</summary>
		public void SetSynchronizedValues(Vector3 velocity, float turnSpeed)
		{
			mVelocity = velocity;
		}

		public void OnMonsterNet_SerializeView(NetworkStream stream, NetworkMessageInfo info)
		{
			if (stream.isWriting)
			{
				stream.SendNext(target.position);
				stream.SendNext(target.rotation);
				stream.SendNext(mVelocity);
			}
			else
			{
				mTargetPosition = (Vector3)stream.ReceiveNext();
				mTargetRotation = (Quaternion)stream.ReceiveNext();
				mVelocity = (Vector3)stream.ReceiveNext();
				mReceived = true;
				mStopped = false;
			}
		}

		void Update()
		{
			if (!mReceived || transform == null || (mView != null && mView.isMine))
				return;

			mTargetPosition += mVelocity * Time.deltaTime;
			float t = Time.deltaTime * followRate;
			transform.position = Vector3.Lerp(transform.position, mTargetPosition, t);
			transform.rotation = Quaternion.Slerp(transform.rotation, mTargetRotation, t);

			if (!mStopped && mVelocity.sqrMagnitude < MonsterNetwork.precisionForVectorSynchronization
				&& transform.position.AlmostEquals(mTargetPosition, MonsterNetwork.precisionForVectorSynchronization))
			{
				mStopped = true;
				if (mForceStop != null)
					mForceStop();
			}
		}
	}
}
