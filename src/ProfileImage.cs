/*
 * Spawns a nickname and portrait overlay under the HUD root that follows this object's transform.
 * It can show the nickname only, or the nickname plus the profile texture and sprites. Die
 * switches to nickname-only, and the visibility callback from UIFollowTarget then keeps the
 * portrait parts hidden. When this component is destroyed, the spawned overlay is destroyed too.
 */
using UnityEngine;

public class ProfileImage : MonoBehaviour {

    private UITexture mTexture;
    private UISprite[] mSprite;
    private UILabel mLabel;
    private GameObject newTier;

    private bool displayOnlyNick = false;
    public void Init(GameObject prefab, UserData user, bool onlyNick)
    {
        displayOnlyNick = onlyNick;

        if (HUDRoot.go == null)
        {
            // Without a HUD root, only this component is destroyed. Its OnDestroy then finds no
            // texture or label and removes nothing.
            GameObject.Destroy(this);
            return;
        }     
        
        GameObject tempObj = NGUITools.AddChild(HUDRoot.go, prefab);

        // GetComponentInChildren without an argument skips inactive children, while the sprite
        // search below passes true to include them.
        mTexture = tempObj.GetComponentInChildren<UITexture>();

        if (mTexture)
        {
            mTexture.gameObject.SetActive(onlyNick == false);
        }

        mSprite = tempObj.GetComponentsInChildren<UISprite>(true);

        if (mSprite != null)
        {
            for (int i = 0, count = mSprite.Length; i < count; ++i)
            {
                mSprite[i].gameObject.SetActive(onlyNick == false);
            }
        }

        mLabel = tempObj.GetComponentInChildren<UILabel>();

        UIFollowTarget follow = tempObj.AddComponent<UIFollowTarget>();
        follow.target = this.transform;
        follow.onVisibleChanged = OnFollowTargetVisibleChanged;

        if(user != null)
        {
            if(onlyNick == false && mTexture)
            {
                CommonUtil.SetProfileImage(mTexture, newTier, user);
            }

            if (mLabel)
            {
                mLabel.text = user.nick;
            }
        }
    }

    void OnDestroy()
    {
        // The overlay is found through the parent of the texture, or of the label when there is no
        // texture, and that GameObject is destroyed so it does not outlive this component.
        GameObject Obj = null;

        if (null != mTexture)
        {
            Obj = mTexture.transform.parent.gameObject as GameObject;
        }

        if (Obj == null && null != mLabel)
        {
            Obj = mLabel.transform.parent.gameObject as GameObject;
        }

        if (Obj != null)
        {
            GameObject.Destroy(Obj);
        }
    }

    public void Die()
    {
        // Setting displayOnlyNick makes later visibility callbacks keep the texture and sprites
        // hidden even when the target becomes visible again.
        displayOnlyNick = true;

        if (mTexture)
        {
            NGUITools.SetActive(mTexture.gameObject, false);
        }

        if (mSprite != null)
        {
            for (int i = 0, count = mSprite.Length; i < count; ++i)
            {
                mSprite[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// With onlyNick set the texture and sprites stay hidden; otherwise they follow the value of show.
    /// </summary>
    void OnFollowTargetVisibleChanged(bool show)
    {
        if(displayOnlyNick == true)
        {
            if (mSprite != null)
            {
                for (int i = 0, count = mSprite.Length; i < count; ++i)
                {
                    mSprite[i].gameObject.SetActive(false);
                }
            }

            if (mTexture)
            {
                mTexture.gameObject.SetActive(false);
            }
        }
        else
        {
            if (mTexture)
            {
                NGUITools.SetActive(mTexture.gameObject, show);
            }

            if (mSprite != null)
            {
                for (int i = 0, count = mSprite.Length; i < count; ++i)
                {
                    mSprite[i].gameObject.SetActive(show);
                }
            }

        }
    }
}
