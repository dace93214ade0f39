/*
 * Assigns each RPC name a ushort key, counting up from 1 in the order enum values are registered,
 * and looks names and keys up in either direction. The static constructor runs registration once
 * by invoking every public static method declared on PacketRpcRegister. Those methods in turn pass
 * enum types to RegisterEnum. Keys depend only on registration order, so registering the same
 * enums in the same order always gives the same numbering.
 */
using System;
using System.Collections.Generic;

namespace Monster
{
    public class PacketRpcRegister
    {
        public static void RegisterCustomRpc()
        {
            // Each enum value's name becomes one RPC, so value names must be unique across all
            // registered enums.
            PacketRpcDefinition.RegisterEnum(typeof(InGameRpc));
        }
    }

    public class PacketRpcDefinition
    {
        protected static Dictionary<ushort, string>	rpcDefinitions;
        /// <summary>
        /// Next key to hand out. Key 0 is never assigned, so GetKeyForRpcName uses 0 to mean not
        /// found.
        /// </summary>
        protected static ushort				        autoIncrementKey;

        private static bool registered = false;


        static PacketRpcDefinition()
        {
            rpcDefinitions = new Dictionary<ushort, string>();

            autoIncrementKey = 1;

            // register
            RegisterAll();
        }


        public static void RegisterAll()
        {
            if (registered == true) {
                return;
            }

            // PacketRpcRegister 중 정적 메소드만 얻어서 순차 실행
            var type = typeof(PacketRpcRegister);
            // Each method is invoked with no arguments, so every such method must take no
            // parameters.
            var methodInfoArray = type.GetMethods();
            foreach (var methodInfo in methodInfoArray) {
                if (methodInfo.IsStatic == true && methodInfo.IsPublic == true) {
                    methodInfo.Invoke(null, null);
                }
            }

            registered = true;
        }

        public static void RegisterEnum(Type type)
        {
            // 데이터 딕셔너리 키 한계
            if (autoIncrementKey >= ushort.MaxValue - 1) {
                throw new Exception("The dictionary for data types is full.");
            }

            try {
                var valueArray = Enum.GetValues(type);
                foreach (var value in valueArray) {
                    var valueName = value.ToString();
                    // A repeated name is logged and skipped without using up a key.
                    if (rpcDefinitions.ContainsValue(valueName) == false) {
                        rpcDefinitions.Add(autoIncrementKey++, valueName);
                    }
                    else {
                        Debug.LogError("The RPC name already exists: " + valueName, LogFilter.SYSTEM);
                    }
                }
            }
            catch (Exception e) {
                Debug.LogError(e, LogFilter.SYSTEM);
            }
        }

        /// <summary>
        /// An unknown key is logged and gives an empty string.
        /// </summary>
        public static string GetRpcNameForKey(ushort key)
        {
            if (rpcDefinitions.ContainsKey(key) == true) {
                return rpcDefinitions[key];
            }
            else {
                Debug.LogError("The rpc is not supported: " + key, LogFilter.SYSTEM);
            }

            return string.Empty;
        }

        public static ushort GetKeyForRpcName(string rpcName)
        {
            foreach (var pair in rpcDefinitions) {
                if (pair.Value == rpcName) {
                    return pair.Key;
                }
            }

            Debug.LogError("The rpc is not supported: " + rpcName, LogFilter.SYSTEM);
            return 0;
        }

    }
}
