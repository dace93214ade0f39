/*
 * Scroll list item that forwards a mob id to its MobCard, when one is assigned.
 */
using UnityEngine;

public class MobCardScrollItem : cUIScrollListBase {

	public MobCard mobCard;

	public void SetData(int mobId) {
		if(mobCard != null) {
			mobCard.SetData(mobId);
		}
	}
}
