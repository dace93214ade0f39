/*
 * Keeps a process-wide table that maps 16-bit keys to CLR types, so a type can travel as a number
 * and be turned back into a Type on the other side. The first use of PacketDataType runs its
 * static constructor. That constructor reflects over PacketDataTypeRegister and invokes its public
 * static methods, and those methods call RegisterDataType, each call taking the next key. Keys
 * therefore depend on registration order, so both ends must register the same types in the same
 * order to agree on them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Monster
{
    /// <summary>
    /// 이곳에 등록된 데이터 타입만 평션 간 주고 받을 수 있다!
    /// </summary>
    public class PacketDataTypeRegister
    {
        /// <summary>
        /// The call order inside each register method fixes the relative keys: char gets the first
        /// key this method hands out, then byte, and so on down the list.
        /// </summary>
        public static void RegisterBasicTypes()
        {
            PacketDataType.RegisterDataType(typeof(char));
            PacketDataType.RegisterDataType(typeof(byte));
            PacketDataType.RegisterDataType(typeof(sbyte));
            PacketDataType.RegisterDataType(typeof(short));
            PacketDataType.RegisterDataType(typeof(ushort));
            PacketDataType.RegisterDataType(typeof(int));
            PacketDataType.RegisterDataType(typeof(uint));
            PacketDataType.RegisterDataType(typeof(long));
            PacketDataType.RegisterDataType(typeof(ulong));
            PacketDataType.RegisterDataType(typeof(bool));
            PacketDataType.RegisterDataType(typeof(string));
            PacketDataType.RegisterDataType(typeof(float));
            PacketDataType.RegisterDataType(typeof(double));
            PacketDataType.RegisterDataType(typeof(byte[]));
            PacketDataType.RegisterDataType(typeof(ABILITY[]));
            PacketDataType.RegisterDataType(typeof(ABILITY));
            PacketDataType.RegisterDataType(typeof(int[]));
        }

        public static void RegisterPacketDataTypes()
        {
            PacketDataType.RegisterDataType(typeof(UnityEngine.Vector3));
            PacketDataType.RegisterDataType(typeof(UnityEngine.Quaternion));
            PacketDataType.RegisterDataType(typeof(CoreObjectData));
            PacketDataType.RegisterDataType(typeof(CoreViewData));
            PacketDataType.RegisterDataType(typeof(SKILL_KIND)); 
        }

        public static void RegisterCustomDataTypes()
        {
            PacketDataType.RegisterDataType(typeof(PvEServerInfo));
            PacketDataType.RegisterDataType(typeof(HeroLoadData));
            PacketDataType.RegisterDataType(typeof(MobLoadData));
            PacketDataType.RegisterDataType(typeof(AiSyncData));
            PacketDataType.RegisterDataType(typeof(MyViewSsData));
            PacketDataType.RegisterDataType(typeof(MyViewCcData));
            // ABILITY is also registered in RegisterBasicTypes, so it holds two keys.
            // GetKeyForType returns whichever of them its enumeration meets first.
            PacketDataType.RegisterDataType(typeof(ABILITY));
            PacketDataType.RegisterDataType(typeof(AbilityGroupData));
            PacketDataType.RegisterDataType(typeof(RemoteHitBuffInfo));
            PacketDataType.RegisterDataType(typeof(STAGE_TYPE));
            PacketDataType.RegisterDataType(typeof(SummonSkillLoadData));
            PacketDataType.RegisterDataType(typeof(SummonType));

            PacketDataType.RegisterDataType(typeof(HUD_TYPE));
        }
    }

    public class PacketDataType
    {
        protected static Dictionary<UInt16, Type> dataTypes;
        protected static UInt16 autoIncrementKey;

        /// <summary>
        /// Starting the counter at 1 keeps 0 out of the table, so the 0 that GetKeyForType returns
        /// for an unknown type never equals a real key.
        /// </summary>
        static PacketDataType()
        {
            dataTypes = new Dictionary<UInt16, Type>();
            autoIncrementKey = 1;
            RegisterAll();
        }

        /// <summary>
        /// Invokes, with no arguments, the public static methods that GetMethods reports on
        /// PacketDataTypeRegister. A new public static method added there becomes part of
        /// registration and must take no parameters.
        /// </summary>
        public static void RegisterAll()
        {
            Type dataTypeRegisterType = typeof(PacketDataTypeRegister);
            MethodInfo[] methodInfos = dataTypeRegisterType.GetMethods();

            foreach (MethodInfo methodInfo in methodInfos)
            {
                if (methodInfo.IsStatic && methodInfo.IsPublic)
                {
                    methodInfo.Invoke(null, null);
                } 
            }
        }

        /// <summary>
        /// Returns the current counter and then advances it. The guard trips at 65534, so the
        /// highest key ever issued is 65533. Registering the same type again is accepted and gives
        /// it a second key.
        /// </summary>
        public static UInt16 RegisterDataType(Type type)
        {
            if (autoIncrementKey >= 65534)
                throw new Exception("The dictionary for data types is full.");

            dataTypes.Add(autoIncrementKey, type);
            return autoIncrementKey++;
        }

        /// <summary>
        /// Unknown keys are logged and mapped to typeof(object) instead of throwing.
        /// </summary>
        public static Type GetTypeForKey(UInt16 key)
        {
            if (dataTypes.ContainsKey(key))
                return dataTypes[key];

            Debug.LogError("The type is not supported: " + key, LogFilter.SYSTEM);
            return typeof(object);
        }

        /// <summary>
        /// Does a linear search over all entries, comparing Type references. An unregistered type
        /// is logged and yields 0.
        /// </summary>
        public static UInt16 GetKeyForType(Type type)
        {
            var enumerator = dataTypes.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value == type)
                {
                    return enumerator.Current.Key;
                }
            }

            Debug.LogError("The type is not supported: " + type, LogFilter.SYSTEM);
            return 0;
        }
    }
}
