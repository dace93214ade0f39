/*
 * Queues delegates per EXECUTOR_TIME in ascending priority and runs them as coroutines. Exec(time)
 * removes and starts every ALL entry for that time but only the first SEQ entry; the remaining SEQ
 * entries wait until Next is called again, which the running delegate or the error handler does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExecutorData
{
	public delegate void ExecuteDelegate();
	public ExecuteDelegate delegate_;
	public EXECUTOR_TIME time_;
	public EXECUTOR_TYPE type_;
	public float delay_;
	public int prior_;
}

public class ExecutorController : MonoBehaviour
{
	bool isPlaying=false;

	List<ExecutorData> executorList = new List<ExecutorData>();
	
	public bool IsPlaying {
		get {
			return isPlaying;
		}
	}

	public void Register(ExecutorData.ExecuteDelegate executorDelegate, EXECUTOR_TIME time, int prior=0, EXECUTOR_TYPE type=EXECUTOR_TYPE.SEQ, float delay=0)
	{
		ExecutorData newExecutor = new ExecutorData();
		newExecutor.delegate_ = executorDelegate;
		newExecutor.time_ = time;
		newExecutor.type_ = type;
		newExecutor.delay_ = delay;
		// Priority 0 means append after the current last, highest priority: with priorities 10 and
		// 20 queued the new entry gets 21, and an empty list gives 0.
		newExecutor.prior_ = (prior==0)? GetLastPriority(): prior;

		executorList.Add(newExecutor);

		executorList.Sort( delegate( ExecutorData lhs, ExecutorData rhs)
		                  {
							return lhs.prior_.CompareTo (rhs.prior_);
		                  }
		                  );

	}
	
	public void Exec(EXECUTOR_TIME time)
	{
		ExecutorData execData = null;
		// isPlaying ends true only if this pass started a SEQ entry.
		isPlaying = false;
		
		int idx=0;
		// The index is not advanced after RemoveAt because the next entry shifts into the same
		// slot.
		while(idx < executorList.Count) {
			if(time != executorList[idx].time_)
			{
				idx++;
				continue;
			}
			
			if(executorList[idx].type_ == EXECUTOR_TYPE.ALL)
			{
				ExecutorData execNext = executorList[idx];
				executorList.RemoveAt(idx);
				
				StartCoroutine(Exec (execNext));			
			}
			else if(executorList[idx].type_ == EXECUTOR_TYPE.SEQ && execData == null)
			{
				isPlaying = true;
				execData = executorList[idx];
				executorList.RemoveAt(idx);
				
				StartCoroutine(Exec (execData));	
			}
			else
			{
				idx++;
			}			
		}			
	}

	public IEnumerator Exec(ExecutorData data)
	{
		if(data.delay_ > 0)
		{
			yield return new WaitForSeconds(data.delay_);
		}

		try {
			// Priority 900 runs its delegate only when the queue is empty; otherwise it moves to
			// Next and, already removed from the list, is dropped without running.
			if(data.prior_ == 900)
			{
				if(executorList.Count > 0)
				{
					Next(data.time_);
				}
				else
				{
					data.delegate_();
				}				

			}
			else
			{
				data.delegate_();
			}
			
		} catch(System.Exception e) {
			// The exception is logged and the sequence still advances, so one failing step does
			// not stall later ones.
			Debug.LogError(LogFilter.GAME, e.ToString());
			Next(data.time_);
		}
	}
	
	public void Next(EXECUTOR_TIME time)
	{
		Exec (time);
	}
	
	public void Remove()
	{
		Remove(EXECUTOR_TIME.LOBBY_ENTER);
		Remove(EXECUTOR_TIME.STAGE_CLEAR);
		Remove(EXECUTOR_TIME.STAGE_READY_ENTER);
		Remove(EXECUTOR_TIME.NOTICE_EVENT_DRAW_HERO);
	}
	
	public void Remove(EXECUTOR_TIME time)
	{
		int cnt = executorList.Count;
		executorList.RemoveAll(d => d.time_ == time);
		if (cnt != executorList.Count)
		{
		}
	}
	
	public int GetLastPriority()
	{
		int sizeList = executorList.Count-1;
		if(sizeList >= 0)
			return executorList[sizeList].prior_+1;
		else
			return 0;
	}

}
