/*
 * Bridges library types and the plain Pk* data classes, and turns messages into text. Read and
 * Write carry an RmiID as an unsigned 16-bit value. Encode and Decode turn a Message into a Base64
 * string and back. Each Convert overload builds a new object and copies fields one by one, casting
 * enums to byte or ushort in one direction and back in the other. All members are static and keep
 * no state, so they can be called in any order.
 */
using System;
using Nettention.Proud;

namespace Monster
{
	public class Packet : grmar
	{
		public Packet()
		{
		}
		/// Pk방식 msg를 처리해 줍니다.
        public static bool Read(Message msg, out RmiID data_out)
        {
            // ret is never changed, so the method returns true after the read.
            bool ret = true;
			ushort __implicitTypecast;
			msg.Read(out __implicitTypecast);
			// The 16-bit value is cast straight to RmiID, so an ID written by Write, e.g. 5, reads
			// back as RmiID 5.
			data_out = (RmiID)__implicitTypecast;
            return ret;
        }
        /// Pk방식 msg를 처리해 줍니다.
        public static void Write(Message msg, RmiID data_in)
        {
			// The ID is narrowed to ushort, so it always takes two bytes and matches what Read
			// expects.
			msg.Write((ushort)data_in);
        }
		/// msg를 platform별 존재하는 string방식으로 인코딩한다.
        public static string Encode(Message msg)
        {
            // A null message and an empty message both encode to string.Empty.
            if (msg == null)
            {
                return string.Empty;
            }

            // 데이터 크기가 0인 경우 그냥 리턴하대. 그러면 자동으로 string.empty
            if (msg.Length == 0)
            {
                return string.Empty;
            }
			// Encodes the bytes of msg.Data.data as Base64.
			return System.Convert.ToBase64String(msg.Data.data);
        }
        /// string을 Pk방식 msg로 디코딩 해 줍니다.
        public static Message Decode(string base64)
        {
            // Null or empty text gives null, not an empty Message. Encoding an empty message and
            // then decoding it therefore yields null.
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }

			// Convert.FromBase64String throws FormatException when the text is not valid Base64.
			byte[] byteArray = System.Convert.FromBase64String(base64);
			return new Message(new ByteArray(byteArray));
        }
		/// convert class into Pk class
        public static HostIDArray Convert(HostID[] data_in)
        {
            // Copies the IDs into a new HostIDArray in their original order.
            HostIDArray data_out = new HostIDArray();
            data_out.AddRange(data_in);

            return data_out;
        }
		/// convert class into Pk class
        public static PkRmiContext Convert(RmiContext data_in)
        {
            PkRmiContext data_out = new PkRmiContext();
			data_out.relayed = data_in.relayed;
			data_out.sentFrom = data_in.sentFrom;
			data_out.maxDirectP2PMulticastCount = data_in.maxDirectP2PMulticastCount;
			data_out.uniqueID = data_in.uniqueID;
			// The priority, reliability, encryption and compression enums are stored as bytes.
			// Only the low 8 bits survive, so a value above 255 would not come back unchanged.
			data_out.priority = (byte)data_in.priority;
			data_out.reliability = (byte)data_in.reliability;
			data_out.enableLoopback = data_in.enableLoopback;
			data_out.enableP2PJitTrigger = data_in.enableP2PJitTrigger;
			data_out.allowRelaySend = data_in.allowRelaySend;
			data_out.forceRelayThresholdRatio = data_in.forceRelayThresholdRatio;
			data_out.encryptMode = (byte)data_in.encryptMode;
			data_out.compressMode = (byte)data_in.compressMode;
            return data_out;
        }

        /// convert class into Pk class
        public static RmiContext Convert(PkRmiContext data_in)
        {
            RmiContext data_out = new RmiContext();
			data_out.relayed = data_in.relayed;
			data_out.sentFrom = data_in.sentFrom;
			data_out.maxDirectP2PMulticastCount = data_in.maxDirectP2PMulticastCount;
			data_out.uniqueID = data_in.uniqueID;
			// The bytes are cast back to their enum types with no range check, so any byte value
			// produces an enum value.
			data_out.priority = (MessagePriority)data_in.priority;
			data_out.reliability = (MessageReliability)data_in.reliability;
			data_out.enableLoopback = data_in.enableLoopback;
			data_out.enableP2PJitTrigger = data_in.enableP2PJitTrigger;
			data_out.allowRelaySend = data_in.allowRelaySend;
			data_out.forceRelayThresholdRatio = data_in.forceRelayThresholdRatio;
			data_out.encryptMode = (EncryptMode)data_in.encryptMode;
			data_out.compressMode = (CompressMode)data_in.compressMode;
            return data_out;
        }
		/// convert class into Pk class
        public static PkErrorInfo Convert(ErrorInfo data_in)
        {
            PkErrorInfo data_out = new PkErrorInfo();
			// Both type fields are narrowed to ushort, so only values up to 65535 round-trip.
			data_out.errorType = (ushort)data_in.errorType;
			data_out.detailType = (ushort)data_in.detailType;
			data_out.remote = data_in.remote;
			data_out.comment = data_in.comment;
            return data_out;
        }

        /// convert class into Pk class
        public static ErrorInfo Convert(PkErrorInfo data_in)
        {
            ErrorInfo data_out = new ErrorInfo();
			data_out.errorType = (ErrorType)data_in.errorType;
			// detailType is cast back through ErrorType, the same enum used for errorType.
			data_out.detailType = (ErrorType)data_in.detailType;
			data_out.remote = data_in.remote;
			data_out.comment = data_in.comment;
            return data_out;
        }
		/// convert class into Pk class
        public static PkServerConnectionState Convert(ServerConnectionState data_in)
        {
            PkServerConnectionState data_out = new PkServerConnectionState();
			// Only realUdpEnabled is copied, so connectionState on the result keeps its default of
			// 0.
			data_out.realUdpEnabled = data_in.realUdpEnabled;
            return data_out;
        }

        /// convert class into Pk class
        public static ServerConnectionState Convert(PkServerConnectionState data_in)
        {
            ServerConnectionState data_out = new ServerConnectionState();
			data_out.realUdpEnabled = data_in.realUdpEnabled;
            return data_out;
        }
		/// convert class into Pk class
        public static PkNetClientStats Convert(NetClientStats data_in)
        {
            PkNetClientStats data_out = new PkNetClientStats();
			// A straight field-by-field copy of the counters; the reverse overload copies the same
			// nine fields back.
			data_out.totalTcpReceiveBytes = data_in.totalTcpReceiveBytes;
			data_out.totalTcpSendBytes = data_in.totalTcpSendBytes;
			data_out.totalUdpSendCount = data_in.totalUdpSendCount;
			data_out.totalUdpSendBytes = data_in.totalUdpSendBytes;
			data_out.totalUdpReceiveCount = data_in.totalUdpReceiveCount;
			data_out.totalUdpReceiveBytes = data_in.totalUdpReceiveBytes;
			data_out.remotePeerCount = data_in.remotePeerCount;
			data_out.serverUdpEnabled = data_in.serverUdpEnabled;
			data_out.directP2PEnabledPeerCount = data_in.directP2PEnabledPeerCount;
            return data_out;
        }

        /// convert class into Pk class
        public static NetClientStats Convert(PkNetClientStats data_in)
        {
            NetClientStats data_out = new NetClientStats();
			data_out.totalTcpReceiveBytes = data_in.totalTcpReceiveBytes;
			data_out.totalTcpSendBytes = data_in.totalTcpSendBytes;
			data_out.totalUdpSendCount = data_in.totalUdpSendCount;
			data_out.totalUdpSendBytes = data_in.totalUdpSendBytes;
			data_out.totalUdpReceiveCount = data_in.totalUdpReceiveCount;
			data_out.totalUdpReceiveBytes = data_in.totalUdpReceiveBytes;
			data_out.remotePeerCount = data_in.remotePeerCount;
			data_out.serverUdpEnabled = data_in.serverUdpEnabled;
			data_out.directP2PEnabledPeerCount = data_in.directP2PEnabledPeerCount;
            return data_out;
        }

	}
	
}
