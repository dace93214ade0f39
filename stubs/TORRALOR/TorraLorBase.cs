// Stand-in for the TORRALOR anti-cheat library: the base of its protected values, whose handle names a slot of the value store (CTorraLorWrapper).
using System;

namespace TORRALOR
{
	public class TorraLorBase
	{
		protected long m_handle;

		protected void createHandle(NM_SECUREVAR_TYPE type)
		{
			m_handle = CTorraLorWrapper.CreateSlot();
		}

		protected void releaseHandle()
		{
			if (m_handle != 0) CTorraLorWrapper.ReleaseSlot(m_handle);
			m_handle = 0;
		}

		protected void exception(Exception e)
		{
			CTorraLorWrapper.LogException(e);
		}

		/// <summary>Drops the handle; the value stays readable from the object's own field.</summary>
		public void release()
		{
			releaseHandle();
		}
	}
}
