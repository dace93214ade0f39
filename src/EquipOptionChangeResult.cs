/*
 * Records the number of tries, the current option string and the tried option string.
 */
using JsonParser = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;

public class EquipOptionChangeResult
{
    public int tryCount = 0;
    public string option;
    public string tryOption;
}
