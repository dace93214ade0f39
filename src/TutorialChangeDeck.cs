/*
 * Lets a tutorial step change a deck. ChangeDeck hides the tutorial UI and stores the hero as
 * Global.me.joinRequestHeroId. It then asks Global.me to put that hero into deckIndex, passing
 * this GameObject. The BoxCollider2D is looked up once and cached.
 */
using UnityEngine;

public class TutorialChangeDeck : MonoBehaviour
{
    private BoxCollider2D m_cachedBoxCollider2D = null;
    public BoxCollider2D cachedBoxCollider2D
    {
        get
        {
            if (m_cachedBoxCollider2D == null)
            {
                m_cachedBoxCollider2D = GetComponent<BoxCollider2D>();
            }
            return m_cachedBoxCollider2D;
        }
    }

    public int deckIndex;

    public void ChangeDeck (int heroId)
    {
        Global.Tutorial.UI.Hide();

        Global.me.joinRequestHeroId = heroId;
        Global.me.ChangeDeck(deckIndex, Global.me.joinRequestHeroId, gameObject, true);
    }
}
