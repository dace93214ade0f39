/*
 * Shows a localized tutorial title and body. The body is split on '^' into pages that Next steps
 * through, and the next indicator stays visible until the last page. lockScreen stays active while
 * a multi-page text has pages left.
 */
using UnityEngine;

public class TutorialLevelText : MonoBehaviour {
	public GameObject check;
	public UILabel titleLabel;
	public UILabel label;
	ParticleSystem[]particleList;

	string[]lines;
	public Animation anim;

	public GameObject next;
	[HideInInspector]
	public GameObject lockScreen;
	
	int step;
	
	public void Show(string titleNo, string textNo = null) {

		string text =null;

		// Show("3") reads the body from "TUTO_3" and the title from "TUTO_TITLE_3".
		if(textNo == null) {
			text = Localization.Get("TUTO_" + titleNo);
		}else {
			text = Localization.Get("TUTO_" + textNo);
		}


		lines = text.Split("^"[0]);

		titleLabel.text = Localization.Get("TUTO_TITLE_" + titleNo);
		
		step = 0;
		label.text = lines[step];
		check.SetActive(false);
		gameObject.SetActive(true);
		
		// Particles are collected once, including inactive children of check.
		if(particleList==null) {
			particleList = check.GetComponentsInChildren<ParticleSystem>(true);
		}

		lockScreen.SetActive((lines.Length>1));

		next.SetActive(!IsLast());
	}
	public void Play() {
		check.SetActive(true);
		anim.Rewind();
		anim.Play();
		next.SetActive(false);
	}
	
	public bool IsVisible() {
		return gameObject.activeSelf;
	}
	
	public bool IsLast() {
		return step + 1 >= lines.Length;
	}
	public bool IsPlaying() {
		return anim.isPlaying;
	}
	
	
	public void Hide() {
		if(gameObject.activeSelf) {
			gameObject.SetActive(false);
			check.SetActive(false);
			anim.Stop();
			next.SetActive(false);
		}

	}
	
	public void Next() {
		// step keeps increasing past the end, so IsLast stays true. With three pages, the second
		// call reaches page 2 and turns lockScreen off.
		if (++step < lines.Length) {
			label.text = lines[step];
			if(IsLast()) {
				lockScreen.SetActive(false);
			}
		}

		next.SetActive(!IsLast());
	}
}
