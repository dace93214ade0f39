using UnityEngine;

public class MobCard : MonoBehaviour {
    public UITexture characterTexture;
    public UISprite synastry;
    public UILabel classLabel;
	public UILabel lbName;

    /// <summary>
    /// Fills the card from the mob's data. Each widget is optional, and an id with no mob data
    /// leaves all widgets unchanged.
    /// </summary>
    public void SetData(int mobId)
    {
        var mobData = Global.db.GetMobData(mobId);

        if (mobData != null) {
            if (characterTexture != null)
            {
                CommonUtil.SetCharacterTexture(characterTexture, mobData.prefabName, false);

            }
            if (synastry != null) {
                CommonUtil.SetSynastrySprite(synastry, mobData);
            }
            if (lbName != null) {
                lbName.text = mobData.Name;
            }

            if (classLabel != null)
            {
                classLabel.text = mobData.ClassTypeName;
            }
        }
    }

}
