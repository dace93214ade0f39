/// <summary>
/// Stage request and response steps, from None at 0 to FinishOk at 4.
/// </summary>
public enum STAGE_PROGRESS
{
	None,
	StartReq,
	StartOk,
	FinishReq,
	FinishOk
}
