/*
 * Client-side model of one room, made of the server's PktRoomInfo, a PacketProperty view of its
 * room_data bytes, and the list of scene objects received from the network. Properties are kept in
 * step with room_data in both directions. Assigning roomInfo or calling SetProperties decodes
 * room_data into the property set. UpdateRoomData encodes the property set back and records its
 * hash, after which IsRoomDataModified tells whether later writes differ. Scene objects are found
 * by view id, and ownership changes update the matching entries in place.
 */
using System;
using System.Collections.Generic;
using Nettention.Proud;


namespace Monster
{
    public class Room
    {
        /// <summary>
        /// Held only here, not in PktRoomInfo, so it keeps its value when a new roomInfo is
        /// assigned.
        /// </summary>
        private ulong mRetryWaitMs;
        private PacketProperty mProperties = new PacketProperty();
        private PktRoomInfo mRoomInfo = new PktRoomInfo();
        private List<PkSceneObjectInfo> mSceneObjects = new List<PkSceneObjectInfo>();
        

        public PacketProperty properties
        {
            get { return mProperties; }
        }

        public PktRoomInfo roomInfo
        {
            get { return mRoomInfo; }
            // Replacing the info also rebuilds the property set and its hash snapshot from the new
            // room_data.
            set {
                mRoomInfo = value;
                SetProperties(mRoomInfo.room_data);
            }
        }

        public ulong ownerId
        {
            get { return mRoomInfo.owner_uid; }
            set { mRoomInfo.owner_uid = value; }
        }
        public int stageId
        {
            get { return mRoomInfo.stage_id; }
            set { mRoomInfo.stage_id = value; }
        }
        public short stageLevel
        {
            get { return mRoomInfo.stage_lv; }
            set { mRoomInfo.stage_lv = value; }
        }
        public uint roomNumber
        {
            get { return mRoomInfo.room_number; }
        }
        public bool isSecret
        {
            // Any non-empty password marks the room as secret.
            get { return string.IsNullOrEmpty(mRoomInfo.password) == false; }
        }
        public ulong startMs
        {
            get { return mRoomInfo.start_ms; }
            set { mRoomInfo.start_ms = value; }
        }
        public ulong retryWaitMs
        {
            get { return mRetryWaitMs; }
            set { mRetryWaitMs = value; }
        }

        // 네트워크에서 수신한 SceneObject
        public List<PkSceneObjectInfo> sceneObjects
        {
            get { return mSceneObjects; }
            // Copies the entries into the existing list, so references already taken to
            // sceneObjects keep seeing the current contents.
            set
            {
                mSceneObjects.Clear();

                mSceneObjects.AddRange(value);
            }
        }


        /// <summary>
        /// ResetRoomInfo() 정보 외 초기화
        /// </summary>
        public void Reset()
        {
            // The cached hash is not cleared here, so IsRoomDataModified keeps comparing against
            // the last snapshot.
            mProperties.Clear();
            mSceneObjects.Clear();
        }

        /// <summary>
        /// RoomProperty 작업 전 PacketProperty 쓰기 적용 후 호출
        /// </summary>
		public void UpdateRoomData()
		{
            // Encodes with compression, and a packing failure stores an empty ByteArray. The hash
            // taken right after makes IsRoomDataModified false until the properties change again.
            mRoomInfo.room_data = mProperties.ToProudByteArray();
            mProperties.UpdateCachedHash();
		}

        /// <summary>
        /// RoomProperty 작업 전 호출
        /// </summary>
        public void SetProperties(ByteArray ba)
        {
            // Null or undecodable bytes give no packet. The set is then emptied and the snapshot
            // cleared, so IsRoomDataModified reports true.
            var packet = Monster.PacketProperty.FromProudByteArray(ba);
            if (packet != null) {
                mProperties.Clear();
                mProperties.SetRange(packet.DataMap);
                mProperties.UpdateCachedHash();
            }
            else {
                mProperties.Clear();
                mProperties.UpdateCachedHash(true);
            }
        }

        public ByteArray GetPropertiesAsProudByteArray()
        {
            return properties.ToProudByteArray();
        }
        
        public void ResetProperties()
        {
            mProperties.Clear();
            mProperties.UpdateCachedHash(true);
            // Empties the existing ByteArray object rather than replacing it.
            if (mRoomInfo.room_data != null) {
                mRoomInfo.room_data.Clear();
            }
        }

        /// <summary>
        /// PacketProperty를 업데이트하여 RoomProperty를 수정할 경우 이 조건은 반드시 true이다.
        /// </summary>
        public bool IsRoomDataModified()
        {
            // Missing room_data always counts as modified.
            if (mRoomInfo.room_data == null) {
                return true;
            }

            return mProperties.IsModified();
        }


        /// <summary>
        /// 방 번호 및 속성 초기화
        /// </summary>
        public void ResetRoomInfo()
        {
            // Scene objects and the other info fields are left as they are.
            mRoomInfo.room_number = 0;
            ResetProperties();
        }

        public void AddSceneObject(PkSceneObjectInfo info)
        {
            // Duplicates are dropped silently; HasSceneObject decides what counts as the same
            // object.
            if (HasSceneObject(info) == false) {
                mSceneObjects.Add(info);
            }
        }

        public void RemoveSceneObjects(List<int> viewIdList)
        {
            foreach (int viewId in viewIdList) {
                // Every entry with the id is removed, not just the first.
                mSceneObjects.RemoveAll((info) => { return info.view_id == viewId; });
            }
        }

        /// <summary>
        /// Returns the first match, and leaves infoOut unchanged when nothing matches.
        /// </summary>
        public bool GetSceneObject(int viewId, ref PkSceneObjectInfo infoOut)
        {
            foreach (var it in mSceneObjects) {
                if (it.view_id == viewId) {
                    infoOut = it;
                    return true;
                }
            }

            return false;
        }

        public bool HasSceneObject(PkSceneObjectInfo info2)
        {
            foreach (var it in mSceneObjects) {
                if (it.view_id == info2.view_id) {
                    return true;
                }

                // A unique_key of 0 means no key, so two unkeyed objects with different view ids
                // are not duplicates.
                if (it.unique_key != 0 && it.unique_key == info2.unique_key) {
                    return true;
                }
            }

            return false;
        }

        public bool HasSceneObjectWithOwnerAndGroup(ulong ownerUid, eObjectGroup group)
        {
            foreach (var it in mSceneObjects) {
                if (it.owner_uid == ownerUid && it.group == group) {
                    return true;
                }
            }

            return false;
        }

        public bool HasSceneObjectWithCreatorAndGroup(ulong creatorUid, eObjectGroup group)
        {
            foreach (var it in mSceneObjects) {
                if (it.creater_uid == creatorUid && it.group == group) {
                    return true;
                }
            }

            return false;
        }

        public bool SetSceneObjectLoadingState(int viewId, eLoadingState loadingState)
        {
            // The updated entry is moved to the end of the list, so after this call the list no
            // longer keeps arrival order.
            for (int i = 0; i < mSceneObjects.Count; i++) {
                if (mSceneObjects[i].view_id == viewId) {
                    PkSceneObjectInfo info = mSceneObjects[i];
                    info.loading_state = loadingState;

                    // Use Modified Index
                    mSceneObjects.RemoveAt(i);
                    mSceneObjects.Add(info);

                    return true;
                }
            }

            return false;
        }

        public void TransferOwnership(int viewId, ulong ownerUid)
        {
            // Every entry with the view id gets the new owner. The entries are changed in place,
            // so every holder of the same entry objects sees the change.
            foreach (var it in mSceneObjects) {
                if (it.view_id != viewId) {
                    continue;
                }

                it.owner_uid = ownerUid;
            }
        }

        public void TransferOwnershipWithGroup(eObjectGroup group, ulong ownerUid)
        {
            foreach (var it in mSceneObjects) {
                if (it.group != group) {
                    continue;
                }

                it.owner_uid = ownerUid;
            }
        }

        /// <summary>
        /// Only entries of the group that preOwnerUid currently owns move; the two-argument
        /// overload moves the whole group.
        /// </summary>
        public void TransferOwnershipWithGroup(eObjectGroup group, ulong preOwnerUid, ulong ownerUid)
        {
            foreach (var it in mSceneObjects) {
                if (it.group != group) {
                    continue;
                }

                if (it.owner_uid != preOwnerUid) {
                    continue;
                }

                it.owner_uid = ownerUid;
            }
        }

    }
}
