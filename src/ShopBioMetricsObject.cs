/*
 * A serializable pair of a texture slot and a count label, edited as one entry in the Unity
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class ShopBioMetricsObject
{
	public UITexture icon;
	public UILabel lbCount;
}
