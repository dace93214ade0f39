/*
 * Numbering starts at 1, so S_UINT64 is 11 and 0 names no member.
 */
namespace TORRALOR
{
  public enum NM_SECUREVAR_TYPE
  {
    S_BYTE = 1,
    S_SHORT,
    S_INT,
    S_LONG,
    S_INT64,
    S_FLOAT,
    S_DOUBLE,
    S_USHORT,
    S_UINT,
    S_ULONG,
    S_UINT64
  }

}
