/*
 * Plays the startup logo sequence and then loads the "title" level. Start sets the camera
 * background and, after a delay, calls Play. Play starts the UpdateNMLogo coroutine, which
 * animates two sprites from elapsed time, starts the audio clip and waits for it to end. It then
 * calls ShowMarvelLogo, which goes either through ShowAddictionWarnning or straight to LoadLevel.
 * Each step is reached through Invoke, StartCoroutine or StopCoroutine by string name, so renaming
 * any of these methods breaks the chain without a compile error.
 */
using UnityEngine;
using System.Collections;

public class SceneLogo : MonoBehaviour {
    public GameObject tencentLogo;
    public UISprite nmLogo1;
    public UISprite nmLogo2;
    public GameObject marvelLogo;
    public AudioSource audioSource;
    public GameObject xiaomiLogo;
    public GameObject addictionWarnning;

    private UICamera uiCam;

    void Awake() {
        LevelLoader.Reset(false);
    }
    
    // Use this for initialization
    void Start() {
        // uiCam can be null, so both branches check it before setting the background colour.
        uiCam = GetComponentInChildren<UICamera>();

        //대륙향 샤오미는 별다른 로고 이미지가 없기 때문에 샤오미 로고로 대체 한다
        if (Global.service.GetType() == Service.TYPE.CN_XIAOMI) {
            if (uiCam) {
                uiCam.cachedCamera.backgroundColor = Color.white;
            }
            xiaomiLogo.gameObject.SetActive(true);
            nmLogo1.gameObject.SetActive(false);
            nmLogo2.gameObject.SetActive(false);

            // The xiaomi branch waits 1.5 seconds so its logo stays visible; the other branch
            // waits only 0.25 seconds.
            Invoke("Play", 1.5f);
        }
        else {
            if (uiCam) {
                uiCam.cachedCamera.backgroundColor = Color.black;
            }
            //마벨사운드 출력을 위해서 클릭해서 게임에 들어온 사용자 처럼 프로세스 진행, 하지만 시간지연을 최소한 둔다
            //QA요청사항: 바로 뜨지 말고 로고 다 뜨고 사운드 나도록 수정
            Invoke("Play", 0.25f);
        }
    }

    void ShowMarvelLogo() {
        nmLogo1.gameObject.SetActive(false);
        nmLogo2.gameObject.SetActive(false);
        marvelLogo.SetActive(true);
        // Non-global services get the extra warning screen before the title loads.
        if (Global.service.IsGlobal() == false) {
            Invoke("ShowAddictionWarnning", 1.5f);
        }
        else {
            Invoke("LoadLevel", 1.5f);
        }
    }

    void ShowAddictionWarnning() {
        marvelLogo.SetActive(false );
        // addictionWarnning is optional, but LoadLevel is still scheduled after the warning delay
        // either way.
        if (addictionWarnning != null)
        {
            addictionWarnning.gameObject.SetActive(true);
        }
        Invoke("LoadLevel", Global.constant.CN_ADDICTION_WARN_SEC);
    }

    void LoadLevel() {
        Application.LoadLevel("title");
    }

    void Play() {
        tencentLogo.SetActive(false);
        xiaomiLogo.SetActive(false);

        nmLogo1.spriteName = "fenretoCI_RPG_Build_15f_1200250_00000";
        nmLogo1.gameObject.SetActive(true);
        nmLogo2.spriteName = "fenretoCI_RPG_Build_15f_1200250_00020";
        nmLogo2.gameObject.SetActive(true);

        // Stopping by name before starting keeps two copies of the animation from running if Play
        // is invoked twice.
        StopCoroutine("UpdateNMLogo");
        StartCoroutine("UpdateNMLogo");
    }

    IEnumerator UpdateNMLogo() {
        // Waiting one frame lets the first sprite frames render before the sound starts.
        yield return null;
        audioSource.volume = ConfigUI.BGM;
        audioSource.Play();

        float t = 0;
        int timeIndex = 0;
        do {
            t += Time.deltaTime;

            // The frame index is the elapsed time times 15, rounded up. For example, t=0.9 gives
            // ceil(13.5)=14, so nmLogo1 shows frame 14. At t=1.4 the index is 21, so nmLogo2 is
            // used. The format pads the index to five digits, so 14 becomes 00014.
            timeIndex = Mathf.CeilToInt(t * 15);
            // scene logo
            if (timeIndex <= 19) {
                nmLogo1.spriteName = string.Format("fenretoCI_RPG_Build_15f_1200250_{0:00000}", timeIndex);
            } else {
                if (nmLogo1.gameObject.activeSelf) {
                    nmLogo1.gameObject.SetActive(false);
                }
                nmLogo2.spriteName = string.Format("fenretoCI_RPG_Build_15f_1200250_{0:00000}", timeIndex);
            }
            yield return null;
        } while (41 > timeIndex);

        // If the clip has already ended, this falls through at once.
        while (audioSource.isPlaying) {
            yield return null;
        }

        ShowMarvelLogo();
    }
}
