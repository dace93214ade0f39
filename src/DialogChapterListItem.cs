/*
 * Fills a chapter row and initialises its nested stage scroll view with one cell per group in the
 * chapter.
 */
using UnityEngine;

public class DialogChapterListItem : cUIScrollListBase {
	public UILabel lbChapterNumber;
	public UILabel lbChapterName;
	public UIReuseScrollView view;

	private DialogLibraryChapter data;

	public void Init(DialogLibraryChapter _data, UIReuseScrollView parent) {
		data = _data;

		if (lbChapterNumber)
			lbChapterNumber.text = data.ChapterNumberTitle;

		if (lbChapterName)
			lbChapterName.text = data.ChapterName;

		// Each stage cell receives both the outer and this inner scroll view for its drag
		// component, and indexes outside the group list are skipped.
		view.Init(data.listGroup.Count, (item, index) => {
			var stage = item.GetContent<DialogStageListItem>();
			if (stage)
			{
				if (data.listGroup.Count <= index || index < 0)
					return;

				var views = new System.Collections.Generic.List<UIScrollView>();
				views.Add(parent);
				views.Add(view);
				stage.Init(data.listGroup[index], ref views);
			}
		});
	}
}
