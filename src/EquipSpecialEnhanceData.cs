using UnityEngine;
using System.Collections.Generic;

/*
num,type,grade,maxPoint,materialPoint,enhancePrice,randomPickId
*/
public class EquipSpecialEnhanceData
{
	/// <summary>
	/// Used as the table key; table.Add throws on a duplicate id in the CSV.
	/// </summary>
	public int id; // 식별번호 : 310+"grade"
	public ITEM_TYPE itemType; // 장비 아이템 타입
	public int grade; // 강화 등급
	public int maxPoint; // 최대 포인트
	public int materialPoint; // 소모재료 하나당 증가 포인트
	public int enhancePrice; // 강화하기 필요 골드

	/// <summary>
	/// Column order must match the CSV header above, plus the four option-change columns that
	/// follow randomPickId.
	/// </summary>
	public int randomPickID; // 새로뽑기 입력시 연산할 필요없는 RandomPickID

    public ITEM_TYPE optionChangeItemType; // 옵션변경 재료 아이템 타입
    public int optionChangeItemId;
    public int optionChangeItemQty;           // 옵션변경 재료 아이템 개수
    public int optionChangeCost;                    // 옵션변경 필요 골드

	public static void LoadCSV(string path, ref Dictionary<int, EquipSpecialEnhanceData> table)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader loader = new CSVLoader();

		if (loader.Load(ref reader, path) == false)
			return;

		while (reader.IsEOF() == false)
		{
			EquipSpecialEnhanceData data = new EquipSpecialEnhanceData();

			int column = 0;
			data.id = reader.GetInt(column);
			data.itemType = (ITEM_TYPE)reader.GetInt(++column);
			data.grade = reader.GetInt(++column);
			data.maxPoint = reader.GetInt(++column);
			data.materialPoint = reader.GetInt(++column);
			data.enhancePrice = reader.GetInt(++column);

			data.randomPickID = reader.GetInt(++column);

            data.optionChangeItemType = (ITEM_TYPE)reader.GetInt(++column);
            data.optionChangeItemId = reader.GetInt(++column);
            data.optionChangeItemQty = reader.GetInt(++column);
            data.optionChangeCost = reader.GetInt(++column);

            // 테이블 저장
            table.Add(data.id, data);
			reader.MoveNext();
		}
	}
}
